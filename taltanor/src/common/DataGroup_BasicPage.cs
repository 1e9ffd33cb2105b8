/*
 * Builds a WPF page of lottery filter conditions from an XML model, saves and restores their
 * settings as XML, and turns the enabled ones into expression strings. The constructor collapses
 * the numbered WrapPanels and calls Init. Init reads each Norm_Condition element of the model and
 * creates an output, fushi or norm condition control according to its Type attribute. It stores
 * that control by the element's ID in one of three dictionaries and places it in the WrapPanel its
 * Panel attribute selects. GetConfig and SetConfig round-trip those controls through a Basic_Group
 * element, matched back by ID, and ClearCondition resets them using defaults taken from the same
 * model. GetFunctionMetadata visits number ranges, then norm, output and fushi conditions, and
 * stops at the first expression that reports an error.
 */
namespace taltanor.common
{
    using global::myDataTypeDefi;
    using taltanor.CP.core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Xml;
    using System.Xml.Linq;

    public partial class DataGroup_BasicPage : UserControl, IGroupPage, IPage
    {
        /// <summary>
        /// Name of the root element GetConfig returns; SetConfig does not check the root's name and
        /// only looks at its child elements.
        /// </summary>
        public const string BASIC_GROUP = "Basic_Group";
        /// <summary>
        /// Model whose Norm_Condition elements define which controls exist. Init and ClearCondition
        /// read it without a null check, so it must be non-null when the constructor calls Init.
        /// </summary>
        private System.Xml.Linq.XElement _basicModel;
        /// <summary>
        /// Controls created for model elements with Type="2", keyed by the element's ID;
        /// Dictionary.Add throws ArgumentException if two such elements share an ID.
        /// </summary>
        private Dictionary<string, DataGroupPart_OutputCondition> _outputConditions;
        /// <summary>
        /// Controls created for model elements with Type="3", keyed by ID like the other two
        /// dictionaries; an ID only has to be unique within its own dictionary.
        /// </summary>
        private Dictionary<string, DataGroup_NormFushiConfition> _fushiConditions;
        /// <summary>
        /// Controls for every model element whose Type is missing or is neither "2" nor "3"; only
        /// these get their ExpressionType restored from the model in ClearCondition.
        /// </summary>
        private Dictionary<string, DataGroupPart_NormCondition> _normConditions;

        /// <summary>
        /// Range items are serialized first by GetConfig, matched by Group and RangeType in
        /// SetConfig, evaluated first in GetFunctionMetadata and emptied by ClearCondition; Init
        /// replaces this list with a new one.
        /// </summary>
        private List<DataGroupPart_NumberRange> _numberRangeItems = new List<DataGroupPart_NumberRange>();


        /// <summary>
        /// InitializeComponent must run first so the named panels exist, and the play type and
        /// model must be stored before Init, which reads both.
        /// </summary>
        public DataGroup_BasicPage(taltanor.CP.app.LotteryPlayType playType, System.Xml.Linq.XElement basicModel = null)
        {
            this.InitializeComponent();
            this.CurrentPlayType = playType;
            this._basicModel = basicModel;

            // Panels start collapsed, and Init makes a panel visible only when it places a control
            // in it, so panels without conditions take no space.
            this.WrapPanel_BasicModel.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel2.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel3.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel4.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel5.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel6.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel7.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel8.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel9.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel10.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel11.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel12.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel13.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel14.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel14.Visibility = System.Windows.Visibility.Collapsed;
            // Runs last because it needs CurrentPlayType, _basicModel and the collapsed panels set
            // up above.
            this.Init();
        }
  
       
        /// <summary>
        /// Reset only restores the existing controls to their defaults through ClearCondition; it
        /// does not rebuild them from the model.
        /// </summary>
        private void Button_Reset_Click_1(object sender, RoutedEventArgs e)
        {
            this.ClearCondition();
        }

