/*
 * Builds a match-condition page from an XML model. Each Norm_PiCondition child names a norm, and
 * Init picks the editor types and target panels from that name, from the pk10 category in
 * Public.fenlei and from the play type's TypeName, then loads the element into each editor.
 * Editors are kept in four dictionaries, one per editor kind, keyed by the element's ID attribute.
 * These dictionaries are the only state that GetFunctionMetadata and Reset read. Configuration
 * comes only through the constructor, and the IGroupPage members for config and for adding
 * conditions throw NotSupportedException.
 */
using myDataTypeDefi;
using taltanor;
using taltanor.CP;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace taltanor
{
    /// <summary>
    /// MatchConditionView.xaml 的交互逻辑
    /// </summary>
    public partial class MatchConditionView : UserControl, IGroupPage
    {
        /// <summary>
        /// Fushi editors for norms whose name contains 复式匹配. A duplicate ID within this dictionary
        /// makes Dictionary.Add throw ArgumentException during Init.
        /// </summary>
        Dictionary<string, DataGroup_NormFushiConfition> _normConditions;
        /// <summary>
        /// Part editors, built for 跨 norms (outside 五星玩法 and 后四玩法) and for 合, 积 and 差 norms.
        /// </summary>
        Dictionary<string, DataGroupPart_NormCondition> _normConditions1;
        /// <summary>
        /// Combined editors, built for 和尾 norms and for 跨 norms under 五星玩法 or 后四玩法.
        /// </summary>
        Dictionary<string, DataGroup_NormNumZongheConfition> _normConditions2;
        /// <summary>
        /// 拼接 editors. They are scanned together with the fushi editors in the first pass of
        /// GetFunctionMetadata.
        /// </summary>
        Dictionary<string, DataGroup_PinJieCondition> _normConditions3;
        /// <summary>
        /// Model whose Norm_PiCondition children drive Init. Init dereferences it directly, so the
        /// constructor needs a non-null element for Init to complete.
        /// </summary>
        XElement _basicModel;

        public bool IsFrozen { get; set; }
        /// <summary>
        /// Its TypeName decides which borders, digit editors and grid column Init shows.
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
        public MatchConditionView(LotteryPlayType lotteryPlayType, XElement xElement = null)
        {
            _basicModel = xElement;

            this.CurrentPlayType = lotteryPlayType;

            // InitializeComponent must run before Init, because Init touches the named XAML panels
            // and borders, which exist only after it.
            InitializeComponent();
            Init();
        }
        void Init()
        {

            // Clearing these panels and recreating the dictionaries below makes Init replace the
            // editors rather than add to them.
            this.fushipanel.Children.Clear();
            this.left1.Children.Clear();
            this.left2.Children.Clear();
            this.right1.Children.Clear();
            this.right2.Children.Clear();

            _normConditions = new Dictionary<string,DataGroup_NormFushiConfition>();
            _normConditions1 = new Dictionary<string, DataGroupPart_NormCondition>();
            _normConditions2 = new Dictionary<string, DataGroup_NormNumZongheConfition>();
            _normConditions3 = new Dictionary<string, DataGroup_PinJieCondition>();

            // Norms come from the current client's NormManager, and each element's Norm attribute
            // is matched against this list by exact name.
            List<LotteryDataNorm> normsList = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetDataNormList();

            // The keyword checks below are independent ifs, so one element can produce several
            // editors. For example, a Norm name holding both 和尾 and 合 gets a combined editor in
            // left2 and a part editor in right1.
            foreach (var itemXml in _basicModel.Elements("Norm_PiCondition"))
            {
                // First throws InvalidOperationException when no norm has the given name, and a
                // missing Norm attribute fails on .Value. Every element therefore needs a Norm
                // that matches a loaded norm.
                var norm = normsList.First(x => x.Name == itemXml.Attribute("Norm").Value);

                // A fushi editor is built for every element, but it reaches a panel and
                // _normConditions only when the Norm name contains 复式匹配. The 和尾 and 跨 branches
                // below still set its top borders.
                DataGroup_NormFushiConfition _unit = new DataGroup_NormFushiConfition(norm, ConditionPresentType.Auto);
                _unit.D2.Visibility = Visibility.Collapsed;
                // The pk10 family places the fushi editor of a 复式匹配 norm by its Panel attribute.
                // The other families use the play type and the norm name instead.
                if (Public.fenlei.ToLower().Contains("pk10") && itemXml.Attribute("Norm").Value.Contains("复式匹配"))
                {
                    this.fushipanel.Visibility = Visibility.Collapsed;
                    _unit.pk10AllPanel.Visibility = Visibility.Visible;
                    _unit.taltanorGrid.Visibility = Visibility.Collapsed;
                    _unit.PiPeiName.Text = itemXml.Attribute("Name").Value;
                    // Each recognised Panel value both reveals its border and hosts the editor,
                    // while every other border keeps its current visibility.
                    if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "left1")
                    {
                        this.left1border.Visibility = Visibility.Visible;
                        this.left1.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "left2")
                    {
                        this.left2border.Visibility = Visibility.Visible;
                        this.left2.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "left3")
                    {
                        this.left3border.Visibility = Visibility.Visible;
                        this.left3.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "left4")
                    {
                        this.left4border.Visibility = Visibility.Visible;
                        this.left4.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "right1")
                    {
                        this.right1border.Visibility = Visibility.Visible;
                        this.right1.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "right2")
                    {
                        this.right2border.Visibility = Visibility.Visible;
                        this.right2.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "right3")
                    {
                        this.right3border.Visibility = Visibility.Visible;
                        this.right3.Children.Add(_unit);
                    }
                    else if (itemXml.Attribute("Panel") != null && itemXml.Attribute("Panel").Value == "right4")
                    {
                        this.right4border.Visibility = Visibility.Visible;
                        this.right4.Children.Add(_unit);
                    }
                    // This runs whatever the Panel value is. An editor with a missing or
                    // unrecognised Panel is therefore registered and loaded, but shown in no
                    // panel.
                    _normConditions.Add(itemXml.Attribute("ID").Value, _unit);
                    _unit.LoadXml(itemXml);
                }
                else
                {

                    // For families other than pk10, all four main borders are shown again for each
                    // element and then hidden per play type below, so the final layout depends
                    // only on TypeName.
                    this.left1border.Visibility = Visibility.Visible;
                    this.left2border.Visibility = Visibility.Visible;
                    this.right1border.Visibility = Visibility.Visible;
                    this.right2border.Visibility = Visibility.Visible;
                    _unit.pk10Grid.Visibility = Visibility.Collapsed;
                    this.fushipanel.Visibility = Visibility.Visible;
                    // 五星玩法 selects _5d and hides right1 and right2, so the 合, 积 and 拼接 editors
                    // placed there stay out of view.
                    if (this.CurrentPlayType.TypeName == "五星玩法")
                    {
                        _unit._5d.IsChecked = true;
                        this.right1border.Visibility = Visibility.Collapsed;
                        this.right2border.Visibility = Visibility.Collapsed;
                    }
                    // 后四玩法 also hides the fifth digit editor and selects _4d.
                    if (this.CurrentPlayType.TypeName == "后四玩法")
                    {
                        _unit.TextEditor_Number5.Visibility = Visibility.Collapsed;
                        _unit._4d.IsChecked = true;
                        this.right1border.Visibility = Visibility.Collapsed;
                        this.right2border.Visibility = Visibility.Collapsed;

                    }

                    // 后三玩法 hides the fourth and fifth digit editors and lets column 0 of
                    // contentPanel size to its content. The right borders stay visible.
                    if (this.CurrentPlayType.TypeName == "后三玩法")
                    {
                        _unit._3d.IsChecked = true;
                        _unit.TextEditor_Number4.Visibility = Visibility.Collapsed;
                        _unit.TextEditor_Number5.Visibility = Visibility.Collapsed;
                        contentPanel.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);

                    }

                    if (itemXml.Attribute("Norm").Value.Contains("复式匹配"))
                    {
                        // Only the norm named exactly 复式匹配1 loses its top borders; other 复式匹配
                        // norms keep them.
                        if (itemXml.Attribute("Norm").Value == "复式匹配1")
                        {
                            _unit.topborder.Visibility = Visibility.Collapsed;
                            _unit.topborder2.Visibility = Visibility.Collapsed;
                        }
                        _unit.PiPeiName.Text = itemXml.Attribute("Name").Value;
                        _normConditions.Add(itemXml.Attribute("ID").Value, _unit);
                        this.fushipanel.Children.Add(_unit);
                        _unit.LoadXml(itemXml);
                    }
                }
                // A 和尾 norm gets a combined editor in left2, registered in _normConditions2. The
                // top-border check reads the Name attribute, not Norm, and changes _unit, which is
                // shown only for 复式匹配 norms.
                if (itemXml.Attribute("Norm").Value.Contains("和尾"))
                {
                    if (itemXml.Attribute("Name").Value == "和尾匹配1")
                    {
                        _unit.topborder.Visibility = Visibility.Collapsed;
                        _unit.topborder2.Visibility = Visibility.Collapsed;
                    }
                    DataGroup_NormNumZongheConfition _unit2 = new DataGroup_NormNumZongheConfition(norm, ConditionPresentType.Auto);
                    // Under 后四玩法 the wanwei part is hidden, here and in the 跨 combined editor
                    // below.
                    if (this.CurrentPlayType.TypeName == "后四玩法")
                    {
                        _unit2.wanwei.Visibility = Visibility.Collapsed;

                    }
                    _unit2.PiPeiName.Text = itemXml.Attribute("Name").Value;
                    _normConditions2.Add(itemXml.Attribute("ID").Value, _unit2);
                    this.left2.Children.Add(_unit2);
                    _unit2.LoadXml(itemXml);
                }
                // This branch and the next are exclusive by play type. 五星玩法 and 后四玩法 get a
                // combined editor in _normConditions2, and all other play types get a part editor
                // in _normConditions1. Both kinds go to left1.
                if (itemXml.Attribute("Norm").Value.Contains("跨"))
                {
                    if (this.CurrentPlayType.TypeName == "五星玩法" || this.CurrentPlayType.TypeName == "后四玩法")
                    {
                        if (itemXml.Attribute("Name").Value == "跨度匹配1")
                        {
                            _unit.topborder.Visibility = Visibility.Collapsed;
                            _unit.topborder2.Visibility = Visibility.Collapsed;
                        }
                        DataGroup_NormNumZongheConfition _zh = new DataGroup_NormNumZongheConfition(norm, ConditionPresentType.Auto);
                        if (this.CurrentPlayType.TypeName == "后四玩法")
                        {
                            _zh.wanwei.Visibility = Visibility.Collapsed;

                        }
                        _zh.PiPeiName.Text = itemXml.Attribute("Name").Value;
                        _normConditions2.Add(itemXml.Attribute("ID").Value, _zh);
                        this.left1.Children.Add(_zh);
                        _zh.LoadXml(itemXml);
                    }

                }
                if (itemXml.Attribute("Norm").Value.Contains("跨") && this.CurrentPlayType.TypeName != "五星玩法" && this.CurrentPlayType.TypeName != "后四玩法")
                {
                    if (itemXml.Attribute("Name").Value == "跨度匹配1")
                    {
                        _unit.topborder.Visibility = Visibility.Collapsed;
                        _unit.topborder2.Visibility = Visibility.Collapsed;
                    }
                    DataGroupPart_NormCondition normPart = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
                    // Part editors built from the model are marked CanConditionDelete = false, as
                    // are the 合, 积 and 差 editors below.
                    normPart.CanConditionDelete = false;
                    normPart.TextBlock_ConditionName.Text = itemXml.Attribute("Name").Value;
                    _normConditions1.Add(itemXml.Attribute("ID").Value, normPart);
                    this.left1.Children.Add(normPart);
                    normPart.LoadXml(itemXml);
                }
                // The checks match substrings, so any Norm name containing 合 lands here as well as
                // in every other branch it matches.
                if (itemXml.Attribute("Norm").Value.Contains("合"))
                {
                    DataGroupPart_NormCondition normPart = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
                    normPart.TextBlock_ConditionName.Text = itemXml.Attribute("Name").Value;
                    normPart.CanConditionDelete = false;
                    _normConditions1.Add(itemXml.Attribute("ID").Value, normPart);
                    this.right1.Children.Add(normPart);
                    normPart.LoadXml(itemXml);
                }
                if (itemXml.Attribute("Norm").Value.Contains("积"))
                {
                    DataGroupPart_NormCondition normPart = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
                    normPart.TextBlock_ConditionName.Text = itemXml.Attribute("Name").Value;
                    normPart.CanConditionDelete = false;
                    _normConditions1.Add(itemXml.Attribute("ID").Value, normPart);
                    this.right2.Children.Add(normPart);
                    normPart.LoadXml(itemXml);
                }
                // 差 part editors share left2 with the 和尾 combined editors.
                if (itemXml.Attribute("Norm").Value.Contains("差"))
                {
         
                    DataGroupPart_NormCondition normPart = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
                    normPart.TextBlock_ConditionName.Text = itemXml.Attribute("Name").Value;
                    normPart.CanConditionDelete = false;
                    _normConditions1.Add(itemXml.Attribute("ID").Value, normPart);
                    this.left2.Children.Add(normPart);
                    normPart.LoadXml(itemXml);
                }
                if (itemXml.Attribute("Norm").Value.Contains("拼接"))
                {
                    // 拼接条件：指标的各位置数为二、三或四位拼接
                    DataGroup_PinJieCondition pinJie = new DataGroup_PinJieCondition(norm, (norm.MaxValue + 1) + "d");
                    pinJie.ConditionTitle = itemXml.Attribute("Name").Value;
                    _normConditions3.Add(itemXml.Attribute("ID").Value, pinJie);
                    this.right2.Children.Add(pinJie);
                }
            }

        }

        /// <summary>
        /// These IGroupPage members are empty here: nothing is released or reloaded, and
        /// global-info changes are ignored.
        /// </summary>
        public void Release()
        {

        }

        public void Reload()
        {

        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {

        }

        public void ApplyChangedGlobalInfo()
        {

        }

        /// <summary>
        /// Configuration arrives only through the constructor's XElement, so reading or writing
        /// config through IGroupPage throws.
        /// </summary>
        public ObjectResult GetConfig()
        {
            throw new NotSupportedException();
        }

        public void SetConfig(XElement config)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Collects the expressions of the enabled editors in this order: fushi and 拼接, part, then
        /// combined. The first expression with Result -1 stops the scan and returns -1 with its
        /// title and remarks. Result 0 is skipped, and any other value contributes its Data.
        /// </summary>
        public ObjectResult GetFunctionMetadata(int num, int num2)
        {
            // Starts at Result 0 with no Data. That is what comes back when no enabled editor
            // yields an expression.
            ObjectResult objectResult = new ObjectResult(0);

            List<string> result = new List<string>();

            // Cast gives the fushi and 拼接 editors one element type, so both dictionaries are
            // scanned in a single loop.
            foreach (IGroupCondition item in _normConditions.Values.Cast<IGroupCondition>().Concat(_normConditions3.Values))
            {
                if (item.IsConditionEnabled)
                {
                    var express = item.Expression;
                    if (express.Result == -1)
                    {
                        objectResult.Result = -1;
                        objectResult.Remarks = item.ConditionTitle + "：" + express.Remarks;
                        return objectResult;
                    }
                    else if (express.Result != 0)
                    {
                        result.Add(express.Data.ToString());
                    }
                }
            }

            // The part and combined passes repeat the same rules. An error in a later pass is
            // reported only if every earlier editor succeeded.
            foreach (var item in _normConditions1.Values)
            {
                if (item.IsConditionEnabled)
                {
                    var express = item.Expression;
                    if (express.Result == -1)
                    {
                        objectResult.Result = -1;
                        objectResult.Remarks = item.ConditionTitle + "：" + express.Remarks;
                        return objectResult;
                    }
                    else if (express.Result != 0)
                    {
                        result.Add(express.Data.ToString());
                    }
                }
            }
            foreach (var item in _normConditions2.Values)
            {
                if (item.IsConditionEnabled)
                {
                    var express = item.Expression;
                    if (express.Result == -1)
                    {
                        objectResult.Result = -1;
                        objectResult.Remarks = item.ConditionTitle + "：" + express.Remarks;
                        return objectResult;
                    }
                    else if (express.Result != 0)
                    {
                        result.Add(express.Data.ToString());
                    }
                }
            }

            if (result.Count > 0)
            {
                // num 0 returns the raw expressions as a list. Any other num wraps them in one 范围
                // expression.
                if (num == 0)
                {
                    objectResult.Result = 1;
                    objectResult.Data = result;
                }
                else
                {
                    // With three expressions, num 1 and num2 0, the bounds written are 3-1=2 and
                    // 3-0=3, and the list is wrapped in 相加. A single expression skips 相加, so num 1
                    // and num2 0 give bounds 0 and 1.
                    StringBuilder ss1 = new StringBuilder();
                    ss1.Append("范围(");
                    if (result.Count > 1)
                    {
                        ss1.Append("相加(");
                    }
                    ss1.Append(result.ToSplitString(","));
                    if (result.Count > 1)
                    {
                        ss1.Append(")");
                    }
                    ss1.Append(",");
                    // Nothing keeps num or num2 within the count, so num 5 with three expressions
                    // writes -2.
                    ss1.Append((result.Count - num));
                    ss1.Append(",");
                    ss1.Append((result.Count - num2));
                    ss1.Append(")");
                    objectResult.Result = 1;
                    objectResult.Data = new List<string>() { ss1.ToString() };
                }
            }
            return objectResult;
        }

        /// <summary>
        /// The editor set comes from the model, so adding or clearing conditions through IGroupPage
        /// is unsupported.
        /// </summary>
        public void AddCondition(IGroupCondition condition)
        {
            throw new NotSupportedException();
        }

        public void ClearCondition()
        {
            throw new NotSupportedException();
        }

        public void Reset()
        {
            // Init assigns all four dictionaries before reading the model, so these checks matter
            // only if Reset runs before Init has assigned them.
            if (_normConditions1 != null)
                foreach (var cd in _normConditions1)
                {
                    // Part editors are re-enabled and emptied.
                    cd.Value.IsConditionEnabled = true;
                    cd.Value.Value = "";
                }
            if (_normConditions2 != null)
                foreach (var cd in _normConditions2)
                {
                    // Combined editors run their own Reset before their Value is cleared.
                    cd.Value.Reset();
                    cd.Value.Value = "";
                }
            if (_normConditions != null)
                foreach (var cd in _normConditions)
                {
                    // Fushi editors are re-enabled and emptied, and then Clear is called on them.
                    cd.Value.IsConditionEnabled = true;
                    cd.Value.Value = "";
                    cd.Value.Clear();
                }
            if (_normConditions3 != null)
                foreach (var cd in _normConditions3)
                {
                    // 拼接 editors only lose their Value; their enabled state is left as it is.
                    cd.Value.Value = "";
                }
        }
        /// <summary>
        /// The reset button does the same as calling Reset.
        /// </summary>
        private void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
            Reset();
        }
    }
}
