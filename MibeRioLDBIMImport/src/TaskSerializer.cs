/*
 * Hands out one shared async mutex per Revit family instance, per document plus requirements, or
 * per UI document. The mutexes live in a static registry keyed by UniqueId, so callers editing the
 * same object take turns. GetTaskSerializer looks up or creates the entry under a static lock, and
 * the static AcquireLockAsync helpers combine that lookup with taking the exclusive lock.
 * ReplaceFamily carries an entry over to a replacement instance, and Cleanup drops entries whose
 * instance or document is no longer valid.
 */
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import;

public class TaskSerializer
{
    /// <summary>
    /// Only one of the three targets is set per instance, depending on which constructor made it.
    /// </summary>
    public Autodesk.Revit.DB.FamilyInstance FamilyInstance { get; private set; }

    public Autodesk.Revit.DB.Document RevitDocument { get; private set; }

    public Autodesk.Revit.UI.UIDocument RevitUIDocument { get; private set; }

    // We use a mutex to ensure proper cancellation
    // https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-cancel-a-task-and-its-children

    private readonly AsyncSharedMutex m_asyncMutex = new AsyncSharedMutex();

    private TaskSerializer(Autodesk.Revit.DB.FamilyInstance familyInstance)
    {
        FamilyInstance = familyInstance;
    }

    private TaskSerializer(Autodesk.Revit.DB.Document document)
    {
        RevitDocument = document;
    }

    private TaskSerializer(Autodesk.Revit.UI.UIDocument uiDocument)
    {
        RevitUIDocument = uiDocument;
    }

    /// <summary>
    /// Keys are UniqueId strings, with a requirements suffix for document keys. The same UniqueId
    /// therefore always maps to the same serializer and the same mutex.
    /// </summary>
    private static Dictionary<string, TaskSerializer> m_serializers = new Dictionary<string, TaskSerializer>();
    private static readonly object m_serializersMutex = new object();

    public static void Cleanup()
    {
        List<string> removeMe = new List<string>();
        // Keys to remove are collected first, because removing from the dictionary while
        // enumerating it would break the enumeration. Serializers made for a UIDocument are never
        // removed here. Removing a key that is already gone does nothing.
        foreach (KeyValuePair<string, TaskSerializer> kvp in m_serializers)
        {
            TaskSerializer serializer = kvp.Value;
            // Only entries whose instance or document is no longer valid are removed; the
            // others keep their locks.
            if (serializer.FamilyInstance != null && !serializer.FamilyInstance.IsValidObject)
            {
                removeMe.Add(kvp.Key);
            }
            if (serializer.RevitDocument != null && !serializer.RevitDocument.IsValidObject)
            {
                removeMe.Add(kvp.Key);
            }
        }
        foreach (string key in removeMe)
        {
            m_serializers.Remove(key);
        }
    }

    public static TaskSerializer GetTaskSerializer(Autodesk.Revit.DB.FamilyInstance familyInstance)
    {
        lock (m_serializersMutex)
        {
            // An invalid instance gets a fresh, unregistered serializer, so its lock excludes no
            // other caller.
            if (!familyInstance.IsValidObject) return new TaskSerializer(familyInstance);
            if (m_serializers.ContainsKey(familyInstance.UniqueId))
                return m_serializers[familyInstance.UniqueId];
            return m_serializers[familyInstance.UniqueId] = new TaskSerializer(familyInstance);
        }
    }

    public static TaskSerializer GetTaskSerializer(Autodesk.Revit.DB.Document document, Requirements requirements)
    {
        lock (m_serializersMutex)
        {
            // A null or invalid document likewise gets an unregistered serializer.
            if (document?.IsValidObject != true) return new TaskSerializer(document);
            string key;
            if (document.IsFamilyDocument)
            {
                // The key joins the owner's UniqueId with the requirements' UniqueId, or with the
                // Guid.Empty text when requirements is null. The same document with two different
                // requirements therefore gets two mutexes that do not block each other.
                key = document.OwnerFamily.UniqueId + (requirements?.UniqueId ?? Guid.Empty.ToString());
            }
            else
            {
                key = document.ProjectInformation.UniqueId + (requirements?.UniqueId ?? Guid.Empty.ToString());
            }


            if (m_serializers.ContainsKey(key))
                return m_serializers[key];
            return m_serializers[key] = new TaskSerializer(document);
        }
    }

    public static TaskSerializer GetTaskSerializer(Autodesk.Revit.UI.UIDocument uIDocument)
    {
        lock (m_serializersMutex)
        {
            if (!uIDocument.IsValidObject) return new TaskSerializer(uIDocument);
            string key;
            if (uIDocument?.Document?.IsFamilyDocument == true)
            {
                // UI document keys carry no requirements suffix, so they never equal a document
                // key. A UIDocument lock and a Document lock on the same model do not exclude each
                // other.
                key = uIDocument?.Document?.OwnerFamily.UniqueId ?? Guid.Empty.ToString();
            }
            else
            {
                key = uIDocument?.Document?.ProjectInformation.UniqueId ?? Guid.Empty.ToString();
            }


            if (m_serializers.ContainsKey(key))
                return m_serializers[key];
            return m_serializers[key] = new TaskSerializer(uIDocument);
        }
    }

    /// <summary>
    /// The replacement instance is mapped to the same serializer, so lock holders and new
    /// requesters share one mutex. The old key stays mapped as well. Nothing happens if the old
    /// instance had no entry.
    /// </summary>
    public static void ReplaceFamily(Autodesk.Revit.DB.FamilyInstance oldInstance, Autodesk.Revit.DB.FamilyInstance newInstance)
    {
        lock (m_serializersMutex)
        {
            if (m_serializers.ContainsKey(oldInstance.UniqueId))
            {
                TaskSerializer ts = m_serializers[oldInstance.UniqueId];
                m_serializers[newInstance.UniqueId] = ts;
                ts.FamilyInstance = newInstance;
            }
        }
    }

    // These code is used to make atomic editing of one family instance
    public Task<IDisposable> AcquireLockAsync(CancellationToken cancellationToken)
    {
        // Disposing the returned object releases the lock. The token cancels only the wait for it.
        return m_asyncMutex.AcquireExclusiveLockAsync(cancellationToken);
    }

    public Task<IDisposable> AcquireLockAsync()
    {
        return AcquireLockAsync(CancellationToken.None);
    }

    public static Task<IDisposable> AcquireLockAsync(Autodesk.Revit.DB.FamilyInstance familyInstance, CancellationToken cancellationToken)
    {
        // Lookup and acquisition are separate steps. The lookup lock is released before waiting,
        // so waiting never blocks other lookups.
        return GetTaskSerializer(familyInstance).AcquireLockAsync(cancellationToken);
    }

    public static Task<IDisposable> AcquireLockAsync(Autodesk.Revit.DB.FamilyInstance familyInstance)
    {
        return AcquireLockAsync(familyInstance, CancellationToken.None);
    }

    public static Task<IDisposable> AcquireLockAsync(Autodesk.Revit.DB.Document document, Requirements requirements, CancellationToken cancellationToken)
    {
        return GetTaskSerializer(document, requirements).AcquireLockAsync(cancellationToken);
    }

    public static Task<IDisposable> AcquireLockAsync(Autodesk.Revit.UI.UIDocument uiDocument, CancellationToken cancellationToken)
    {
        return GetTaskSerializer(uiDocument).AcquireLockAsync(cancellationToken);
    }
}
