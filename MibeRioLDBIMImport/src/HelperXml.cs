/*
 * Serializes instances of a class type T to XML and back with XmlSerializer, working with streams,
 * strings, files, byte arrays and nodes of an existing XmlDocument. The string readers pass their
 * text to the stream readers, which rewind seekable streams and read through a StreamReader that
 * defaults to UTF-8 but follows a byte order mark. Clone serializes into a memory stream with the
 * stream writer and reads it back to get a copy. The node helpers either swap a node in its parent
 * for newly serialized content or deserialize a detached copy of a node. Failures are rethrown as
 * InvalidOperationException with the original exception as inner and a message built by TR.Format.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MibeRio.LDBIM.Import.Common.XML;

namespace MibeRio.LDBIM.Import
{
    /// <summary>
    /// The class constraint lets the methods return null as T and use the as cast in the node
    /// readers.
    /// </summary>
    public static class HelperXml<T> where T : class
    {
        /// <summary>
        /// type에 맞는 XmlSerializer로 스트림 XML 역직렬화 (Read 계열 기반) 
        /// </summary>
        public static object XmlRead(Stream stream, Type type, string xmlRootAttribute = "")
        {
            try
            {
                // A seekable stream is always read from its start, even if the caller has just
                // written to it; a non-seekable one is read from its current position.
                if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);

                // The reader owns the stream, so disposing it also closes the caller's stream.
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8, true)) // bom detect
                {
                    XmlSerializer ser = null;
                    // A blank or whitespace root name keeps the type's own root mapping; any other
                    // value is used as the expected root element name.
                    if (string.IsNullOrWhiteSpace(xmlRootAttribute))
                        ser = new XmlSerializer(type);
                    else ser = new XmlSerializer(type, new XmlRootAttribute(xmlRootAttribute));

                    var t = ser.Deserialize(sr);
                    return t;
                }
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot deserialize stream to '{0}'.", type.FullName), exp);
            }
        }

        /// <summary>
        /// type에 맞는 XmlSerializer로 xml string 역직렬화
        /// </summary>
        public static object XmlRead(string xmlString, Type type, string xmlRootAttribute = "")
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Parsing first means malformed text fails here, before any serializer is built.
                doc.LoadXml(xmlString);

                using (MemoryStream stream = new MemoryStream())
                {
                    doc.Save(stream);
                    // Save leaves the position at the end; the stream overload rewinds the
                    // seekable MemoryStream before reading.
                    return XmlRead(stream, type, xmlRootAttribute);
                }
            }
            catch (Exception exp)
            {
                // Errors from the stream overload arrive already wrapped, so the outer exception
                // carries the stream message as its inner exception.
                throw new InvalidOperationException(
                    TR.Format("Cannot deserialize xml '{0}' to '{1}'.", xmlString, type.FullName), exp);
            }
        }

        /// <summary>
        /// T 타입에 맞게 스트림 XML 역직렬화
        /// </summary>
        public static T XmlRead(Stream stream, string xmlRootAttribute = "")
        {
            T t = default(T);

            try
            {
                if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);

                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8, true)) // bom detect
                {
                    XmlSerializer ser = null;
                    if (string.IsNullOrWhiteSpace(xmlRootAttribute))
                        ser = new XmlSerializer(typeof(T));
                    else ser = new XmlSerializer(typeof(T), new XmlRootAttribute(xmlRootAttribute));

                    t = (T)ser.Deserialize(sr);
                }
                return t;
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot deserialize stream to '{0}'.", typeof(T).FullName), exp);
            }
        }

        /// <summary>
        /// T 타입에 맞게 xml string 역직렬화
        /// </summary>
        public static T XmlRead(string xmlString, string xmlRootAttribute = "")
        {
            T t = default(T);

            try
            {
                // The text becomes UTF-8 bytes to match the reader's UTF-8 default; a null string
                // throws inside GetBytes and is wrapped below.
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
                {
                    // This picks the generic Stream overload, since a string cannot bind to the
                    // Type parameter of the other one.
                    t = XmlRead(stream, xmlRootAttribute);
                }
                return t;
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot deserialize xml '{0}' to '{1}'.", xmlString, typeof(T).FullName), exp);
            }
        }

        /// <summary>
        /// XmlNode(OuterXml)를 T로 역직렬화
        /// </summary>
        public static T ReadNode(XmlNode node)
        {
            // Goes through the non-generic string overload, so the node's markup is parsed again;
            // the as cast yields null instead of throwing when the result is not T.
            return XmlRead(node.OuterXml, typeof(T)) as T;
        }

        /// <summary>
        /// XmlNode(OuterXml)를 T로 역직렬화 (RootAttribute 지정)
        /// </summary>
        public static T ReadNode(XmlNode node, string xmlRootAttribute)
        {
            return XmlRead(node.OuterXml, typeof(T), xmlRootAttribute) as T;
        }

        public static void Write(T t, string fullName)
        {
            try
            {
                // A null object or empty path returns without creating or touching any file.
                if (t == null) return;
                if (string.IsNullOrEmpty(fullName)) return;

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Passing false overwrites an existing file; Encoding.UTF8 writes a byte order
                // mark at its start.
                using (StreamWriter sw = new StreamWriter(fullName, false, Encoding.UTF8))
                {
                    serializer.Serialize(sw, t);
                }
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot serialize '{0}' to file '{1}'.", t.GetType().FullName, fullName), exp);
            }
        }

        public static void Write(T t, Stream stream)
        {
            try
            {
                if (t == null) return;

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Serialization goes to a memory buffer first, and only then is copied to the
                // caller's stream.
                MemoryStream mStream = new MemoryStream();
                using (StreamWriter sw = new StreamWriter(mStream, Encoding.UTF8))
                {
                    serializer.Serialize(sw, t);   // <?xml version="1.0" encoding="utf-8"?> 
                    if (mStream.CanSeek) mStream.Seek(0, SeekOrigin.Begin);
                    CopyStream(mStream, stream);
                }
                // Rewinding the target lets the caller, as Clone does, read the XML straight back.
                if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot serialize '{0}' to stream. {1}", t.GetType().FullName, exp.InnerException), exp);
            }
        }

        public static byte[] Write(T t)
        {
            try
            {
                // A null object gives an empty array, not null.
                if (t == null) return Array.Empty<byte>();

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (MemoryStream stream = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                {
                    serializer.Serialize(sw, t);
                    // The bytes start with the UTF-8 byte order mark that StreamWriter emits at
                    // position zero.
                    return stream.ToArray();
                }
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot serialize '{0}' to Byte[].", t?.GetType()?.FullName), exp);
            }
        }

        public static T Read(string fullName)
        {
            T t = null;
            try
            {
                // An empty path or a missing file yields null rather than an exception; only
                // reading or parsing failures throw.
                if (string.IsNullOrEmpty(fullName)) return t;
                if (!File.Exists(fullName)) return t;

                // The true flag lets a byte order mark override the UTF-8 default.
                using (StreamReader sw = new StreamReader(fullName, Encoding.UTF8, true)) // bom detect
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    t = (T)serializer.Deserialize(sw);
                }
                return t;
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot deserialize file '{0}' to '{1}'.", fullName, typeof(T).FullName), exp);
            }
        }

        public static T Read(Stream stream)
        {
            T t = null;
            try
            {
                // Same rewind rule as XmlRead: seekable streams are read from the start.
                if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);
                using (StreamReader sw = new StreamReader(stream, Encoding.UTF8, true)) // bom detect 
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    t = (T)serializer.Deserialize(sw);
                }
                return t;
            }
            catch (Exception exp)
            {
                throw new InvalidOperationException(
                    TR.Format("Cannot deserialize stream to '{0}'.", t?.GetType()?.FullName), exp);
            }
        }

        /// <summary>
        /// The copy holds only what XmlSerializer writes and reads back; a null input leaves the
        /// stream empty, so Read throws InvalidOperationException.
        /// </summary>
        public static T Clone(T input)
        {
            MemoryStream m = new MemoryStream();
            HelperXml<T>.Write(input, m);
            if (m.CanSeek) m.Seek(0, SeekOrigin.Begin);
            return Read(m);
        }

        /// <summary>
        /// targetNode is passed by ref because it is swapped for a new node, and the caller's
        /// variable is updated to that node.
        /// </summary>
        public static bool WriteXmlNode(ref XmlNode targetNode, T toWrite, string xmlRootAttribute = "")
        {
            return WriteXmlNode(ref targetNode, typeof(T), toWrite, xmlRootAttribute);
        }

        public static T ReadXmlNode(XmlNode node)
        {
            return ReadXmlNode(node, typeof(T)) as T;
        }

        private static bool WriteXmlNode(ref XmlNode targetNode, Type type, object toWrite, string xmlRootAttribute = "")
        {
            XmlDocument document = targetNode.OwnerDocument;
            XmlNode parentNode = targetNode.ParentNode;

            // A node with no parent cannot be swapped, so nothing changes and false is returned.
            if (parentNode == null) return false;

            XmlDocument document2 = new XmlDocument();
            XmlSerializer serializer;
            if (string.IsNullOrWhiteSpace(xmlRootAttribute))
                serializer = new XmlSerializer(type);
            else serializer = new XmlSerializer(type, new XmlRootAttribute(xmlRootAttribute));

            // The writer appends nodes straight into document2, so the serialized element becomes
            // its DocumentElement without text parsing.
            using (XmlWriter writer = document2.CreateNavigator().AppendChild())
            {
                writer.WriteStartDocument();
                serializer.Serialize(writer, toWrite);
                writer.WriteEndDocument();
                writer.Flush();
            }

            XmlNode iNode = document2.DocumentElement;
            // The new node takes the old node's position among siblings.
            // ImportNode is required because the serialized element belongs to document2, not to
            // the target's document.
            XmlNode newNode = document.ImportNode(iNode, true);
            parentNode.ReplaceChild(newNode, targetNode);
            // The old node is now out of the tree; the caller keeps working with the new one.
            targetNode = newNode;
            return true;
        }

        private static object ReadXmlNode(XmlNode node, Type type)
        {
            XmlDocument document = new XmlDocument();
            // Importing into a fresh document makes the copy its root, so the reader sees only
            // this subtree.
            XmlNode node2 = document.AppendChild(document.ImportNode(node, true));

            XmlDocument ownerDocument = node.OwnerDocument;
            // Non-element nodes such as the XML declaration or comments have null Attributes, so
            // this stops at the first element, usually the owner's root.
            XmlNode iNode = ownerDocument.FirstChild;
            while (iNode != null && iNode.Attributes == null)
                iNode = iNode.NextSibling;

            if (iNode != null)
            {
                // The copy gets the root's xsi and xsd declarations, or the standard namespace
                // URIs when the root lacks them, so these prefixes are declared on it as well.
                CopyAttribute(iNode, node2, "xmlns:xsi", @"http://www.w3.org/2001/XMLSchema-instance");
                CopyAttribute(iNode, node2, "xmlns:xsd", @"http://www.w3.org/2001/XMLSchema");
            }

            XmlSerializer serializer = new XmlSerializer(type);
            XmlNodeReader reader = new XmlNodeReader(node2);

            return serializer.Deserialize(reader);
        }

        private static void CopyAttribute(XmlNode sourceNode, XmlNode targetNode, string name, string defaultValue)
        {
            // Any exception here is discarded, so the caller goes on with whatever attribute state
            // was reached.
            try
            {
                if (targetNode == null) return;

                XmlAttribute iTarget = null;
                if (targetNode.Attributes != null)
                {
                    iTarget = targetNode.Attributes.GetNamedItem(name) as XmlAttribute;
                }

                // A missing attribute is created in the target's document and appended; an
                // existing one is reused and only its value changes.
                if (iTarget == null)
                {
                    iTarget = targetNode.OwnerDocument?.CreateAttribute(name);
                    targetNode.Attributes?.Append(iTarget);
                }

                // Stays null when the target has no owner document or attribute collection, and
                // then nothing is set.
                if (iTarget == null) return;

                var src = sourceNode?.Attributes?.GetNamedItem(name);
                if (src != null) iTarget.Value = src.Value;
                else iTarget.Value = defaultValue;
            }
            catch
            {
            }
        }

        private static void CopyStream(Stream source, Stream target)
        {
            // Copies from the source's current position to its end in 4096-byte chunks and leaves
            // the target positioned after the copied data.
            source.CopyTo(target, 4096);
        }
    }
}
