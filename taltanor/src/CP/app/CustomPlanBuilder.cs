/*
 * Reads one custom-plan definition from an XML element: the constructor reads Name, a
 * comma-separated KeyDatas list, a PlanType parsed by enum name and two optional remark
 * attributes. ToString returns Name for list display.
 */
using System;
using taltanor.DataEngine;
using myDataTypeDefi;
using System.Xml.Linq;
using taltanor.Util;
using System.Xml.XPath;
using System.Windows;

namespace taltanor.CP.app
{
    public class CustomPlanBuilder
    {
        public const string GROUP = "自定义计划系列";

        public string Name { get; private set; }
        public string[] KeyDatas { get; private set; }
        public PlanType CustomPlanType { get; private set; }
        public string DMRemarks { get; private set; }
        public string SMRemarks { get; set; }

        public CustomPlanBuilder(XElement config)
        {
            LoadConfig(config);
        }

        private void LoadConfig(XElement config)
        {
            // Name, KeyDatas and Type are required, because a missing attribute makes .Value throw
            // NullReferenceException. The two remark attributes may be absent and then stay null.
            this.Name = config.Attribute("Name").Value;
            // Empty entries are dropped, so "a,,b," gives two keys.
            this.KeyDatas = config.Attribute("KeyDatas").Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Enum.Parse matches member names case-sensitively, and an unknown name throws
            // ArgumentException.
            this.CustomPlanType = (PlanType)Enum.Parse(typeof(PlanType), config.Attribute("Type").Value);
            XAttribute attr;
            attr = config.Attribute("DMRemark");
            this.DMRemarks = attr != null ? attr.Value : null;
            attr = config.Attribute("SMRemark");
            this.SMRemarks = attr != null ? attr.Value : null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
