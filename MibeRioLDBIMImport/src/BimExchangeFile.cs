/*
 * Root of a BIM exchange XML file. It holds an EAX document and an LDX document, and each is
 * created on first access when the XML has none. ReadFromFile and ReadFromString deserialize
 * through HelperXml. Both return null for empty input and wrap any failure in
 * InvalidOperationException. Only ReadFromFile records the path, and Foldername is derived from
 * that path. WriteToString strips parameters, copied CAD documents and the LDX document from this
 * live object, then serializes it to a UTF-8 string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.XML;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import;

public class BimExchangeFile : BaseNode
{
    private EaxDocument m_EaxDocument;
    private BimExchangeLDXDocument m_LDXDocument;

    public BimExchangeFile()
    {
    }

    [XmlElement("xtceaEaxDocument")]
    public EaxDocument EaxDocument
    {
        get
        {
            // The lazily created EAX document gets the current pBimInformation. If pBimInformation
            // is assigned after this first access, the new value does not reach the document.
            if (m_EaxDocument == null)
            {
                m_EaxDocument = new EaxDocument();
                m_EaxDocument.pBimInformation = pBimInformation;
            }
            return m_EaxDocument;
        }
        set => m_EaxDocument = value;
    }
    [XmlElement("LDXDocument")]
    public BimExchangeLDXDocument LDXDocument
    {
        get
        {
            // Creating an empty LDX document on demand lets callers walk its shafts without null
            // checks.
            if (m_LDXDocument == null)
            {
                m_LDXDocument = new BimExchangeLDXDocument();
            }
            return m_LDXDocument;
        }
        set => m_LDXDocument = value;
    }
    [XmlIgnore]
    public BimInformation pBimInformation { get; set; }

    [XmlIgnore]
    public string Foldername
    {
        get
        {
            // This needs XmlFullName to be set. ReadFromFile sets it, but ReadFromString does not,
            // so an object read from a string has no folder.
            FileInfo fileInfo = new FileInfo(XmlFullName);
            string foldername = fileInfo.Directory.FullName;
            return foldername;
        }
    }

    [XmlIgnore]
    public string XmlFullName { get; set; }

    [XmlElement("InsertingDZ0")]
    public double? InsertingDZ0 { get; set; }

    [XmlElement("VisibleClasses")]
    public string VisibleClasses { get; set; }

    public static BimExchangeFile ReadFromFile(string fullName)
    {
        BimExchangeFile newItem = null;
        try
        {
            // A null, empty or missing path yields null rather than an exception, so callers must
            // check the result.
            if (string.IsNullOrEmpty(fullName))
                return newItem;

            if (!File.Exists(fullName))
                return newItem;

            newItem = HelperXml<BimExchangeFile>.Read(fullName);
            // XmlFullName is ignored by the serializer, so it must be filled in after reading.
            newItem.XmlFullName = fullName;
            return newItem;
        }
        catch (Exception e)
        {
            throw new InvalidOperationException(TR.Format("Cannot deserialize file '{0}' to '{1}'.",
                fullName, typeof(BimExchangeFile).FullName), e);
        }
    }
    public static BimExchangeFile ReadFromString(string bimExchangeFileString)
    {
        BimExchangeFile newItem = null;
        try
        {
            if (string.IsNullOrEmpty(bimExchangeFileString))
                return newItem;
            // The empty second argument is passed through to HelperXml unchanged. The resulting
            // object has no XmlFullName.
            newItem = HelperXml<BimExchangeFile>.XmlRead(bimExchangeFileString, "");
            return newItem;
        }
        catch (Exception e)
        {
            // The whole XML text is placed in the message, so a large input gives a large message.
            throw new InvalidOperationException(TR.Format("Cannot deserialize xml '{0}' to '{1}'.",
                bimExchangeFileString, typeof(BimExchangeFile).FullName), e);
        }
    }
    public string WriteToString()
    {
        try
        {
            string fileString = "";
            using (MemoryStream stream = new MemoryStream())
            {
                // This and the clearing loops below change the object itself, not a copy. After
                // WriteToString, the LDX document, the parameters and CopiedCadDocument are gone
                // from the caller's instance. Reading EaxDocument here also creates one if it was
                // missing, so an empty EAX document is always written.
                m_LDXDocument = null; // not used
                foreach (CADInsertedFile linkedCADFile in EaxDocument.CADInsertedFiles.Items)
                {
                    linkedCADFile.ClearParameters();
                    linkedCADFile.CopiedCadDocument = null;
                    foreach (CADInsertedFileInstance linkedInstance in linkedCADFile.Instances.Items)
                    {
                        linkedInstance.InstanceParameters.Clear();
                    }
                }
                foreach (CADInsertedObject cadImportedFile in EaxDocument.CADInsertedObjects.Items)
                {
                    cadImportedFile.ClearParameters();
                }

                HelperXml<BimExchangeFile>.Write(this, stream);
                // The reader detects the encoding from a byte-order mark and falls back to UTF-8.
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
                {
                    fileString = reader.ReadToEnd();
                }
            }
            return fileString;
        }
        catch (Exception e)
        {
            throw new InvalidOperationException(TR.Format("Cannot serialize '{0}' to string'.", GetType().FullName), e);
        }
    }
}
