/*
 * Carries a message type and a description, plus any number of named extra values kept in a
 * private dictionary. The indexer and ClearProperties lock that dictionary, so several threads can
 * read and write extra values on the same instance. MesType and Description are plain properties
 * with no lock.
 */
using System.Collections.Generic;

namespace myDataTypeDefi
{
    /// <summary>
    /// 消息属性。主要定义消息类型，消息描述，以及补充的键值对扩充属性。
    /// </summary>
    public class MessageProperties
    {
        /// <summary>
        /// 属性字典，用于扩展消息内容附带其它属性
        /// </summary>
        private Dictionary<string, object> _propertyDic = new Dictionary<string, object>();

        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageType MesType { get; set; }
        /// <summary>
        /// 消息描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 用于扩展消息内容附带其它属性
        /// </summary>
        /// <param name="propertyName">键值</param>
        /// <returns>属性值</returns>
        public object this[string propertyName]
        {
            get
            {
                // A name that was never set returns null instead of throwing. The dictionary still
                // throws if the name itself is null.
                lock (this._propertyDic)
                {
                    if (this._propertyDic.ContainsKey(propertyName))
                        return this._propertyDic[propertyName];
                    else
                        return null;
                }
            }
            set
            {
                lock (this._propertyDic)
                {
                    // Assigning null removes the name, so a missing name and a null value look the
                    // same to the getter. For example, p["id"] = 5 adds the entry, p["id"] = null
                    // removes it, and reading p["id"] then gives null.
                    if (this._propertyDic.ContainsKey(propertyName))
                    {
                        if (value != null)
                            this._propertyDic[propertyName] = value;
                        else
                            this._propertyDic.Remove(propertyName);
                    }
                    else
                    {
                        if (value != null)
                            this._propertyDic.Add(propertyName, value);
                    }
                }
            }
        }

        /// <summary>
        /// 消息属性构造函数
        /// </summary>
        /// <param name="mesType">消息类型</param>
        /// <param name="description">消息描述</param>
        public MessageProperties(MessageType mesType = MessageType.Common, string description = "")
        {
            // With no arguments, the message is MessageType.Common with an empty, not null,
            // description.
            this.MesType = mesType;
            this.Description = description;
        }

        /// <summary>
        /// 清除扩展属性
        /// </summary>
        public void ClearProperties()
        {
            // Only the extra values are removed; MesType and Description keep their values.
            lock (this._propertyDic)
                this._propertyDic.Clear();
        }
    }
}
