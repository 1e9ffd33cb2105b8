/*
 * Keeps one XML settings tree in memory and reads and writes string-convertible values as
 * attributes on the root or on a named child element, with names passed through
 * XmlConvert.EncodeLocalName. The constructor loads the file. Every get and set takes a lock, then
 * Refresh reloads the tree when autosaving and the file's last write time differs from the one
 * recorded at load or save. With autoSave, each set rewrites the whole file and records its new
 * time, so the instance's own write does not trigger a reload.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// XML配置文件：属性保存在根节点或其下指定名称的子节点上；名称不是XML名称时编码后保存
    /// </summary>
    public class SettingManager
    {
        private readonly string _xmlFilePath;

        /// <summary>
        /// When false, Refresh never reloads, and sets change only the in-memory tree.
        /// </summary>
        private readonly bool _autoSave;

        private XElement _root;

        /// <summary>
        /// Holds the UTC last write time of the file as last loaded or saved, or MinValue when the
        /// file did not exist.
        /// </summary>
        private DateTime _loadedTime;

        /// <summary>
        /// 打开配置文件
        /// </summary>
        /// <param name="xmlFilePath">文件路径，不存在时在第一次保存时创建</param>
        /// <param name="autoSave">每次设置后立即保存到文件</param>
        public SettingManager(string xmlFilePath, bool autoSave)
        {
            _xmlFilePath = xmlFilePath;
            _autoSave = autoSave;
            Load();
        }

        private void Load()
        {
            // A null read result starts an empty Settings root instead.
            _root = FileSystem.ReadXElementWithSafe(_xmlFilePath) ?? new XElement("Settings");
            _loadedTime = File.Exists(_xmlFilePath) ? File.GetLastWriteTimeUtc(_xmlFilePath) : DateTime.MinValue;
        }

        /// <summary>
        /// 其它实例写过同一文件时重新读取
        /// </summary>
        private void Refresh()
        {
            if (_autoSave && File.Exists(_xmlFilePath) && File.GetLastWriteTimeUtc(_xmlFilePath) != _loadedTime)
                Load();
        }

        private XElement GetNode(string nodeName, bool create)
        {
            // A null or empty node name addresses the root. With create false, a missing child
            // yields null, which the getter treats as an absent attribute.
            if (string.IsNullOrEmpty(nodeName)) return _root;
            var node = _root.Element(XmlConvert.EncodeLocalName(nodeName));
            if (node == null && create)
            {
                node = new XElement(XmlConvert.EncodeLocalName(nodeName));
                _root.Add(node);
            }
            return node;
        }

        /// <summary>
        /// 读取属性值，不存在或无法转换时返回默认值
        /// </summary>
        public T GetAttributeValue<T>(string name, T defaultValue, string nodeName = null)
        {
            lock (this)
            {
                Refresh();
                var attribute = GetNode(nodeName, false)?.Attribute(XmlConvert.EncodeLocalName(name));
                if (attribute == null) return defaultValue;
                try
                {
                    var converter = TypeDescriptor.GetConverter(typeof(T));
                    // Conversion uses the invariant culture, and any conversion failure returns
                    // the default instead of throwing.
                    return (T)converter.ConvertFromInvariantString(attribute.Value);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// 读取指定节点上的属性值，不存在时返回null
        /// </summary>
        public string GetAttributeValue(string name, string nodeName)
        {
            return GetAttributeValue<string>(name, null, nodeName);
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        public void SetAttributeValue(string name, string value, string nodeName = null)
        {
            lock (this)
            {
                Refresh();
                // A null value removes the attribute, as XElement.SetAttributeValue does.
                GetNode(nodeName, true).SetAttributeValue(XmlConvert.EncodeLocalName(name), value);
                if (_autoSave)
                {
                    FileSystem.SaveSafeFileForString(_root.ToString(), _xmlFilePath);
                    _loadedTime = File.GetLastWriteTimeUtc(_xmlFilePath);
                }
            }
        }
    }
}
