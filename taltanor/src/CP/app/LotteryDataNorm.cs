/*
 * Describes one norm: a named expression with value limits, a group, an optional value-to-label
 * map, dependency names and a list of floats, read from and written to a Norm XML element. Load
 * fills missing attributes with defaults, and ToXml leaves out values that are unset or at those
 * defaults. Label maps and system map names are static and shared by every instance, so LoadMaps
 * must run before Map is read on any norm that names a map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    public class LotteryDataNorm
    {
        public int Index { get; set; }
        public string Name { get; private set; }
        public string Group { get; set; }
        public string Expression { get; set; }
        public string Placeholder { get; set; }
        public string Tip { get; set; }
        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public List<string> DependencyNormNames { get; set; }
        public List<float> FN { get; set; }
        public string MapName { get; set; }
        public string MapType { get; set; }
        /// <summary>
        /// Looks the map up by name in the shared static dictionary; a name not loaded by LoadMaps
        /// raises KeyNotFoundException, and a read before any LoadMaps call with a non-null config
        /// fails on the null Maps.
        /// </summary>
        public Dictionary<float, string> Map
        {
            get
            {
                if (String.IsNullOrEmpty(MapName)) return null;
                return Maps[MapName];
            }
        }
        public bool EnablePlan { get; set; }
        public const string CUSTOMGROUP = "自定义系列";

        /// <summary>
        /// Only Name is set; FN and DependencyNormNames stay null and Index stays 0 rather than
        /// taking the Load defaults.
        /// </summary>
        public LotteryDataNorm(string name)
        {
            Name = name;
        }
        /// <summary>
        /// A call with no arguments lands here and gives an empty norm with no defaults applied.
        /// </summary>
        public LotteryDataNorm(XElement config = null)
        {
            if (config == null) return;
            Load(config);
        }

        public static List<string> SysMapNames { get; private set; }
        public static Dictionary<string, Dictionary<float, string>> Maps { get; private set; }
        public static void LoadSysMapNames(IEnumerable<string> sysMapNames)
        {
            // Replaces the list with a fresh copy, so later changes to the caller's sequence do
            // not show here.
            SysMapNames = new List<string>();
            foreach (var item in sysMapNames)
            {
                SysMapNames.Add(item);
            }
        }
        public static void LoadMaps(XElement config)
        {
            // A null config keeps the maps loaded before.
            if (config == null) return;
            Maps = new Dictionary<string, Dictionary<float, string>>(config.Elements("Map").Count());
            foreach (var eMap in config.Elements("Map"))
            {
                var map = new Dictionary<float, string>(eMap.Elements("Item").Count());
                foreach (var kvE in eMap.Elements("Item"))
                {
                    // Keys are parsed as Int32 and stored as float, so a key such as "2.5" throws
                    // FormatException; duplicate keys within a map, or duplicate map names, throw
                    // from Dictionary.Add.
                    map.Add(Convert.ToInt32(kvE.Attribute("Key").Value), kvE.Attribute("Value").Value);
                }
                Maps.Add(eMap.Attribute("Name").Value, map);
            }
        }
        public void Load(XElement config)
        {
            // Name and Expression are required; every other attribute is optional.
            Name = config.Attribute("Name").Value;
            Expression = config.Attribute("Expression").Value;
            // Placeholder is only overwritten when present, so reloading into an existing instance
            // keeps the old value, whereas Tip and the rest are reset to their defaults.
            if (config.Attribute("Placeholder") != null)
                Placeholder = config.Attribute("Placeholder").Value;
            var tipE = config.Attribute("Tip");
            Tip = tipE != null ? tipE.Value : null;
            var maxV = config.Attribute("MaxValue");
            MaxValue = maxV != null ? Convert.ToSingle(maxV.Value) : Single.MaxValue;
            var minV = config.Attribute("MinValue");
            MinValue = minV != null ? Convert.ToSingle(minV.Value) : Single.MinValue;
            var mapN = config.Attribute("Map");
            MapName = mapN != null ? mapN.Value : null;
            var group = config.Attribute("Group");
            Group = group != null ? group.Value : "常规系列";
            var depNormNames = config.Attribute("DependencyNormNames");
            // Example: "A,,B" gives [A, B]; a missing attribute gives null, not an empty list.
            DependencyNormNames = depNormNames != null ? depNormNames.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() : null;
            var indexE = config.Attribute("Index");
            // Int32.MaxValue marks an index that was not given; ToXml omits the attribute for that
            // same value.
            Index = indexE != null ? Convert.ToInt32(indexE.Value) : Int32.MaxValue;
            var fn = config.Attribute("FN");
            if (fn != null)
            {
                // Example: "1,2.5" gives [1, 2.5]; Convert.ToSingle follows the current culture. A
                // missing attribute gives an empty list.
                FN = new List<float>();
                foreach (var item in fn.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    FN.Add(Convert.ToSingle(item));
                }
            }
            else
                FN = new List<float>(0);
            var enalblePlanAttribute = config.Attribute("EnablePlan");
            if (enalblePlanAttribute != null)
                EnablePlan = Convert.ToBoolean(enalblePlanAttribute.Value);
            else
                EnablePlan = true;
        }
        public XElement ToXml()
        {
            // Name and Expression are always written; XAttribute throws if either is null.
            var configNorm = new XElement("Norm",
                new XAttribute("Name", Name),
                new XAttribute("Expression", Expression));
            if (Placeholder != null)
                configNorm.Add(new XAttribute("Placeholder", Placeholder));
            if (Index != Int32.MaxValue)
                configNorm.Add(new XAttribute("Index", Index));
            if (!Single.IsPositiveInfinity(MaxValue))
                configNorm.Add(new XAttribute("MaxValue", MaxValue));
            if (!Single.IsNegativeInfinity(MinValue))
                configNorm.Add(new XAttribute("MinValue", MinValue));
            if (!String.IsNullOrWhiteSpace(Tip))
                configNorm.Add(new XAttribute("Tip", Tip));
            if (!String.IsNullOrWhiteSpace(Group))
                configNorm.Add(new XAttribute("Group", Group));
            if (!String.IsNullOrWhiteSpace(MapName))
                configNorm.Add(new XAttribute("Map", MapName));
            if (DependencyNormNames != null && DependencyNormNames.Count > 0)
                configNorm.Add(new XAttribute("DependencyNormNames", DependencyNormNames.ToSplitString(",")));
            if (FN != null && FN.Count > 0)
                configNorm.Add(new XAttribute("FN", FN.ToSplitString(",")));
            return configNorm;
        }
        /// <summary>
        /// Copies the lists so edits to the clone do not touch this instance; MapType is not
        /// copied and keeps its default.
        /// </summary>
        public LotteryDataNorm DeepClone()
        {
            // The cast picks the XElement overload; a bare null would be ambiguous between the
            // string and XElement constructors.
            var newNorm = new LotteryDataNorm((XElement)null);
            newNorm.Index = Index;
            newNorm.Name = Name;
            newNorm.Placeholder = Placeholder;
            newNorm.Expression = Expression;
            newNorm.MapName = MapName;
            newNorm.Tip = Tip;
            newNorm.MaxValue = (float)MaxValue;
            newNorm.MinValue = (float)MinValue;
            newNorm.Group = Group;
            newNorm.EnablePlan = EnablePlan;
            // ToList copies into a new list. The static maps are shared rather than copied, so the
            // clone's Map returns the same dictionary.
            var tFN = FN != null ? FN.ToList() : null;
            newNorm.FN = tFN;
            var tList = DependencyNormNames != null ? new List<string>(DependencyNormNames) : null;
            newNorm.DependencyNormNames = tList;
            return newNorm;
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
