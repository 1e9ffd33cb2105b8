/*
 * Builds or edits a norm group condition out of several per-norm condition controls. The
 * constructor lists only the norms that the current client's norm manager accepts for the play
 * type. For an existing condition it rebuilds one control per child element of that condition's
 * XML, skipping names that no longer resolve to a norm. On OK the window serializes its title,
 * logic choice and every control into a fresh XML element and loads that into the condition, so
 * XML is the only path between the controls and DataGroupPart_NormGroupCondition.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor.common
{
    /// <summary>
    /// 指标组合条件编辑窗口：选择玩法可用的指标与条件关系，生成或修改指标组合条件
    /// </summary>
    public partial class NormGroupConditionEditWindow : CSWindow
    {
        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
        /// <summary>
        /// 编辑的指标组合条件（确定后有效）
        /// </summary>
        public DataGroupPart_NormGroupCondition Condition { get; private set; }

        public NormGroupConditionEditWindow(LotteryPlayType playType, DataGroupPart_NormGroupCondition condition = null)
        {
            InitializeComponent();
            CurrentPlayType = playType;
            Condition = condition;
            var normManager = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager;
            // A CheckNormForPlayType Result of 0 keeps the norm out of the pick list.
            ListBox_Norms.ItemsSource = normManager.GetDataNormList().Where(x => normManager.CheckNormForPlayType(x, playType).Result != 0).ToList();
            ComboBox_LuoJi.ItemsSource = DataGroupPart_NormGroupCondition.GroupLuoJiMap;
            // Default logic value and title, both overwritten below when an existing condition is
            // given.
            ComboBox_LuoJi.SelectedValue = 1;
            TextBox_Name.Text = "指标组合";
            if (condition != null)
            {
                XElement xml = condition.ToXml();
                TextBox_Name.Text = condition.ConditionTitle;
                ComboBox_LuoJi.SelectedValue = condition.GroupLuoJi;
                foreach (var item in xml.Elements())
                {
                    // Each child element must carry a Norm attribute naming the norm it was built
                    // from.
                    LotteryDataNorm norm = normManager.GetNorm(item.Attribute("Norm").Value);
                    if (norm != null)
                        AddNorm(norm).LoadXml(item);
                }
            }
        }

        /// <summary>
        /// 添加一个指标条件到组合中
        /// </summary>
        private DataGroupPart_NormCondition AddNorm(LotteryDataNorm norm)
        {
            var part = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
            // The control removes itself from the panel when it asks to be deleted, so the panel's
            // children stay the live set that the OK handler reads.
            part.OnAskDelete += (s, e) => StackPanel_Conditions.Children.Remove(part);
            StackPanel_Conditions.Children.Add(part);
            return part;
        }

        private void Button_AddNorm_Click(object sender, RoutedEventArgs e)
        {
            // Adds the norm selected in the list; nothing happens when there is no selection.
            var norm = ListBox_Norms.SelectedItem as LotteryDataNorm;
            if (norm != null)
                AddNorm(norm);
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (StackPanel_Conditions.Children.Count == 0)
            {
                CSMessageBox.Show("请至少添加一个指标。");
                return;
            }
            // Falls back to logic value 1 when nothing is selected in the combo box.
            XElement xml = new XElement(DataGroupPart_NormGroupCondition.NORMGROUPCONDITION,
                new XAttribute("ConditionTitle", TextBox_Name.Text),
                new XAttribute("GroupLuoJi", ComboBox_LuoJi.SelectedValue ?? 1));
            // The cast assumes every child of the panel is a DataGroupPart_NormCondition, which
            // holds while AddNorm is the only way children are added.
            foreach (DataGroupPart_NormCondition part in StackPanel_Conditions.Children)
            {
                xml.Add(part.ToXml());
            }
            if (Condition == null)
                Condition = new DataGroupPart_NormGroupCondition(CurrentPlayType);
            // The condition takes its new state from the built XML, whether it was just created or
            // passed in.
            Condition.LoadXml(xml);
            this.DialogResult = true;
        }
    }
}
