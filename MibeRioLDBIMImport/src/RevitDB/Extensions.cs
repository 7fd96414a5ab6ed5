/*
 * Extension helpers for System.Xml that add, copy, find, read and remove child nodes and
 * attributes, mostly through XPath evaluated relative to a parent node. Many helpers return null,
 * false or an empty string on null input and swallow exceptions the same way, so callers must test
 * results rather than catch errors. The lookup helpers build an XPath predicate on one attribute,
 * GetNodeTextByAttribute reads another attribute from the match, and the three numeric getters
 * parse that text. SetNodeText builds on GetOrCreateChildNode, and the XmlNode-typed import helper
 * sets attributes through the SetAttribute extension defined here.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace MibeRio.LDBIM.Import.RevitDB
{
    public static class Extensions
    {
        /// <summary>
        /// Creates a new element in the parent's document with the source's prefix, local name and
        /// namespace, re-parses the source's InnerXml into it, copies its attributes and appends
        /// it, so a source from another document needs no ImportNode. Returns the appended node, or
        /// null on null input or on any exception, such as inner markup that fails to parse.
        /// </summary>
        public static XmlNode AddCopyChildNode(this XmlNode parentNode, XmlNode soutceNode)
        {
            try
            {
                if (parentNode == null || parentNode.OwnerDocument == null || soutceNode == null)
                    return null;

                // Locking the owner document serializes these edits against other callers that
                // lock the same document, including AddImportedChildNode.
                lock (parentNode.OwnerDocument)
                {
                    XmlElement node = parentNode.OwnerDocument.CreateElement(soutceNode.Prefix, soutceNode.LocalName, soutceNode.NamespaceURI);
                    node.InnerXml = soutceNode.InnerXml;
                    if (soutceNode.Attributes != null)
                    {
                        foreach (XmlAttribute attr in soutceNode.Attributes)
                        {
                            // Prefixed namespace declarations such as xmlns:x are not copied; the
                            // element's own namespace comes from CreateElement instead.
                            if (attr.Name.ToLowerInvariant().StartsWith("xmlns:"))
                                continue;
                            node.SetAttribute(attr.Name, attr.Value);
                        }
                    }

                    return parentNode.AppendChild(node);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Deep-imports the source into the parent's document, so children and attributes come
        /// along. It then writes each attribute that is not an xmlns: declaration through the
        /// SetAttribute extension, because node is typed XmlNode. Finally it appends the import and
        /// returns it, or null on null input or any exception.
        /// </summary>
        public static XmlNode AddImportedChildNode(this XmlNode parentNode, XmlNode soutceNode)
        {
            try
            {
                if (parentNode == null || parentNode.OwnerDocument == null || soutceNode == null)
                    return null;

                lock (parentNode.OwnerDocument)
                {
                    XmlNode node = parentNode.OwnerDocument.ImportNode(soutceNode, true);
                    if (soutceNode.Attributes != null)
                    {
                        foreach (XmlAttribute attr in soutceNode.Attributes)
                        {
                            if (attr.Name.ToLowerInvariant().StartsWith("xmlns:"))
                                continue;
                            node.SetAttribute(attr.Name, attr.Value);
                        }
                    }
                    return parentNode.AppendChild(node);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Set or Update the Attribute with the same behavior as SetAttribute in the baseclass
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void SetAttribute(this XmlNode node, string name, string value)
        {
            // Non-element nodes such as text nodes have a null Attributes collection, so the call
            // does nothing for them.
            if (node == null || node.Attributes == null)
                return;

            XmlAttribute attributeNode = node.Attributes.GetNamedItem(name) as XmlAttribute;
            if (attributeNode == null)
            {
                // A missing attribute is created under its qualified name and appended. A node
                // without an owner document gets nothing set.
                attributeNode = node.OwnerDocument?.CreateAttribute(name);
                if (attributeNode != null)
                {
                    attributeNode.Value = value;
                    node.Attributes.Append(attributeNode);
                }
                return;
            }
            attributeNode.Value = value;
        }

        /// <summary>
        /// childName is an XPath evaluated relative to the parent, so the first match it reaches is
        /// returned. Only when nothing matches is an element of that exact name appended. A path
        /// such as a/b that finds nothing makes CreateElement throw, and the catch returns null.
        /// </summary>
        public static XmlNode GetOrCreateChildNode(this XmlNode parentNode, string childName)
        {
            //Child node empfangen, falls nicht vorhanden wird eine
            //Child Node erzeugt 

            try
            {
                if (parentNode == null)
                    return null;

                if (string.IsNullOrWhiteSpace(childName) == true)
                    return null;

                XmlNode childNode = parentNode.SelectSingleNode(childName);
                if (childNode != null)
                {
                    return childNode;
                }
                else
                {
                    // An XmlDocument has a null OwnerDocument, so with a document as parent the
                    // method can find a child but never create one.
                    childNode = parentNode.OwnerDocument?.CreateElement(childName);
                    if (childNode != null)
                        return parentNode.AppendChild(childNode);
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// This overload is chosen when the argument is typed XmlElement. It behaves like the
        /// XmlNode overload, except that OwnerDocument is used without a null check, since an
        /// element always belongs to a document.
        /// </summary>
        public static XmlNode GetOrCreateChildNode(this XmlElement parentElement, string childName)
        {
            //Child node empfangen, falls nicht vorhanden wird eine
            //Child Node erzeugt 

            try
            {
                if (parentElement == null)
                    return null;

                if (string.IsNullOrWhiteSpace(childName) == true)
                    return null;

                XmlNode childNode = parentElement.SelectSingleNode(childName);
                if (childNode != null)
                {
                    return childNode;
                }
                else
                {
                    childNode = parentElement.OwnerDocument.CreateElement(childName);
                    return parentElement.AppendChild(childNode);
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Appends the new element straight to the document, which accepts only one root element; a
        /// second root throws and null is returned. Attributes are copied by local name and
        /// namespace URI.
        /// </summary>
        public static XmlNode AddChildNode(this XmlDocument document, string name, XmlAttributeCollection attributes = null)
        {
            try
            {
                XmlElement node = document.CreateElement(name);
                if (attributes != null)
                {
                    foreach (XmlAttribute attr in attributes)
                    {
                        if (attr.Name.ToLowerInvariant().StartsWith("xmlns:"))
                            continue;
                        node.SetAttribute(attr.LocalName, attr.NamespaceURI, attr.Value);
                    }
                }

                return document.AppendChild(node);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static XmlNode AddChildNode(this XmlElement parentElement, string name, XmlAttributeCollection attributes = null)
        {
            try
            {
                if (parentElement == null || parentElement.OwnerDocument == null)
                    return null;

                XmlElement node = parentElement.OwnerDocument.CreateElement(name);
                if (attributes != null)
                {
                    foreach (XmlAttribute attr in attributes)
                    {
                        if (attr.Name.ToLowerInvariant().StartsWith("xmlns:"))
                            continue;
                        node.SetAttribute(attr.LocalName, attr.NamespaceURI, attr.Value);
                    }
                }
                return parentElement.AppendChild(node);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the two overloads above, this one sets attributes by qualified name rather than
        /// by local name and namespace URI.
        /// </summary>
        public static XmlNode AddChildNode(this XmlNode parentNode, string name, XmlAttributeCollection attributes = null)
        {
            try
            {
                if (parentNode == null || parentNode.OwnerDocument == null)
                    return null;

                XmlElement node = parentNode.OwnerDocument.CreateElement(name);
                if (attributes != null)
                {
                    foreach (XmlAttribute attr in attributes)
                    {
                        if (attr.Name.ToLowerInvariant().StartsWith("xmlns:"))
                            continue;
                        node.SetAttribute(attr.Name, attr.Value);
                    }
                }
                return parentNode.AppendChild(node);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds or creates the child through GetOrCreateChildNode and replaces its whole content
        /// with value. Returns false on a null parent, a blank name, or when that call returns
        /// null, for example on a document parent that lacks the child.
        /// </summary>
        public static bool SetNodeText(this XmlNode parentdNode, string nodeName, string value)
        {
            if (parentdNode == null)
                return false;

            if (string.IsNullOrWhiteSpace(nodeName) == false)
            {
                XmlNode node = parentdNode.GetOrCreateChildNode(nodeName);
                if (node != null)
                {
                    node.InnerText = value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the trimmed InnerText of the first XPath match, which joins all descendant text.
        /// A missing node, a null parent or a blank name gives an empty string; this method has no
        /// catch, so an invalid XPath throws to the caller.
        /// </summary>
        public static string GetNodeText(this XmlNode parentdNode, string nodeName)
        {
            if (parentdNode == null)
                return string.Empty;

            if (string.IsNullOrWhiteSpace(nodeName) == false)
            {
                XmlNode node = parentdNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    string text = node.InnerText;
                    return text.Trim();
                }
            }
            return string.Empty;
        }

        public static string GetNodeTextByAttribute(this XmlNode parentdNode, string nodeName, string searchAttributeName, string searchAttributeValue, string byAttribute)
        {
            try
            {
                if (parentdNode == null)
                    return string.Empty;

                if (string.IsNullOrWhiteSpace(nodeName) || string.IsNullOrWhiteSpace(searchAttributeName))
                    return string.Empty;

                // The value is wrapped in double quotes when it contains an apostrophe, because
                // XPath 1.0 literals have no escape. A value containing both quote kinds makes an
                // expression that throws, and the catch returns an empty string.
                string quote = searchAttributeValue != null && searchAttributeValue.Contains("'") ? "\"" : "'";
                XmlNode node = parentdNode.SelectSingleNode($"{nodeName}[@{searchAttributeName}={quote}{searchAttributeValue}{quote}]");

                if (node != null)
                {
                    var text = node.Attributes?[byAttribute]?.Value;
                    return text?.Trim();
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// name is an XPath, and the first match is removed only if it is a direct child.
        /// RemoveChild throws for a deeper match, and the catch turns that into null. Returns the
        /// removed node, or null when nothing matched.
        /// </summary>
        public static XmlNode RemoveChildNode(this XmlNode parentNode, string name)
        {
            try
            {
                if (parentNode == null || parentNode.OwnerDocument == null)
                    return null;

                XmlNode removeNode = parentNode.SelectSingleNode(name);
                XmlNode resultNode = null;
                if (removeNode != null)
                    resultNode = parentNode.RemoveChild(removeNode);

                return resultNode;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public static XmlNode RemoveChildNode(this XmlNode parentNode, XmlNode childNode)
        {
            try
            {
                if (parentNode == null || parentNode.OwnerDocument == null || childNode == null)
                    return null;

                // A direct child is removed as given; otherwise the removal goes by name and takes
                // the first child with that name.
                XmlNode result = childNode.ParentNode == parentNode ? parentNode.RemoveChild(childNode) : RemoveChildNode(parentNode, childNode.Name);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same quoted attribute lookup as GetNodeTextByAttribute but returns the matched
        /// node itself, or null.
        /// </summary>
        public static XmlNode GetNodeByAttribute(this XmlNode parentdNode, string nodeName, string searchAttributeName, string searchAttributeValue)
        {
            try
            {
                if (parentdNode == null)
                    return null;

                if (string.IsNullOrWhiteSpace(nodeName) || string.IsNullOrWhiteSpace(searchAttributeName))
                    return null;

                string quote = searchAttributeValue != null && searchAttributeValue.Contains("'") ? "\"" : "'";
                XmlNode node = parentdNode.SelectSingleNode($"{nodeName}[@{searchAttributeName}={quote}{searchAttributeValue}{quote}]");

                return node;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the v attribute of the LDXObjectDim child whose n equals name and parses it with
        /// the invariant culture. The style also accepts thousands separators and a trailing sign,
        /// so 1,234.5 gives 1234.5 and 5- gives -5.
        /// </summary>
        public static double? GetDoubleValueFromLDXObjectDim(this XmlNode node, string name)
        {
            if (node == null)
                return null;
            //<LDXObjectDim n="w" v="167.2376127094113" t="-1" />
            string valString = GetNodeTextByAttribute(node, "LDXObjectDim", "n", name, "v");

            double doubleValue;
            NumberStyles numberStyles = NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands;
            // TryParse returns false for null or empty text, so a missing element or attribute
            // also yields null.
            if (double.TryParse(valString, numberStyles, System.Globalization.CultureInfo.InvariantCulture, out doubleValue))
                return doubleValue;
            else
                return null;
        }

        /// <summary>
        /// Parses the v attribute of the matching WbLong child as an int. The Integer style allows
        /// only surrounding whitespace and a leading sign, so 12.5 or a value beyond the Int32
        /// range returns null.
        /// </summary>
        public static int? GetDoubleValuefromWbLong(this XmlNode xmlParent, string name)
        {
            if (xmlParent == null)
                return null;

            string valString = GetNodeTextByAttribute(xmlParent, "WbLong", "n", name, "v");

            int intValue;
            NumberStyles numberStyles = NumberStyles.Integer;
            if (int.TryParse(valString, numberStyles, System.Globalization.CultureInfo.InvariantCulture, out intValue))
                return intValue;
            else
                return null;
        }

        /// <summary>
        /// Parses the same way as the LDXObjectDim reader, applied to the WbDouble child whose n
        /// equals name.
        /// </summary>
        public static double? GetDoubleValueFromWbDouble(this XmlNode node, string name)
        {
            if (node == null)
                return null;
            //<WbDouble n="FSpeed" v="167.2376127094113" t="-1" />
            string valString = GetNodeTextByAttribute(node, "WbDouble", "n", name, "v");

            double doubleValue;
            NumberStyles numberStyles = NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands;
            if (double.TryParse(valString, numberStyles, System.Globalization.CultureInfo.InvariantCulture, out doubleValue))
                return doubleValue;
            else
                return null;
        }

    }


}
