/*
 * Builds a new XmlDocument holding a declaration followed by one root element, and gathers element
 * nodes either by XPath or, when none is given, from a node's direct children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace myDataTypeDef
{
    public static class XmlDocumentHelper
    {
        public static XmlDocument CreateXmlDocument(string rootName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
            xmlDoc.AppendChild(xmlDoc.CreateElement(rootName));
            return xmlDoc;
        }

        public static List<XmlElement> GetXmlElementList(XmlNode node, string xPath)
        {
            XmlNodeList elementList = !string.IsNullOrEmpty(xPath) ? node.SelectNodes(xPath) : node.ChildNodes;
            List<XmlElement> list = new List<XmlElement>(elementList.Count);
            // The foreach casts each node to XmlElement, so a text or comment node among the
            // results throws InvalidCastException.
            foreach (XmlElement item in elementList)
            {
                list.Add(item);
            }
            return list;
        }
    }
}
