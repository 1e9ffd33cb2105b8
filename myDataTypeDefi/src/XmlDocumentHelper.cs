/*
 * Helpers that build an XmlDocument with a declaration and root element, and that collect the
 * elements under a node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace myDataTypeDefi
{
    public static class XmlDocumentHelper
    {
        public static XmlDocument CreateXmlDocument(string rootName)
        {
            XmlDocument root = new XmlDocument();

            // Appended before the root so the declaration is the document's first node.
            root.AppendChild(root.CreateNode(XmlNodeType.XmlDeclaration, "", ""));

            root.AppendChild(root.CreateElement(rootName));

            return root;
        }

        public static List<XmlElement> GetXmlElementList(XmlNode node, string xPath)
        {
            // With no XPath the node's direct children are listed; every listed node must be an
            // XmlElement, since the foreach casts each one and a text or comment node would throw.
            XmlNodeList temp = !string.IsNullOrEmpty(xPath) ? node.SelectNodes(xPath) : node.ChildNodes;

            List<XmlElement> result = new List<XmlElement>(temp.Count);

            foreach (XmlElement value in temp)
                result.Add(value);

            return result;
        }
    }
}
