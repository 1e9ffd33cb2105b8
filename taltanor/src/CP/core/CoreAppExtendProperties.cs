/*
 * Reads the application's extension settings from an XML element into properties, all in the
 * constructor. Most setters are private, so these values are fixed once the object is built; only
 * DefaultPlanDateCount, FirstSearchTime, FirstPlanCorrection and HideSouShui can be changed
 * afterwards. Some elements must be present, while the others are optional and keep their field
 * defaults when absent.
 */
using System;
using System.Xml.Linq;
using taltanor.CP.app;

namespace taltanor.CP.core
{
    public class CoreAppExtendProperties
    {

        /// <summary>
        /// 彩种号码数字的显示长度，如福彩3D的显示长度为4
        /// </summary>
        public int? ActualLotteryNumberCount { get; private set; }

        /// <summary>
        /// 获取最大数据记录数
        /// </summary>
        public int MaxDataCount { get; private set; }

        /// <summary>
        /// The constructor never reads this value, so it stays 40 unless a caller assigns
        /// DefaultPlanDateCount.
        /// </summary>
        private int _defaultPlanDateCount = 40;
        public int DefaultPlanDateCount
        {
            get { return _defaultPlanDateCount; }
            set { _defaultPlanDateCount = value; }
        }

        /// <summary>
        /// 是否隐藏联系方式信息
        /// </summary>
        public bool HideContactInfo { get; private set; }


        /// <summary>
        /// 是否推送高级软件
        /// </summary>
        public bool PushAdvancedSoft { get; private set; }


        /// <summary>
        /// Defaults to 2 and is replaced only when the config has a FirstSearchTime element.
        /// </summary>
        private int _firstSearchTime = 2;
        public int FirstSearchTime
        {
            get { return _firstSearchTime; }
            set { _firstSearchTime = value; }
        }

        private double _firstPlanCorrection = 0.7;
        public double FirstPlanCorrection
        {
            get { return _firstPlanCorrection; }
            set { _firstPlanCorrection = value; }
        }


        /// <summary>
        /// 是否是网页投注
        /// </summary>
        public string TouzhuWebPage { get; private set; }

        /// <summary>
        /// 投注地址Url
        /// </summary>
        public string TouzhuUrl { get; private set; }

        /// <summary>
        /// 是否含有超大的第一组数据
        /// </summary>
        public bool HasLargeGroupData { get; private set; }

        /// <summary>
        /// 允许网上投注计划
        /// </summary>
        public bool AllowWebSendPlan { get; private set; }


        /// <summary>
        /// 允许设置主题颜色
        /// </summary>
        public bool AllowSetThemeColor { get; private set; }


        /// <summary>
        /// 是否隐藏搜水信息
        /// </summary>
        public bool HideSouShui { get; set; }


        /// <summary>
        /// 允许预警
        /// </summary>
        public bool AllowAlarm { get; private set; } 

        /// <summary>
        /// config must be non-null. Each element is looked up by its direct child name, so nested
        /// or differently cased names are not found.
        /// </summary>
        public CoreAppExtendProperties(XElement config)
        {
            // These five elements are required: Element returns null when one is missing, and
            // reading .Value then throws NullReferenceException. Convert.ToBoolean accepts only
            // "True" or "False" (case-insensitive) and throws FormatException on text such as "1".
            this.MaxDataCount = Convert.ToInt32(config.Element("MaxDataCount").Value);
            this.HideContactInfo = Convert.ToBoolean(config.Element("HideContactInfo").Value);
            this.PushAdvancedSoft = Convert.ToBoolean(config.Element("PushAdvancedSoft").Value);
            this.HasLargeGroupData = Convert.ToBoolean(config.Element("HasLargeGroupData").Value);
            this.AllowWebSendPlan = Convert.ToBoolean(config.Element("AllowWebSendPlan").Value);
            

            // This element is optional. When it is absent, AllowSetThemeColor keeps its default of
            // false.
            if (config.Element("AllowSetThemeColor") != null)
            {
                this.AllowSetThemeColor = Convert.ToBoolean(config.Element("AllowSetThemeColor").Value);
            }

            if (config.Element("AllowAlarm") != null)
            {
                this.AllowAlarm = Convert.ToBoolean(config.Element("AllowAlarm").Value);
            }

            // Both strings are also required, and they are copied as written; an empty element
            // yields an empty string.
            this.TouzhuUrl = config.Element("TouzhuUrl").Value; 
            this.TouzhuWebPage = config.Element("TouzhuWebPage").Value;


            // Storing the lookup in xe avoids searching for the element twice. The same variable
            // is then reused for each optional element below.
            XElement xe = config.Element("HideSouShui");
            if (xe != null)
            {
                this.HideSouShui = Convert.ToBoolean(xe.Value);
            }

            xe = config.Element("FirstSearchTime");
            if (xe != null)
            {
                this.FirstSearchTime = Convert.ToInt32(xe.Value);
            }

            xe = config.Element("FirstPlanCorrection");
            if (xe != null)
            {
                this.FirstPlanCorrection = Convert.ToDouble(xe.Value);
            }


            // ActualLotteryNumberCount stays null when the element is absent, which lets callers
            // tell "not configured" apart from a real count.
            xe = config.Element("ActualLotteryNumberCount");
            if (xe != null)
            {
                this.ActualLotteryNumberCount = Convert.ToInt32(xe.Value);
            }

        }

    }
}
