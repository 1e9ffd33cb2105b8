using System;
using System.Xml.Linq;

namespace taltanor.CP
{
    /// <summary>
    /// 登录后服务器下发的一条消息（Mes/Item）
    /// </summary>
    public class MesData
    {
        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 消息时间
        /// </summary>
        public DateTime MesTime { get; set; }

        /// <summary>
        /// 从 Item 节点读取：MesTime 必有，Title、Content 可无
        /// </summary>
        public void Load(XElement data)
        {
            this.MesTime = Convert.ToDateTime(data.Attribute("MesTime").Value);

            XAttribute attr = data.Attribute("Title");
            if (attr != null)
            {
                this.Title = attr.Value;
            }

            attr = data.Attribute("Content");
            if (attr != null)
            {
                this.Content = attr.Value;
            }
        }
    }
}
