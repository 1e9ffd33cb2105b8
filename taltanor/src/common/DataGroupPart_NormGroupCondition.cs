/*
 * A WPF control that groups several norm conditions under one chosen logic and turns them into a
 * single condition expression. Child DataGroupPart_NormCondition controls live in
 * StackPanel_ConditionPanel; Expression joins their data with commas and wraps it by GroupLuoJi,
 * and ToXml/LoadXml save and rebuild the same children as XML. The edit window is given this
 * control, and deletion is only requested through OnAskDelete, so the owner must remove the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor.common
{
    public partial class DataGroupPart_NormGroupCondition : UserControl , IGroupCondition
    {
        public const string NORMGROUPCONDITION = "NormGroupCondition";

        public event EventHandler OnAskDelete;

        /// <summary>
        /// Keys 1 to 4 are the only logic modes: all hold, at least one holds, not all hold,
        /// exactly one holds. The values are the labels shown in Run_ConditionLuoJi.
        /// </summary>
        public static Dictionary<Int32, String> GroupLuoJiMap { get; private set; }

        static DataGroupPart_NormGroupCondition()
        {
            GroupLuoJiMap = new Dictionary<Int32, String>();
            GroupLuoJiMap.Add(1, "同时成立");
            GroupLuoJiMap.Add(2, "至少成立一个");
            GroupLuoJiMap.Add(3, "不同时成立");
            GroupLuoJiMap.Add(4, "只成立一个");
        }

        #region 构造方法
        public LotteryPlayType CurrentPlayType { get; private set; }
        public DataGroupPart_NormGroupCondition(LotteryPlayType playType)
		{
            this.InitializeComponent();
            this.CurrentPlayType = playType;
        }
		#endregion

        #region ICondition 成员

        private String _ConditionTitle;
        /// <summary>
        /// The edit and delete flags are stored only as button visibility; false collapses the
        /// button rather than hiding it.
        /// </summary>
        public bool CanConditionEdit
        {
            get { return EditButton.Visibility == Visibility.Visible; }
            set { EditButton.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool CanConditionDelete
        {
            get { return CloseButton.Visibility == Visibility.Visible; }
            set { CloseButton.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; ; }
        }

        public string ConditionTitle
        {
            get { return _ConditionTitle; }
            set {  _ConditionTitle = value ;}
        }

        public bool IsConditionEnabled
        {
            get
            {
                return true;
            }
            set
            {
               
            }
        }


        private int _groupLuoJi = 1;

        /// <summary>
        /// The setter looks the label up in GroupLuoJiMap, so any value outside 1 to 4 throws
        /// KeyNotFoundException before the label changes. This keeps Expression's four branches
        /// exhaustive.
        /// </summary>
        public int GroupLuoJi
        {
            get { return _groupLuoJi; }
            set { _groupLuoJi = value;
            Run_ConditionLuoJi.Text = GroupLuoJiMap[_groupLuoJi];
            }
        }


        /// <summary>
        /// Returns the title as set, which may be null.
        /// </summary>
        public override string ToString()
        {
            return ConditionTitle;
        }

        #endregion

        #region IConditionExpression 成员
        /// <summary>
        /// Each child must be a DataGroupPart_NormCondition or the cast in the loop throws. The
        /// first child whose Result is -1 or 0 ends the scan with an error that carries that
        /// child's title.
        /// </summary>
        public ConditionExpData Expression
        {
            get 
            {
                StringBuilder sb = new StringBuilder();
                foreach (DataGroupPart_NormCondition normPart in StackPanel_ConditionPanel.Children)
                {

                    ConditionExpData exp = normPart.Expression;
                    if (exp.Result == -1)
                    {
                        return new ConditionExpData(exp.Result, exp.Data, normPart.ConditionTitle + "：" + exp.Remarks);
                    }
                    else if (exp.Result == 0)
                    {
                        return new ConditionExpData(-1, exp.Data, normPart.ConditionTitle + "：不能为空！");
                    } 
                    // For children with data A and B the builder holds "A,B," at this point.
                    sb.Append(exp.Data.ToString()).Append(","); 
                }
                // Trims the trailing comma left by the loop. With no child conditions the builder
                // is empty, so an empty group returns an error result instead of an expression.
                if (sb.Length == 0)
                {
                    return new ConditionExpData(-1, sb.ToString(), ConditionTitle + "：不能为空！");
                }
                sb.Remove(sb.Length - 1, 1);
                StringBuilder sb1 = new StringBuilder();
                // With A and B, mode 1 gives 并(A,B), mode 2 gives 或(A,B), mode 3 gives 不(并(A,B)),
                // and mode 4 gives 等于(相加(A,B),1). Mode 4 therefore requires the child values to
                // sum to exactly 1.
                if (GroupLuoJi == 1)
                {
                    sb1.Append("并(");
                    sb1.Append(sb.ToString());
                    sb1.Append(")");
                }
                else if (GroupLuoJi == 2)
                {
                    sb1.Append("或(");
                    sb1.Append(sb.ToString());
                    sb1.Append(")");
                }
                else if (GroupLuoJi == 3)
                {
                    sb1.Append("不(并(");
                    sb1.Append(sb.ToString());
                    sb1.Append("))");
                }
                else if (GroupLuoJi == 4)
                {
                    sb1.Append("等于(相加(");
                    sb1.Append(sb.ToString());
                    sb1.Append("),1)");

                }
                // Success is result 1 with no remarks.
                return new ConditionExpData(1, sb1.ToString(), null);
            }
        }

        #endregion

        #region IXmlAble 成员

        /// <summary>
        /// ConditionTitle must be set first, since XAttribute rejects a null value. Children are
        /// written in panel order, which LoadXml reads back in the same order.
        /// </summary>
        public XElement ToXml()
        {
            XElement node = new XElement(NORMGROUPCONDITION,
                new XAttribute("ConditionTitle", ConditionTitle),
                new XAttribute("IsConditionEnabled", IsConditionEnabled.ToString()),
                new XAttribute("GroupLuoJi", GroupLuoJi));
            foreach (DataGroupPart_NormCondition normPart in StackPanel_ConditionPanel.Children)
            {
                node.Add(normPart.ToXml());
            }

            return node;
        }

        /// <summary>
        /// Missing attributes leave their current values unchanged. A GroupLuoJi attribute outside
        /// 1 to 4 throws through the property setter.
        /// </summary>
        public void LoadXml(XElement xml)
        {
            XAttribute attr = xml.Attribute("ConditionTitle");
            if (attr != null)
	        {
		        ConditionTitle = attr.Value;
	        }
            attr = xml.Attribute("IsConditionEnabled");
            if (attr != null)
	        {
		        IsConditionEnabled = Convert.ToBoolean(attr.Value);
	        } 
            attr = xml.Attribute("GroupLuoJi");
            if (attr != null)
	        {
		        GroupLuoJi = Convert.ToInt32(attr.Value);
	        } 
            // Clearing first makes a reload replace the existing children instead of adding to
            // them.
            StackPanel_ConditionPanel.Children.Clear();
            foreach (var item in xml.Elements())
            {
                // Every child element needs a Norm attribute; without one, .Value on the null
                // result throws.
                String normName = item.Attribute("Norm").Value;
                LotteryDataNorm norm = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetNorm(normName);
                if (norm == null)
                {
                    // A norm this client does not know is skipped; the other children still load.
                    continue;
                }
                DataGroupPart_NormCondition normPart = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
                normPart.LoadXml(item);
                // Switches the child into its in-group display mode, matching how children appear
                // when built here.
                normPart.UpdateUIState((int)NormUIState.NormGroup);
                StackPanel_ConditionPanel.Children.Add(normPart);
            }

        }

        #endregion

        #region 编辑
        public void Edit()
        {
            // The window receives this control and is modal, so the changes it makes are in place
            // once ShowDialog returns.
            NormGroupConditionEditWindow normGroupConditionEditWindow = new NormGroupConditionEditWindow(CurrentPlayType, this);
            normGroupConditionEditWindow.ShowDialog();
        }
        #endregion

        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            Edit();
        }

        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the click does nothing.
            if (OnAskDelete != null)
            {
                OnAskDelete(this, new EventArgs());
            }
        }


    }
}
