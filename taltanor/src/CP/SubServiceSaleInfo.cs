/*
 * Records one subscription of a user to a service and round-trips it through the attributes of a
 * single XML element. ToXml skips null strings and an empty Expiration, but always writes
 * ServiceID, SubscribeTime, Rank and BrandID. LoadXml treats every attribute as optional, so it
 * accepts both elements written by ToXml and partial ones.
 */
using System;
using System.Xml.Linq;

namespace taltanor.CP
{
    public class SubServiceSaleInfo
    {
        public string ID { get; set; }
        public string UserName { get; set; }
        public int ServiceID { get; set; }
        public DateTime SubscribeTime { get; set; }
        /// <summary>
        /// When null, ToXml writes no Expiration attribute.
        /// </summary>
        public DateTime? Expiration { get; set; }
        public string Remarks { get; set; }
        public int Rank { get; set; }
        public string ServiceName { get; set; }
        public int BrandID { get; set; }
        public string ServiceParent { get; set; }
        public string ServicePermission { get; set; }
        
        public XElement ToXml()
        {
            // Attributes are added in property order, and string properties are omitted when null
            // rather than written as empty.
            XElement result = new XElement("SubServiceSaleInfo");

            if (ID != null)
            {
                result.Add(new XAttribute("ID", ID));
            }
            if (UserName != null)
            {
                result.Add(new XAttribute("UserName", UserName));
            }
            result.Add(new XAttribute("ServiceID", ServiceID));
            // DateTime values go through XAttribute's object constructor, which formats them in
            // XML date-time form; Convert.ToDateTime in LoadXml reads them back.
            result.Add(new XAttribute("SubscribeTime", SubscribeTime));
            if (Expiration.HasValue)
            {
                result.Add(new XAttribute("Expiration", Expiration.Value));
            }
            if (Remarks != null)
            {
                result.Add(new XAttribute("Remarks", Remarks));
            }
            result.Add(new XAttribute("Rank", Rank));
            if (ServiceName != null)
            {
                result.Add(new XAttribute("ServiceName", ServiceName));
            }
            result.Add(new XAttribute("BrandID", BrandID));
            if (ServiceParent != null)
            {
                result.Add(new XAttribute("ServiceParent", ServiceParent));
            }
            if (ServicePermission != null)
            {
                result.Add(new XAttribute("ServicePermission", ServicePermission));
            }
            
            return result;
        }

        public void LoadXml(XElement xml)
        {
            // Each attribute is read only when present, and a missing one leaves its property as
            // it was. Reusing an instance therefore keeps earlier values for absent attributes,
            // and Expiration is never reset to null.
            XAttribute attr;
            attr = xml.Attribute("ID");
            if (attr != null)
            {
                ID = attr.Value;
            }

            attr = xml.Attribute("UserName");
            if (attr != null)
            {
                UserName = attr.Value;
            }

            attr = xml.Attribute("ServiceID");
            if (attr != null)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, which stops the load
                // partway with earlier properties already assigned.
                ServiceID = Convert.ToInt32(attr.Value);
            }

            attr = xml.Attribute("SubscribeTime");
            if (attr != null)
            {
                SubscribeTime = Convert.ToDateTime(attr.Value);
            }

            attr = xml.Attribute("Expiration");
            if (attr != null)
            {
                Expiration = Convert.ToDateTime(attr.Value);
            }

            attr = xml.Attribute("Remarks");
            if (attr != null)
            {
                Remarks = attr.Value;
            }

            attr = xml.Attribute("Rank");
            if (attr != null)
            {
                Rank = Convert.ToInt32(attr.Value);
            }

            attr = xml.Attribute("ServiceName");
            if (attr != null)
            {
                ServiceName = attr.Value;
            }

            attr = xml.Attribute("BrandID");
            if (attr != null)
            {
                BrandID = Convert.ToInt32(attr.Value);
            }

            attr = xml.Attribute("ServiceParent");
            if (attr != null)
            {
                ServiceParent = attr.Value;
            }

            attr = xml.Attribute("ServicePermission");
            if (attr != null)
            {
                ServicePermission = attr.Value;
            }
        }
    }
}
