/*
 * Describes a user's titled entry with publish time, counters and prices, serialises it to and
 * from XML attributes, and orders entries for sorting. CompareTo ranks by publish date, then hour,
 * then AdCost, then Hit, so an ascending sort runs from oldest and cheapest to newest and highest.
 * The constructor supplies defaults, so ToXml works on a new instance once UserName is set.
 */
using System;
using System.Xml.Linq;

namespace taltanor.CP
{
    public class UserDiggInfo : IComparable
    {
        public string UserName
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public DateTime PublishTime
        {
            get;
            set;
        }

        public string PlanDataHashCode
        {
            get;
            set;
        }

        public int Times
        {
            get;
            set;
        }

        public int Hit
        {
            get;
            set;
        }

        public float AdCost
        {
            get;
            set;
        }

        public float Price
        {
            get;
            set;
        }

        public string Summary
        {
            get;
            set;
        }

        public UserDiggInfo()
        {
            this.Title = "";
            this.Times = 0;
            this.PlanDataHashCode = "";
            // PublishTime defaults to the current local time, and Title and PlanDataHashCode to
            // empty strings, so ToXml finds no null in them; UserName and Summary stay null.
            this.PublishTime = DateTime.Now;
            this.Hit = 0;
            this.AdCost = 0;
            this.Price = 0;
        }

        /// <summary>
        /// Example: entries at 10:05 and 10:50 on the same day tie on hour, so the one with the
        /// larger AdCost ranks higher, and with equal AdCost Hit decides. Minutes and seconds are
        /// ignored. A null or non-UserDiggInfo argument ranks this instance after it, and equal
        /// values for all four keys return 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            UserDiggInfo after = obj as UserDiggInfo;
            if (after == null)
            {
                return 1;
            }
            else
            {
                if (this.PublishTime.Date > after.PublishTime.Date)
                {
                    return 1;
                }
                else if (this.PublishTime.Date == after.PublishTime.Date)
                {
                    if (this.PublishTime.Hour > after.PublishTime.Hour)
                    {
                        return 1;
                    }
                    else if (this.PublishTime.Hour == after.PublishTime.Hour)
                    {
                        if (this.AdCost > after.AdCost)
                        {
                            return 1;
                        }
                        else if (this.AdCost == after.AdCost)
                        {
                            return this.Hit.CompareTo(after.Hit);
                        }
                    }
                }
            }
            return -1;
        }


        public void LoadXml(XElement data)
        {
            // UserName, PublishTime, PlanDataHashCode, Times, Hit and AdCost are required, so a
            // missing one throws. Price, Summary and Title are optional and keep their current
            // values when absent.
            this.UserName = data.Attribute("UserName").Value;
            this.PublishTime = Convert.ToDateTime(data.Attribute("PublishTime").Value);
            this.PlanDataHashCode = data.Attribute("PlanDataHashCode").Value;
            this.Times = Convert.ToInt32(data.Attribute("Times").Value);
            this.Hit = Convert.ToInt32(data.Attribute("Hit").Value);
            this.AdCost = Convert.ToSingle(data.Attribute("AdCost").Value);
            
            XAttribute attr = data.Attribute("Price");
            if (attr!=null)
            {
                this.Price = Convert.ToSingle(attr.Value);
            }

            attr = data.Attribute("Summary");
            if (attr != null)
            {
                this.Summary = attr.Value;
            }

            attr = data.Attribute("Title");
            if (attr != null)
            {
                this.Title = attr.Value;
            }
        }

        public XElement ToXml(bool containSummary=true)
        {
            // Every attribute except Summary is always written, so UserName must be non-null
            // because XAttribute rejects a null value.
            XElement result = new XElement("UserDiggInfo",
                new XAttribute("UserName",this.UserName),
                new XAttribute("Title",this.Title),
                new XAttribute("PublishTime",this.PublishTime.ToString()),
                new XAttribute("PlanDataHashCode",this.PlanDataHashCode),
                new XAttribute("Times",this.Times.ToString()),
                new XAttribute("Hit",this.Hit.ToString()),
                new XAttribute("AdCost",this.AdCost.ToString()),
                new XAttribute("Price",this.Price.ToString())
                );

            // LoadXml treats Summary as optional, so an element written without it loads back with
            // Summary unchanged.
            if (containSummary && this.Summary != null)
            {
                result.Add(new XAttribute("Summary", this.Summary));
            }

            return result;
        }

        public override string ToString()
        {
            return this.Title + " - " + this.UserName;
        }
    }
}
