/*
 * Holds the top-level list of CAD inserted files under a BimInformation and keeps each file's back
 * reference to this collection. Files are added either new or as XML clones, without adding a
 * second file with the same ObjectGUID, and a cloned file's instances are linked again to the
 * clone.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MibeRio.LDBIM.Import.XML
{
    [Serializable]
    [XmlType("CADInsertedFiles")]
    public class CADInsertedFiles : BaseNode
    {
        /// <summary>
        /// Backing list; it stays null until Items is read or assigned.
        /// </summary>
        private List<CADInsertedFile> m_Items;

        public CADInsertedFiles() { }

        [XmlElement("xtceaEaxCADInsertedFile")]
        public List<CADInsertedFile> Items
        {
            get
            {
                if (m_Items == null)
                {
                    m_Items = new List<CADInsertedFile>();
                }
                // Each read links back any non-null file whose pCADInsertedFiles is still null,
                // which covers files the serializer added through this getter.
                foreach (var item in m_Items)
                {
                    if (item != null && item.pCADInsertedFiles == null)
                        item.pCADInsertedFiles = this;
                }
                return m_Items;
            }
            set
            {
                // Restores each file's back reference to this collection; the getter does the
                // same for files the serializer adds through it. Parent is not set here.
                m_Items = value;
                if (m_Items?.Count > 0)
                {
                    foreach (var item in m_Items)
                    {
                        item.pCADInsertedFiles = this;
                    }
                }
            }
        }

        [XmlIgnore]
        public BimInformation pBimInformation { get; set; }

        public void Clear()
        {
            Items?.Clear();
        }

        public bool? Remove(CADInsertedFile child)
        {
            return Items?.Remove(child);
        }

        /// <summary>
        /// Sets the back reference and Parent before adding; Items is never null, so the add always
        /// runs.
        /// </summary>
        public CADInsertedFile AddNew()
        {
            CADInsertedFile newFile = new CADInsertedFile();
            newFile.pCADInsertedFiles = this;
            newFile.Parent = this;
            if (Items != null)
            {
                Items.Add(newFile);
            }
            return newFile;
        }

        /// <summary>
        /// Returns null for a null source; an existing file with the same ObjectGUID is returned
        /// instead of a new copy.
        /// </summary>
        public CADInsertedFile AddNewCopyFrom(CADInsertedFile sourceCADInsertedFile)
        {
            if (sourceCADInsertedFile == null)
                return null;
            CADInsertedFile file = FindCADInsertedFileByObjectGUID(sourceCADInsertedFile.ObjectGUID);
            if (file == null)
            {
                file = HelperXml<CADInsertedFile>.Clone(sourceCADInsertedFile);
                if (file != null && Items != null)
                    Items.Add(file);
            }
            if (file != null)
            {
                file.pCADInsertedFiles = this;
                file.Parent = this;
                // reset references
                if (file.Instances?.Items?.Count > 0)
                {
                    // The clone's instances lose their XmlIgnore owner pointers, so Parent and
                    // both back references are set to the clone and its Instances collection.
                    foreach (var instance in file.Instances.Items)
                    {
                        instance.Parent = file.Instances;
                        instance.pCADInsertedFile = file;
                        instance.pCADInsertedFileInstances = file.Instances;
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// Linear scan that returns the first match, or null when no file has that ObjectGUID.
        /// </summary>
        public CADInsertedFile FindCADInsertedFileByObjectGUID(Guid objectGUID)
        {
            foreach (CADInsertedFile cadInsertedFile in Items)
            {
                if (cadInsertedFile.ObjectGUID == objectGUID)
                    return cadInsertedFile;
            }
            return null;
        }

        internal override List<BaseNode> GetLoopObjects()
        {
            List<BaseNode> loopList = new List<BaseNode>();
            loopList.AddRange(Items);
            return loopList;
        }
    }
}
