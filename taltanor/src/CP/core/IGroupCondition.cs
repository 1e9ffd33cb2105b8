/*
 * Describes a titled condition that can be toggled, round-trips through XElement, and raises
 * OnAskDelete to request its removal.
 */
using System;
using System.Xml.Linq;

namespace taltanor.CP.core
{
    public interface IGroupCondition
    {
        string ConditionTitle { get; }
        bool IsConditionEnabled { get; set; }
        ConditionExpData Expression { get; }

        event EventHandler OnAskDelete;

        XElement ToXml();
        void LoadXml(XElement config);
    }
}