        /// <summary>
        /// Removes any earlier children from Grid_NoModel and the panels, hides Grid_NoModel and
        /// shows Grid_BasicModel, then builds one control for each Norm_Condition element of the
        /// model.
        /// </summary>
        private void Init()
        {
            this.Grid_NoModel.Children.Clear();
            this.Grid_NoModel.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel.Children.Clear();
            this.WrapPanel_BasicModel2.Children.Clear();
            this.WrapPanel_BasicModel3.Children.Clear();
            this.WrapPanel_BasicModel4.Children.Clear();
            this.WrapPanel_BasicModel5.Children.Clear();
            this.WrapPanel_BasicModel6.Children.Clear();
            this.WrapPanel_BasicModel7.Children.Clear();
            this.WrapPanel_BasicModel8.Children.Clear();
            this.WrapPanel_BasicModel9.Children.Clear();
            this.WrapPanel_BasicModel10.Children.Clear();
            this.WrapPanel_BasicModel11.Children.Clear();
            this.WrapPanel_BasicModel12.Children.Clear();
            this.WrapPanel_BasicModel13.Children.Clear();
            this.WrapPanel_BasicModel14.Children.Clear();
            this.WrapPanel_BasicModel14.Children.Clear();
            this.Grid_BasicModel.Visibility = System.Windows.Visibility.Visible;
            // num is the count of number positions in the play type; num2 and num3 are the largest
            // MaxValue and smallest MinValue over all number infos. Enumerable.Max and Min throw
            // InvalidOperationException on an empty NumberInfos. Example: values 0 to 9 give num4
            // = 9 - 0 + 1 = 10.
            int num = this.CurrentPlayType.NumberIndexs.Count;
            int num2 = taltanor.CP.app.CoreApp.Current.CurrentLotteryInfo.NumberInfos.Max((taltanor.CP.app.LotteryNumberInfo x) => x.MaxValue);
            int num3 = taltanor.CP.app.CoreApp.Current.CurrentLotteryInfo.NumberInfos.Min((taltanor.CP.app.LotteryNumberInfo x) => x.MinValue);
            int num4 = (num2 - num3) + 1;
            this._normConditions = new Dictionary<string, DataGroupPart_NormCondition>();
            // Fetched once and shared by every element below. Each control finds its norm with
            // First on the element's Norm attribute, which throws InvalidOperationException when
            // no norm has that Name.
            List<taltanor.CP.app.LotteryDataNorm> dataNormList = taltanor.CP.app.CoreApp<taltanor.CP.core.LotteryApp, taltanor.CP.core.LotteryClient, taltanor.CP.core.CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetDataNormList();
            this._outputConditions = new Dictionary<string, DataGroupPart_OutputCondition>();
            this._fushiConditions = new Dictionary<string, DataGroup_NormFushiConfition>();
            // Panels 14 and 15 are collapsed here so they appear only if some element targets
            // them.
            this.WrapPanel_BasicModel14.Visibility = System.Windows.Visibility.Collapsed;
            this.WrapPanel_BasicModel15.Visibility = System.Windows.Visibility.Collapsed;
            // Every element becomes exactly one control. ID, Norm and Name attributes are read
            // with .Value, so an element missing one throws NullReferenceException. Elements of
            // any type other than "2" also need a Panel attribute.
            foreach (System.Xml.Linq.XElement element in this._basicModel.Elements("Norm_Condition"))
            {
                // At most one of these two is set per element; all later steps use condition ==
                // null to tell a norm control from a fushi control.
                DataGroup_NormFushiConfition condition = null;
                DataGroupPart_NormCondition condition2 = null;
                // Type "2" controls go into panel 10 regardless of the element's Panel attribute
                // and can be deleted by the user. LoadXml runs before the title is set, so the
                // Name attribute is the title that ends up shown.
                if ((element.Attribute("Type") != null) && (element.Attribute("Type").Value == "2"))
                {
                    this.WrapPanel_BasicModel10.Visibility = System.Windows.Visibility.Visible;
                    DataGroupPart_OutputCondition condition3 = new DataGroupPart_OutputCondition(this.CurrentPlayType, "", dataNormList.First<taltanor.CP.app.LotteryDataNorm>(x => x.Name == element.Attribute("Norm").Value));
                    condition3.LoadXml(element);
                    condition3.CanConditionDelete = true;
                    // ArgumentException on a duplicate ID among Type "2" elements stops Init
                    // partway, after earlier controls were already placed.
                    this._outputConditions.Add(element.Attribute("ID").Value, condition3);
                    condition3.ConditionTitle = element.Attribute("Name").Value;
                    this.WrapPanel_BasicModel10.Children.Add(condition3);
                }
                else
                {
                    // Type "3" builds a fushi control; the lines below choose which of its grids
                    // and editors are shown before the element's settings are loaded.
                    if ((element.Attribute("Type") != null) && (element.Attribute("Type").Value == "3"))
                    {
                        condition = new DataGroup_NormFushiConfition(dataNormList.First<taltanor.CP.app.LotteryDataNorm>(x => x.Name == element.Attribute("Norm").Value), taltanor.CP.core.ConditionPresentType.Auto);
                        // D2 starts hidden and is shown again only for the two play types tested
                        // below.
                        condition.D2.Visibility = System.Windows.Visibility.Collapsed;
                        // Lower-casing makes the pk10 check case-insensitive. For pk10 the taltanor
                        // grid is hidden and the pk10 panel is shown. Every other lottery gets the
                        // opposite.
                        if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
                        {
                            condition.taltanorGrid.Visibility = System.Windows.Visibility.Collapsed;
                            condition.pk10AllPanel.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            condition.pk10AllPanel.Visibility = System.Windows.Visibility.Collapsed;
                            condition.pk10Grid.Visibility = System.Windows.Visibility.Collapsed;
                            condition.taltanorGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        // For these two play-type names the control is switched to two-number
                        // mode: _2d is checked, editors 3 to 5 are hidden and D2 is shown. Only in
                        // this case does the element's Name reach a fushi control, through
                        // PiPeiName.
                        if ((this.CurrentPlayType.TypeName == "后二玩法") ||(this.CurrentPlayType.TypeName == "前二玩法"))
                        {
                            condition._2d.IsChecked = true;
                            condition.TextEditor_Number3.Visibility = System.Windows.Visibility.Collapsed;
                            condition.TextEditor_Number4.Visibility = System.Windows.Visibility.Collapsed;
                            condition.TextEditor_Number5.Visibility = System.Windows.Visibility.Collapsed;
                            condition.D2.Visibility = System.Windows.Visibility.Visible;
                            condition.PiPeiName.Text = element.Attribute("Name").Value;
                        }
                    }
                    else
                    {
                        // Any other Type builds a norm control that cannot be deleted; its name
                        // label comes from the element's Name attribute.
                        condition2 = new DataGroupPart_NormCondition(dataNormList.First<taltanor.CP.app.LotteryDataNorm>(x => x.Name == element.Attribute("Norm").Value), taltanor.CP.core.ConditionPresentType.Auto);
                        condition2.CanConditionDelete = false;
                        condition2.TextBlock_ConditionName.Text = element.Attribute("Name").Value;
                    }
                    // The control goes into the dictionary before it is placed in a panel, so it
                    // is saved and evaluated even if its Panel value matches no panel.
                    if (condition == null)
                    {
                        this._normConditions.Add(element.Attribute("ID").Value, condition2);
                    }
                    else
                    {
                        this._fushiConditions.Add(element.Attribute("ID").Value, condition);
                    }
                    // Panel values "1" to "15" select WrapPanel_BasicModel through
                    // WrapPanel_BasicModel15 and make that panel visible. Any other value leaves
                    // the control in its dictionary but out of every panel. Panel "10" shares its
                    // panel with the Type "2" controls.
                    if (element.Attribute("Panel").Value == "1")
                    {
                        this.WrapPanel_BasicModel.Visibility = System.Windows.Visibility.Visible;
                        if (condition == null)
                        {
                            this.WrapPanel_BasicModel.Children.Add(condition2);
                        }
                        else
                        {
                            this.WrapPanel_BasicModel.Children.Add(condition);
                        }
                    }
                    else
                    {
                        if (element.Attribute("Panel").Value == "2")
                        {
                            this.WrapPanel_BasicModel2.Visibility = System.Windows.Visibility.Visible;
                            if (condition == null)
                            {
                                this.WrapPanel_BasicModel2.Children.Add(condition2);
                            }
                            else
                            {
                                this.WrapPanel_BasicModel2.Children.Add(condition);
                            }
                        }
                        else
                        {
                            if (element.Attribute("Panel").Value == "3")
                            {
                                this.WrapPanel_BasicModel3.Visibility = System.Windows.Visibility.Visible;
                                if (condition == null)
                                {
                                    this.WrapPanel_BasicModel3.Children.Add(condition2);
                                }
                                else
                                {
                                    this.WrapPanel_BasicModel3.Children.Add(condition);
                                }
                            }
                            else
                            {
                                if (element.Attribute("Panel").Value == "4")
                                {
                                    this.WrapPanel_BasicModel4.Visibility = System.Windows.Visibility.Visible;
                                    if (condition == null)
                                    {
                                        this.WrapPanel_BasicModel4.Children.Add(condition2);
                                    }
                                    else
                                    {
                                        this.WrapPanel_BasicModel4.Children.Add(condition);
                                    }
                                }
                                else
                                {
                                    if (element.Attribute("Panel").Value == "5")
                                    {
                                        this.WrapPanel_BasicModel5.Visibility = System.Windows.Visibility.Visible;
                                        if (condition == null)
                                        {
                                            this.WrapPanel_BasicModel5.Children.Add(condition2);
                                        }
                                        else
                                        {
                                            this.WrapPanel_BasicModel5.Children.Add(condition);
                                        }
                                    }
                                    else
                                    {
                                        if (element.Attribute("Panel").Value == "6")
                                        {
                                            this.WrapPanel_BasicModel6.Visibility = System.Windows.Visibility.Visible;
                                            if (condition == null)
                                            {
                                                this.WrapPanel_BasicModel6.Children.Add(condition2);
                                            }
                                            else
                                            {
                                                this.WrapPanel_BasicModel6.Children.Add(condition);
                                            }
                                        }
                                        else
                                        {
                                            if (element.Attribute("Panel").Value == "7")
                                            {
                                                this.WrapPanel_BasicModel7.Visibility = System.Windows.Visibility.Visible;
                                                if (condition == null)
                                                {
                                                    this.WrapPanel_BasicModel7.Children.Add(condition2);
                                                }
                                                else
                                                {
                                                    this.WrapPanel_BasicModel7.Children.Add(condition);
                                                }
                                            }
                                            else
                                            {
                                                if (element.Attribute("Panel").Value == "8")
                                                {
                                                    this.WrapPanel_BasicModel8.Visibility = System.Windows.Visibility.Visible;
                                                    if (condition == null)
                                                    {
                                                        this.WrapPanel_BasicModel8.Children.Add(condition2);
                                                    }
                                                    else
                                                    {
                                                        this.WrapPanel_BasicModel8.Children.Add(condition);
                                                    }
                                                }
                                                else
                                                {
                                                    if (element.Attribute("Panel").Value == "9")
                                                    {
                                                        this.WrapPanel_BasicModel9.Visibility = System.Windows.Visibility.Visible;
                                                        if (condition == null)
                                                        {
                                                            this.WrapPanel_BasicModel9.Children.Add(condition2);
                                                        }
                                                        else
                                                        {
                                                            this.WrapPanel_BasicModel9.Children.Add(condition);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (element.Attribute("Panel").Value == "10")
                                                        {
                                                            this.WrapPanel_BasicModel10.Visibility = System.Windows.Visibility.Visible;
                                                            if (condition == null)
                                                            {
                                                                this.WrapPanel_BasicModel10.Children.Add(condition2);
                                                            }
                                                            else
                                                            {
                                                                this.WrapPanel_BasicModel10.Children.Add(condition);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (element.Attribute("Panel").Value == "11")
                                                            {
                                                                this.WrapPanel_BasicModel11.Visibility = System.Windows.Visibility.Visible;
                                                                if (condition == null)
                                                                {
                                                                    this.WrapPanel_BasicModel11.Children.Add(condition2);
                                                                }
                                                                else
                                                                {
                                                                    this.WrapPanel_BasicModel11.Children.Add(condition);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (element.Attribute("Panel").Value == "12")
                                                                {
                                                                    this.WrapPanel_BasicModel12.Visibility = System.Windows.Visibility.Visible;
                                                                    if (condition == null)
                                                                    {
                                                                        this.WrapPanel_BasicModel12.Children.Add(condition2);
                                                                    }
                                                                    else
                                                                    {
                                                                        this.WrapPanel_BasicModel12.Children.Add(condition);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (element.Attribute("Panel").Value == "13")
                                                                    {
                                                                        this.WrapPanel_BasicModel13.Visibility = System.Windows.Visibility.Visible;
                                                                        if (condition == null)
                                                                        {
                                                                            this.WrapPanel_BasicModel13.Children.Add(condition2);
                                                                        }
                                                                        else
                                                                        {
                                                                            this.WrapPanel_BasicModel13.Children.Add(condition);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (element.Attribute("Panel").Value == "14")
                                                                        {
                                                                            this.WrapPanel_BasicModel14.Visibility = System.Windows.Visibility.Visible;
                                                                            if (condition == null)
                                                                            {
                                                                                this.WrapPanel_BasicModel14.Children.Add(condition2);
                                                                            }
                                                                            else
                                                                            {
                                                                                this.WrapPanel_BasicModel14.Children.Add(condition);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (element.Attribute("Panel").Value == "15")
                                                                            {
                                                                                this.WrapPanel_BasicModel15.Visibility = System.Windows.Visibility.Visible;
                                                                                if (condition == null)
                                                                                {
                                                                                    this.WrapPanel_BasicModel15.Children.Add(condition2);
                                                                                }
                                                                                else
                                                                                {
                                                                                    this.WrapPanel_BasicModel15.Children.Add(condition);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Loading runs after the control has been placed and, for fushi controls,
                    // after the two-number mode was set, so the element's own saved settings are
                    // applied last.
                    if (condition == null)
                    {
                        condition2.LoadXml(element);
                    }
                    else
                    {
                        condition.LoadXml(element);
                    }
                }
            }
            this._numberRangeItems = new List<DataGroupPart_NumberRange>();
            if (num4 != num)
            {
                foreach (KeyValuePair<string, List<int>> pair in taltanor.CP.app.CoreApp.Current.CurrentLotteryInfo.NumberGroups)
                {
                    bool flag = false;
                    foreach (int num6 in pair.Value)
                    {
                        if (this.CurrentPlayType.NumberIndexs.Contains(num6))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        string key = pair.Key;
                    }
                }
            }
  
        }

        /// <summary>
        /// Result starts at 0 and is set to 1 at the end, since no step here reports failure. The
        /// returned Basic_Group holds NumberRangeItems, NormConditions, OutputConditions and
        /// FushiConditions, in that order.
        /// </summary>
        public myDataTypeDefi.ObjectResult GetConfig()
        {
            myDataTypeDefi.ObjectResult result = new myDataTypeDefi.ObjectResult(0);
            System.Xml.Linq.XElement element = new System.Xml.Linq.XElement(BASIC_GROUP);
            System.Xml.Linq.XElement elementX = new System.Xml.Linq.XElement("NumberRangeItems");
            foreach (DataGroupPart_NumberRange range in this._numberRangeItems)
            {
                // A range whose ToXml returns null is left out of the saved XML; SetConfig then
                // leaves that range at the cleared state.
                System.Xml.Linq.XElement xml = range.ToXml();
                if (xml != null)
                {
                    elementX.Add(xml);
                }
            }
            element.Add(elementX);
            System.Xml.Linq.XElement element3 = new System.Xml.Linq.XElement("NormConditions");
            foreach (KeyValuePair<string, DataGroupPart_NormCondition> pair in this._normConditions)
            {
                // Each control builds its own element, and the dictionary key is added as ID so
                // SetConfig can find the same control again. SetConfig reads back only
                // Norm_Condition children here, so ToXml's element name decides whether a setting
                // is restored.
                System.Xml.Linq.XElement content = pair.Value.ToXml();
                // LINQ to XML throws InvalidOperationException when an element already has an
                // attribute of the same name, so ToXml must not emit its own ID.
                content.Add(new System.Xml.Linq.XAttribute("ID", pair.Key));
                element3.Add(content);
            }
            element.Add(element3);

            System.Xml.Linq.XElement element4 = new System.Xml.Linq.XElement("OutputConditions");
            foreach (KeyValuePair<string, DataGroupPart_OutputCondition> pair2 in this._outputConditions)
            {
                // SetConfig reads back only OutputSetting children of OutputConditions, so this
                // ToXml's element name must match for the setting to be restored.
                System.Xml.Linq.XElement element5 = pair2.Value.ToXml();
                element5.Add(new System.Xml.Linq.XAttribute("ID", pair2.Key));
                element4.Add(element5);
            }
            element.Add(element4);
            System.Xml.Linq.XElement element6 = new System.Xml.Linq.XElement("FushiConditions");
            foreach (KeyValuePair<string, DataGroup_NormFushiConfition> pair3 in this._fushiConditions)
            {
                System.Xml.Linq.XElement element7 = pair3.Value.ToXml();
                // Renamed because SetConfig looks for children named FushiConditions under the
                // FushiConditions wrapper, so the wrapper and its children share one name.
                element7.Name = "FushiConditions";
                element7.Add(new System.Xml.Linq.XAttribute("ID", pair3.Key));
                element6.Add(element7);
            }
            element.Add(element6);
            result.Result = 1;
            // Data carries the XElement itself, not a string; callers pass it back into SetConfig
            // to restore the page.
            result.Data = element;
            return result;
        }

        /// <summary>
        /// Clears first, so any control missing from config falls back to its defaults. A null
        /// config leaves only the cleared state. Only existing controls are updated: entries with
        /// unknown IDs are skipped and no controls are created.
        /// </summary>
        public void SetConfig(System.Xml.Linq.XElement config)
        {
            this.ClearCondition();
            if (config != null)
            {
                System.Xml.Linq.XElement element = config.Element("NumberRangeItems");
                if (element != null)
                {
                    foreach (DataGroupPart_NumberRange range in this._numberRangeItems)
                    {
                        // A range is matched on Group and on RangeType's ToString text; a saved
                        // element lacking either attribute throws NullReferenceException. When no
                        // element matches, the range keeps its cleared values.
                        System.Xml.Linq.XElement element2 = element.Elements().FirstOrDefault<System.Xml.Linq.XElement>(x => (x.Attribute("Group").Value == range.Group) && (x.Attribute("RangeType").Value == range.RangeType.ToString()));
                        if (element2 != null)
                        {
                            range.LoadXml(element2);
                        }
                    }
                }
                System.Xml.Linq.XElement element3 = config.Element("NormConditions");
                if (element3 != null)
                {
                    foreach (System.Xml.Linq.XElement element4 in element3.Elements("Norm_Condition"))
                    {
                        // Every saved entry must carry ID; TryGetValue then ignores IDs the
                        // current model no longer defines.
                        string key = element4.Attribute("ID").Value;
                        DataGroupPart_NormCondition condition = null;
                        if (this._normConditions.TryGetValue(key, out condition))
                        {
                            condition.LoadXml(element4);
                        }
                    }
                }
                System.Xml.Linq.XElement element5 = config.Element("OutputConditions");
                if (element5 != null)
                {
                    foreach (System.Xml.Linq.XElement element6 in element5.Elements("OutputSetting"))
                    {
                        // Output settings are matched the same way, by the ID attribute GetConfig
                        // added.
                        string key = element6.Attribute("ID").Value;
                        DataGroupPart_OutputCondition condition2 = null;
                        if (this._outputConditions.TryGetValue(key, out condition2))
                        {
                            condition2.LoadXml(element6);
                        }
                    }
                }
                System.Xml.Linq.XElement element7 = config.Element("FushiConditions");
                if (element7 != null)
                {
                    foreach (System.Xml.Linq.XElement element8 in element7.Elements("FushiConditions"))
                    {
                        // Fushi settings are matched by the ID attribute GetConfig added to each
                        // renamed element.
                        string key = element8.Attribute("ID").Value;
                        DataGroup_NormFushiConfition condition3 = null;
                        if (this._fushiConditions.TryGetValue(key, out condition3))
                        {
                            condition3.LoadXml(element8);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks enabled items in a fixed order: number ranges, norm, output, then fushi
        /// conditions. An Expression with Result -1 returns at once, with Result -1 and Remarks set
        /// to the item's ConditionTitle, a full-width colon and the expression's Remarks. Result 0
        /// is skipped, and any other Result adds Data.ToString(). With nothing collected, Result
        /// stays 0 and Data is unset.
        /// </summary>
        public myDataTypeDefi.ObjectResult GetFunctionMetadata(int num, int num2)
        {
            myDataTypeDefi.ObjectResult result = new myDataTypeDefi.ObjectResult(0);
            List<string> data = new List<string>(this._numberRangeItems.Count);
            _ = taltanor.CP.app.CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            foreach (DataGroupPart_NumberRange range in this._numberRangeItems)
            {
                if (range.IsConditionEnabled)
                {
                    // Expression is read once and reused for both the error check and the data, so
                    // it is not evaluated again.
                    taltanor.CP.core.ConditionExpData expression = range.Expression;
                    if (expression.Result == -1)
                    {
                        result.Result = -1;
                        result.Remarks = range.ConditionTitle + "：" + expression.Remarks;
                        return result;
                    }
                    if (expression.Result != 0)
                    {
                        data.Add(expression.Data.ToString());
                    }
                }
            }
            // Norm conditions are checked next; an error here returns before any output or fushi
            // condition is looked at.
            foreach (DataGroupPart_NormCondition condition in this._normConditions.Values)
            {
                if (condition.IsConditionEnabled)
                {
                    taltanor.CP.core.ConditionExpData data3 = condition.Expression;
                    if (data3.Result == -1)
                    {
                        result.Result = -1;
                        result.Remarks = condition.ConditionTitle + "：" + data3.Remarks;
                        return result;
                    }
                    if (data3.Result != 0)
                    {
                        data.Add(data3.Data.ToString());
                    }
                }
            }
            // The null check lets this run even if the dictionaries were never assigned; it is the
            // same pattern ClearCondition uses.
            if (this._outputConditions != null)
            {
                foreach (DataGroupPart_OutputCondition condition2 in this._outputConditions.Values)
                {
                    if (condition2.IsConditionEnabled)
                    {
                        taltanor.CP.core.ConditionExpData data4 = condition2.Expression;
                        if (data4.Result == -1)
                        {
                            result.Result = -1;
                            result.Remarks = condition2.ConditionTitle + "：" + data4.Remarks;
                            return result;
                        }
                        if (data4.Result != 0)
                        {
                            data.Add(data4.Data.ToString());
                        }
                    }
                }
            }
            if (this._fushiConditions != null)
            {
                foreach (DataGroup_NormFushiConfition condition3 in this._fushiConditions.Values)
                {
                    if (condition3.IsConditionEnabled)
                    {
                        taltanor.CP.core.ConditionExpData data5 = condition3.Expression;
                        if (data5.Result == -1)
                        {
                            result.Result = -1;
                            result.Remarks = condition3.ConditionTitle + "：" + data5.Remarks;
                            return result;
                        }
                        if (data5.Result != 0)
                        {
                            data.Add(data5.Data.ToString());
                        }
                    }
                }
            }
            // With num == 0 the strings are returned as a list, one per condition, and num2 is
            // ignored. Otherwise they are packed into one string, with a second prefix and its
            // closing parenthesis added only when there are two or more.
            if (data.Count > 0)
            {
                if (num == 0)
                {
                    result.Result = 1;
                    result.Data = data;
                }
                else
                {
                    // The string is built from the first literal prefix, the optional second
                    // prefix, the ToSplitString(",") output, then Count - num and Count - num2.
                    // Example: 3 strings with num = 1 and num2 = 0 end in ",2,3)". A num or num2
                    // larger than the count yields a negative number.
                    StringBuilder builder = new StringBuilder();
                    builder.Append("范围(");
                    if (data.Count > 1)
                    {
                        builder.Append("相加(");
                    }
                    builder.Append(data.ToSplitString(","));
                    if (data.Count > 1)
                    {
                        builder.Append(")");
                    }
                    builder.Append(",");
                    builder.Append(data.Count - num);
                    builder.Append(",");
                    builder.Append(data.Count - num2);
                    builder.Append(")");
                    result.Result = 1;
                    // The single combined string is still wrapped in a list, so callers get the
                    // same Data type in both branches.
                    result.Data = new List<string>
                    {
                        builder.ToString()
                    };
                }
            }
            return result;
        }

        public void AddCondition(IGroupCondition condition)
        {
        }

        /// <summary>
        /// Every control is re-enabled and its Value emptied. Norm controls also get their
        /// ExpressionType back from the model element with the same ID. First throws
        /// InvalidOperationException if no model element has that ID, or NullReferenceException if
        /// an element before the match lacks an ID.
        /// </summary>
        public void ClearCondition()
        {
            // Range items are reset to an empty Value and enabled; they have no model defaults to
            // restore.
            foreach (DataGroupPart_NumberRange range in this._numberRangeItems)
            {
                range.Value = "";
                range.IsConditionEnabled = true;
            }
            if (this._normConditions != null)
            {
                // The model's elements are read into a list once per call, not once for each norm
                // control.
                List<XElement> list = this._basicModel.Elements("Norm_Condition").ToList<XElement>();
                foreach (KeyValuePair<string, DataGroupPart_NormCondition> pair in this._normConditions)
                {
                    pair.Value.IsConditionEnabled = true;
                    pair.Value.Value = "";
                    XAttribute attribute = list.First<XElement>(x => x.Attribute("ID").Value == pair.Key).Attribute("ExpressionType");
                    if (attribute != null)
                    {
                        // "1" gives Exclude, and any other value, or a missing attribute below,
                        // gives Include.
                        pair.Value.ExpressionType = (attribute.Value == "1") ? taltanor.CP.core.ConditionType.Exclude : taltanor.CP.core.ConditionType.Include;
                    }
                    else
                    {
                        pair.Value.ExpressionType = taltanor.CP.core.ConditionType.Include;
                    }
                }
            }
            if (this._outputConditions != null)
            {
                foreach (KeyValuePair<string, DataGroupPart_OutputCondition> pair2 in this._outputConditions)
                {
                    pair2.Value.IsConditionEnabled = true;
                    pair2.Value.Value = "";
                    // Output controls also clear their toggle and text editor and then call the
                    // close handler directly with null sender and args, so that handler must not
                    // rely on either.
                    pair2.Value.ToggleButtonji.IsChecked = false;
                    pair2.Value.TextEditor_Value.Text = "";
                    pair2.Value.CloseButton_Click_1(null, null);
                }
            }
            if (this._fushiConditions != null)
            {
                foreach (KeyValuePair<string, DataGroup_NormFushiConfition> pair3 in this._fushiConditions)
                {
                    pair3.Value.IsConditionEnabled = true;
                    pair3.Value.Value = "";
                    // Fushi controls rely on their own Clear after Value is emptied to reset the
                    // rest of their inputs.
                    pair3.Value.Clear();
                }
            }
        }

        /// <summary>
        /// Set once in the constructor; Init reads its NumberIndexs and TypeName to size and
        /// configure the controls.
        /// </summary>
        public taltanor.CP.app.LotteryPlayType CurrentPlayType { get; private set; }

        public bool IsFrozen { get; set; }

        public void Reload()
        {
        }

        public void Release()
        {
        }

        public void NotifyChangedGlobalInfo(taltanor.CP.core.GlobalInfoType changeType, params object[] p)
        {
        }

        public void ApplyChangedGlobalInfo()
        {
        }
    }
}
