/*
 * Holds a report's display settings, its norms and nested sub-reports, and converts them to and
 * from XML. The three display flags travel apart from the report body: GetConfig writes them to a
 * Config element and ApplyConfig reads them back, while ToXml writes only the name and the norms.
 */
using myDataTypeDefi;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace taltanor.CP.app
{
    /// <summary>
    /// 彩种统计报表
    /// </summary>
    public class LotteryReport
    {
        /// <summary>
        /// 报表名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        public int Index
        {
            get;
            set;
        }
        /// <summary>
        /// 是否显示数据尾部数据
        /// </summary>
        public bool ShowSourceData
        {
            get;
            set;
        }
        /// <summary>
        /// 是否显示结果尾部数据
        /// </summary>
        public bool ShowSourceDataFenBu
        {
            get;
            set;
        }
        /// <summary>
        /// 是否显示所有数据列
        /// </summary>
        public bool ShowAllData
        {
            get;
            set;
        }
        /// <summary>
        /// 包含的统计指标集合
        /// </summary>
        public List<ReportNorm> Norms
        {
            get;
            set;
        }
        /// <summary>
        /// 子统计报表集合
        /// </summary>
        public List<LotteryReport> LotteryReports
        {
            get { return _LotteryReports; }
            set { _LotteryReports = value; }
        }
        /// <summary>
        /// Starts as an empty list, so LotteryReports is not null until something assigns null.
        /// </summary>
        private List<LotteryReport> _LotteryReports=new List<LotteryReport>();   
        /// <summary>
        /// 初始化彩种统计报表类的新实例
        /// </summary>
        public LotteryReport()
        {
            ShowSourceData = true;
            // Index defaults to int.MaxValue and ShowSourceData to true; the other two flags start
            // false.
            Index = int.MaxValue;
        }

        #region XML转换相关
        /// <summary>
        /// 从XML对象中应用配置
        /// </summary>
        /// <param name="config"></param>
        public void ApplyConfig(XElement config)
        {
            // Each flag changes only when its attribute exists, so a partial Config keeps the
            // current values for the rest; Convert.ToBoolean accepts the true and false text
            // GetConfig writes, regardless of letter case.
            var sAttribute = config.Attribute("ShowSourceData");
            if (sAttribute != null)
            {
                ShowSourceData = Convert.ToBoolean(sAttribute.Value);
            }
            var p2 = config.Attribute("ShowSourceDataFenBu"); if (p2 != null)
            {
                ShowSourceDataFenBu = Convert.ToBoolean(p2.Value);
            }
            var p1 = config.Attribute("ShowAllData"); if (p1 != null)
            {
                ShowAllData = Convert.ToBoolean(p1.Value);
            }
        }

        /// <summary>
        /// 获取配置文件
        /// </summary>
        /// <returns></returns>
        public XElement GetConfig()
        {
            return new XElement("Config", new XAttribute("ShowSourceData", Convert.ToBoolean(ShowSourceData)), new XAttribute("ShowSourceDataFenBu", Convert.ToBoolean(ShowSourceDataFenBu)), new XAttribute("ShowAllData", Convert.ToBoolean(ShowAllData)));
        }

        /// <summary>
        /// 将对象转化成为XML对象
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            var lay = new XElement("Report", new XAttribute("Name", this.Name));            
            // 统计报表
            foreach (var norm in Norms)
            {                
                // Each norm becomes a Norm element carrying its display attributes, with the name
                // of its underlying Norm as the element text.
                lay.Add(new XElement("Norm", new XAttribute("ShowType", norm.ShowType), new XAttribute("Type", norm.Type), new XAttribute("Bg", norm.Bg), new XAttribute("ShapeType", norm.ShapeType), new XAttribute("CellBg", norm.CellBg)) { Value = norm.Norm.Name });
            }

            return lay;
        }
        #endregion

        /// <summary>
        /// 获取当前报表对象的字符串展现形式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// 创建当前对象的拷贝
        /// </summary>
        /// <returns></returns>
        public LotteryReport Clone()
        {
            // The copy gets its own Norms list filled with each norm's Clone result, along with
            // Name, ShowSourceData and ShowSourceDataFenBu.
            LotteryReport reportSetting = new LotteryReport();
            reportSetting.Name = this.Name;
            reportSetting.ShowSourceData = this.ShowSourceData;
            reportSetting.ShowSourceDataFenBu = this.ShowSourceDataFenBu;
            
            reportSetting.Norms = new List<ReportNorm>(Norms.Count);
            foreach (var norm in Norms)
            {
                reportSetting.Norms.Add(norm.Clone());
            }

            return reportSetting;
        }


    }
}
