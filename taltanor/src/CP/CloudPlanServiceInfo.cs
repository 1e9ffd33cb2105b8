/*
 * Describes a purchasable service with day, week and month prices and maps it to and from the
 * attributes of a single XML element.
 */
using System;
using System.Xml.Linq;

namespace taltanor.CP
{
    public class CloudPlanServiceInfo
    {
        public string ID { get; set; }
        public string ServiceName { get; set; }

        public float DayPrice { get; set; }
        public float WeekPrice { get; set; }
        public float MonthPrice { get; set; }

        public string Summary { get; set; }

        /// <summary>
        /// All six attributes must be present, since a missing one makes .Value throw. Prices parse
        /// with Convert.ToSingle under the current culture, matching the float ToString used by
        /// ToXml.
        /// </summary>
        public void LoadXml(XElement data)
        {
            ID = data.Attribute("ID").Value;
            ServiceName = data.Attribute("ServiceName").Value;
            Summary = data.Attribute("Summary").Value;
            DayPrice = Convert.ToSingle(data.Attribute("DayPrice").Value);
            WeekPrice = Convert.ToSingle(data.Attribute("WeekPrice").Value);
            MonthPrice = Convert.ToSingle(data.Attribute("MonthPrice").Value);
        }

        public XElement ToXml(bool containSummary = true)
        {
            // XAttribute rejects a null value, so ID, ServiceName and Summary must be set before
            // this is called.
            XElement result = new XElement("CloudPlanServiceInfo",
                new XAttribute("ID", this.ID),
                new XAttribute("ServiceName", this.ServiceName),
                new XAttribute("Summary", this.Summary),
                new XAttribute("DayPrice", this.DayPrice.ToString()),
                new XAttribute("WeekPrice", this.WeekPrice.ToString()),
                new XAttribute("MonthPrice", this.MonthPrice.ToString())
                );

            return result;
        }

        public override string ToString()
        {
            return this.ServiceName;
        }
    }
}
