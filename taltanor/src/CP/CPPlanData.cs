/*
 * Holds one plan as text lines with an optional header, footer, publish time and url, and converts
 * it both to an XML element and to plain text. ToXml and LoadXml use the same element names, so a
 * saved element loads back into the same fields. ToString renders the same parts as CRLF-separated
 * lines for display.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace taltanor.CP
{
    public class CPPlanData
    {
        public List<string> MainDatas
        {
            get;
            private set;
        }

        public string TopTip
        {
            get;
            set;
        }

        public string BottomTip
        {
            get;
            set;
        }

        public string PublishTime
        {
            get;
            set;
        }

        public string url
        {
            get;
            set;
        }

        public CPPlanData()
        {
            // MainDatas is created here and never replaced, because its setter is private and
            // LoadXml only clears it, so callers always add to the same list.
            this.MainDatas = new List<string>();
        }

        public XElement ToXml()
        {
            // Children are written in a fixed order: TopTip, each MainData, BottomTip,
            // PublishTime, url. Null fields are left out, but empty strings are still written.
            XElement xml=new XElement("CPPlanData");
            if (TopTip!=null)
            {
                xml.Add(new XElement("TopTip", TopTip));
            }

            foreach (string str in MainDatas)
            {
                xml.Add(new XElement("MainData", str));
            }

            if (BottomTip != null)
            {
                xml.Add(new XElement("BottomTip", BottomTip));
            }

            if (PublishTime != null)
            {
                xml.Add(new XElement("PublishTime", PublishTime));
            }
            if (url != null)
            {
                xml.Add(new XElement("url", url));
            }

            return xml;
        }

        public void LoadXml(XElement xml)
        {
            // The list is emptied first, so loading replaces the lines; the other fields are only
            // overwritten when their element exists, so absent ones keep their previous values.
            MainDatas.Clear();
            foreach (XElement ele in xml.Elements("MainData"))
            {
                MainDatas.Add(ele.Value);
            }

            XElement item;
            item = xml.Element("TopTip");
            if (item != null)
            {
                this.TopTip = item.Value;
            }

            item = xml.Element("BottomTip");
            if (item!=null)
            {
                this.BottomTip = item.Value;
            }

            item = xml.Element("PublishTime");
            if (item != null)
            {
                this.PublishTime = item.Value;
            }
            item = xml.Element("url");
            if (item != null)
            {
                this.url = item.Value;
            }
        }

        public override string ToString()
        {
            // Unlike ToXml, blank or whitespace-only tips, times and urls are skipped here, while
            // every MainData line is appended even when empty; each part ends with CRLF.
            StringBuilder builder = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(TopTip))
            {
                builder.Append(TopTip).Append("\r\n");
            }

            foreach (string str in MainDatas)
            {
                builder.Append(str).Append("\r\n");
            }

            if (!string.IsNullOrWhiteSpace(BottomTip))
            {
                builder.Append(BottomTip).Append("\r\n");
            }

            if (!string.IsNullOrWhiteSpace(PublishTime))
            {
                builder.Append(PublishTime).Append("\r\n");
            }

            if (!string.IsNullOrWhiteSpace(url))
            {
                builder.Append(url).Append("\r\n");
            }

            return builder.ToString();
        }
    }
}
