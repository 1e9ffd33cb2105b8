/*
 * Runs one plan's selected PlanParameter over the draw data through DataPlanExecutor and lists
 * each period's prediction, outcome, hit rate and streaks. Formulas and page choices persist in
 * UserLotterySettings under the DataPlanSubPage node. The formula XML is stored under the plan
 * name, the selected index under name + ".Current", the broadcast flag under name + ".QunFa", and
 * one DataCount shared by all plans. RefreshData reruns the plan, saves formulas, sets CurError
 * for the owner's alarm and publishes the newest prediction to Public.mygx. The send buttons raise
 * SendGroupExpression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.CP.app;

namespace taltanor
{
    /// <summary>
    /// 计划追号的单个计划页：用当前公式在开奖数据上运行计划，列出每期预测、中挂与连对连错
    /// </summary>
    public partial class DataPlanSubPage : UserControl
    {
        #region Const

        const string SETTING_NODE_NAME = "DataPlanSubPage";

        /// <summary>
        /// 计划没有公式时一次生成的公式个数
        /// </summary>
        const int NEW_PARAMETER_COUNT = 10;

        #endregion

        #region 字段与属性

        private IDataPlan _plan;
        /// <summary>
        /// Results of the last RefreshData, oldest first; the last entry is the newest prediction,
        /// used by the send buttons and GetFormatPlanData.
        /// </summary>
        private List<DMSMResult> _results = new List<DMSMResult>();
        /// <summary>
        /// True only while the constructor sets its initial values, so the selection handler
        /// neither saves the index nor reruns before everything is loaded.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// 发送计划条件到缩水组号，Param 为 object[]{IDataPlan, DMSMObject, bool 是否清空}
        /// </summary>
        public event EventHandler<CSEventArgs> SendGroupExpression;

        public IDataPlan Plan { get { return _plan; } }

        /// <summary>
        /// 当前公式的当前连错期数（按周期计）
        /// </summary>
        public int CurError { get; private set; }

        /// <summary>
        /// 本计划是否参与群发
        /// </summary>
        public bool AllowQunFa
        {
            get { return CheckBox_QunFa.IsChecked == true; }
        }

        #endregion

        public DataPlanSubPage(IDataPlan plan)
        {
            InitializeComponent();
            _plan = plan;

            _isLoading = true;
            LoadParameters(plan);
            ComboBox_Parameter.ItemsSource = plan.Parameters;
            // The saved index is capped at the last formula, e.g. a saved 12 with 10 formulas
            // selects index 9; LoadParameters has already made the list non-empty.
            ComboBox_Parameter.SelectedIndex = Math.Min(CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<int>(plan.Name + ".Current", 0, SETTING_NODE_NAME), plan.Parameters.Count - 1);
            // The key has no plan prefix, so one DataCount (default 100) is shared by every plan
            // page.
            NumberEditor_DataCount.Value = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<double>("DataCount", 100, SETTING_NODE_NAME);
            CheckBox_QunFa.IsChecked = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<bool>(plan.Name + ".QunFa", true, SETTING_NODE_NAME);
            _isLoading = false;

            // One explicit run after loading, because _isLoading suppressed the run on the
            // selection change above.
            RefreshData();
        }

        #region 计划运算（参数统计、群发设置窗口也调用）

        /// <summary>
        /// 在开奖数据上运行计划，见 DataPlanExecutor.ExecutePlan
        /// </summary>
        public static List<DMSMResult> ExecutePlan(IDataPlan plan, PlanParameter parameter, List<LotteryData> dataSource, int planDataCount, bool fixStartTerm, int dmsmCount, int planCycle)
        {
            return DataPlanExecutor.ExecutePlan(plan, parameter, dataSource, planDataCount, fixStartTerm, dmsmCount, planCycle);
        }

        /// <summary>
        /// 连对连错，见 DataPlanExecutor.GetContinuationProperties
        /// </summary>
        public static ObjectResult GetContinuationProperties(List<DMSMResult> results, int cycle)
        {
            return DataPlanExecutor.GetContinuationProperties(results, cycle);
        }

        /// <summary>
        /// 当前预测进行到周期中的第几期
        /// </summary>
        public static int GetLastSubClycleIndex(int startTerm)
        {
            return CoreApp.Current.CurrentClient.DataManager.GetLastSubClycleIndex(startTerm);
        }

        #endregion

        #region 公式

        /// <summary>
        /// 从用户设置读取计划的公式；没有时生成一批新公式
        /// </summary>
        private static void LoadParameters(IDataPlan plan)
        {
            // Formulas the plan object already holds are kept, so reopening a plan does not reread
            // them from settings.
            if (plan.Parameters.Count != 0)
            {
                return;
            }
            string xml = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<string>(plan.Name, null, SETTING_NODE_NAME);
            if (!string.IsNullOrWhiteSpace(xml))
            {
                // Each child element named PlanParameter.XML_NODE_NAME becomes one formula, in
                // stored order.
                foreach (XElement e in XElement.Parse(xml).Elements(PlanParameter.XML_NODE_NAME))
                {
                    PlanParameter p = new PlanParameter(plan.MaxDMSMCount);
                    p.LoadXml(e);
                    plan.Parameters.Add(p);
                }
            }
            // Missing or empty settings, or XML without formula elements, get a fresh batch of
            // NEW_PARAMETER_COUNT formulas.
            if (plan.Parameters.Count == 0)
            {
                AddNewParameters(plan, NEW_PARAMETER_COUNT);
            }
        }

        /// <summary>
        /// 生成新的随机公式，码数与周期取计划的默认值
        /// </summary>
        private static void AddNewParameters(IDataPlan plan, int count)
        {
            // Numbering continues from the current count: with 10 formulas, the new ones are 公式11
            // to 公式20.
            int number = plan.Parameters.Count;
            for (int i = 0; i < count; i++)
            {
                number++;
                // The default code count is clamped into MinDMSMCount..MaxDMSMCount: with min 3
                // and max 8, a default of 10 gives 8 and a default of 1 gives 3.
                PlanParameter p = new PlanParameter(plan.MaxDMSMCount)
                {
                    Name = "公式" + number,
                    DMSMCount = Math.Max(plan.MinDMSMCount, Math.Min(plan.DefaultDSCount, plan.MaxDMSMCount)),
                    PlanCycle = plan.DefaultCycle
                };
                p.ResetModulus();
                plan.Parameters.Add(p);
            }
            // The whole list is written back, not just the new formulas.
            SaveParameters(plan);
        }

        private static void SaveParameters(IDataPlan plan)
        {
            XElement xml = new XElement("Parameters", plan.Parameters.Select(x => x.ToXml()));
            // Stored unformatted under the plan name, the same key LoadParameters reads.
            CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue(plan.Name, xml.ToString(SaveOptions.DisableFormatting), SETTING_NODE_NAME);
        }

        #endregion

        #region 数据刷新

        /// <summary>
        /// 用当前公式重新运行计划并刷新列表、统计和计划号码窗口的数据
        /// </summary>
        public void RefreshData()
        {
            PlanParameter parameter = ComboBox_Parameter.SelectedItem as PlanParameter;
            List<LotteryData> dataSource = CoreApp.Current.CurrentClient.DataManager.DataSource;
            // With no selected formula or no draws, the list is cleared and the status reports no
            // data.
            if (parameter == null || dataSource == null || dataSource.Count == 0)
            {
                ListBox_Results.ItemsSource = null;
                TextBlock_State.Text = "没有开奖数据";
                return;
            }
            _plan.CurParameterCopy = parameter;
            // Reruns with fixStartTerm true and the page's period count; the formulas are saved
            // after every run.
            _results = ExecutePlan(_plan, parameter, dataSource, (int)NumberEditor_DataCount.Value, true, 0, 0);
            SaveParameters(_plan);

            // Going by the status labels: vs[0] is the longest hit streak, vs[1] the current hit
            // streak, vs[2] the longest miss streak and vs[3] the current miss streak, counted per
            // cycle.
            int[] vs = GetContinuationProperties(_results, parameter.PlanCycle).Data as int[];
            CurError = vs[3];
            DMSMResult next = _results[_results.Count - 1];
            // A Result above 0 counts as a hit, and -1 is left out of the total: 10 results with
            // one -1 and 6 hits give 6 / 9 = 66.67%.
            float correction = (float)_results.Count(x => x.Result > 0) / (float)_results.Count(x => x.Result != -1);
            TextBlock_State.Text = string.Format("正确率：{0:P2}    最大连对：{1}    当前连对：{2}    最大连错：{3}    当前连错：{4}    第{5}期/共{6}期",
                correction, vs[0], vs[1], vs[2], vs[3], GetLastSubClycleIndex(next.StartTerm), parameter.PlanCycle);

            // 最新的预测放在最上面
            ListBox_Results.ItemsSource = Enumerable.Reverse(_results).ToList();

            // The newest prediction also goes to the shared plan-number list.
            PublishPlanNumber(next.Data);
        }

        /// <summary>
        /// 把当前预测交给计划号码窗口（PlanNumber 按 Public.mygx 显示）
        /// </summary>
        private void PublishPlanNumber(DMSMObject dmsm)
        {
            string expression = _plan.GetGroupExpression(dmsm);
            // Among the play types whose check returns 1 for this expression, the one with the
            // fewest NumberIndexs is chosen; if none qualifies, nothing is published.
            LotteryPlayType playType = CoreApp.Current.CurrentClient.NormManager.PlayTypes
                .Where(x => CoreApp.Current.CurrentClient.NormManager.CheckExpForPlayType(expression, x).Result == 1)
                .OrderBy(x => x.NumberIndexs.Count).FirstOrDefault();
            if (playType == null)
            {
                return;
            }
            // Public.mygx holds one entry per plan name, created on the first publish and
            // overwritten afterwards.
            myGX gx = Public.mygx.FirstOrDefault(x => x.name == _plan.Name);
            if (gx == null)
            {
                gx = new myGX() { name = _plan.Name };
                Public.mygx.Add(gx);
            }
            gx.jh = expression;
            gx.ycz = dmsm.QunFaString;
            gx._currentPlayType = playType;
        }

        /// <summary>
        /// 群发用的计划文本：计划名（有群发名称时用群发名称）和每个设为群发的公式最近 dataCount 条预测；
        /// 没有设为群发的公式时用当前公式
        /// </summary>
        public string GetFormatPlanData(int dataCount)
        {
            if (_results.Count == 0)
            {
                return "";
            }
            // Each formula marked AutoExecute is run anew over the full data source with the
            // page's period count, whichever formula is selected.
            List<List<DMSMResult>> runs = _plan.Parameters.Where(x => x.AutoExecute)
                .Select(x => ExecutePlan(_plan, x, CoreApp.Current.CurrentClient.DataManager.DataSource, (int)NumberEditor_DataCount.Value, true, 0, 0)).ToList();
            if (runs.Count == 0)
            {
                runs.Add(_results);
            }
            PlanQunFaFormat format = CoreApp.Current.CurrentClient.PlanQunFaFormatManager;
            Dictionary<string, string> mapNames = format.GetPlanMapNames();
            StringBuilder text = new StringBuilder();
            text.Append(mapNames.ContainsKey(_plan.Name) ? mapNames[_plan.Name] : _plan.Name).Append("\r\n");
            foreach (List<DMSMResult> results in runs)
            {
                // Keeps only the newest dataCount entries: 50 results with dataCount 10 skip the
                // first 40, and a dataCount at or above the count keeps them all.
                foreach (DMSMResult item in results.Skip(Math.Max(0, results.Count - dataCount)))
                {
                    // 设置了去掉挂的记录时，已开的挂不发
                    if (format.RemoveError && item.Result == 0)
                    {
                        continue;
                    }
                    text.Append(item.GetPlanRegionString()).Append(" ")
                        .Append(item.GetQunFaForecastString()).Append(" ")
                        .Append(item.GetPlanEndString_S())
                        .Append(item.GetPlanResultString()).Append("\r\n");
                }
            }
            return text.ToString();
        }

        #endregion

        #region 事件响应

        private void ComboBox_Parameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PlanParameter parameter = ComboBox_Parameter.SelectedItem as PlanParameter;
            if (parameter == null)
            {
                return;
            }
            // The editors follow the selected formula even during loading; only saving and
            // rerunning wait.
            NumberEditor_DMSMCount.Value = parameter.DMSMCount;
            NumberEditor_PlanCycle.Value = parameter.PlanCycle;
            if (_isLoading)
            {
                return;
            }
            // The index is stored as text and read back as an int by the constructor.
            CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue(_plan.Name + ".Current", ComboBox_Parameter.SelectedIndex.ToString(), SETTING_NODE_NAME);
            RefreshData();
        }

        /// <summary>
        /// 码数、周期、期数改变后重新运行；码数限制在计划允许的范围内
        /// </summary>
        private void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            PlanParameter parameter = ComboBox_Parameter.SelectedItem as PlanParameter;
            if (parameter == null)
            {
                return;
            }
            // Typed values are clamped, e.g. with min 3 and max 8, a typed 12 becomes 8. A cycle
            // below 1 becomes 1, and the clamped values are written back to the editors.
            parameter.DMSMCount = Math.Max(_plan.MinDMSMCount, Math.Min(_plan.MaxDMSMCount, (int)NumberEditor_DMSMCount.Value));
            parameter.PlanCycle = Math.Max(1, (int)NumberEditor_PlanCycle.Value);
            NumberEditor_DMSMCount.Value = parameter.DMSMCount;
            NumberEditor_PlanCycle.Value = parameter.PlanCycle;
            // The period count is saved as the editor text under the shared DataCount key.
            CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("DataCount", NumberEditor_DataCount.Text, SETTING_NODE_NAME);
            RefreshData();
        }

        private void Button_NewParameters_Click(object sender, RoutedEventArgs e)
        {
            AddNewParameters(_plan, NEW_PARAMETER_COUNT);
            // Refresh re-reads plan.Parameters, so the added formulas appear in the list.
            ComboBox_Parameter.Items.Refresh();
        }

        private void CheckBox_QunFa_Click(object sender, RoutedEventArgs e)
        {
            // Saved as "True" or "False" and read back as a bool by the constructor.
            CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue(_plan.Name + ".QunFa", AllowQunFa.ToString(), SETTING_NODE_NAME);
        }

        /// <summary>
        /// 参数统计：把计划的所有公式跑一遍，选中的公式可发送/追加到缩水组号或删除
        /// </summary>
        private void Button_ParamView_Click(object sender, RoutedEventArgs e)
        {
            PlanParamViewWindow win = new PlanParamViewWindow(_plan, (int)NumberEditor_DataCount.Value);
            win.Owner = Window.GetWindow(this);
            win.OnSendGroupCondition += (s, ex) => SendGroup(ex.Param as List<DMSMObject>, true);
            win.OnAppendGroupCondition += (s, ex) => SendGroup(ex.Param as List<DMSMObject>, false);
            win.OnDeleteParameters += (s, ex) =>
            {
                foreach (PlanParameter p in (List<PlanParameter>)ex.Param)
                {
                    // Deleted formulas are removed from the plan's list and saved at once.
                    _plan.Parameters.Remove(p);
                }
                SaveParameters(_plan);
                ComboBox_Parameter.Items.Refresh();
                // If the selected formula was deleted, the first one is selected, and the
                // selection handler then saves the index and reruns.
                if (ComboBox_Parameter.SelectedItem == null)
                {
                    ComboBox_Parameter.SelectedIndex = 0;
                }
            };
            // 统计完成后，当前公式换成统计窗口选中的正确率最高的公式
            win.ComputeCompleted += (s, ex) =>
            {
                PlanStateInfo best = win.DataGrid_Main.SelectedItem as PlanStateInfo;
                if (best != null)
                {
                    // Selecting it runs ComboBox_Parameter_SelectionChanged, which saves the index
                    // and reruns.
                    ComboBox_Parameter.SelectedItem = best.Parameter;
                }
            };
            win.Show();
        }

        /// <summary>
        /// 群发设置：选择群发的公式（GetFormatPlanData 发这些公式的预测），设置随公式保存
        /// </summary>
        private void Button_PublishOpt_Click(object sender, RoutedEventArgs e)
        {
            PlanParamPublishOptWindow win = new PlanParamPublishOptWindow(_plan, (int)NumberEditor_DataCount.Value);
            win.Owner = Window.GetWindow(this);
            // Saved on close, so the broadcast choices made in the window persist with the
            // formulas.
            win.Closed += (s, ex) => SaveParameters(_plan);
            win.ShowDialog();
        }

        private void Button_SendGroup_Click(object sender, RoutedEventArgs e)
        {
            if (_results.Count != 0)
            {
                // Sends only the newest prediction and clears existing conditions first; Append
                // below adds it without clearing.
                SendGroup(new List<DMSMObject>() { _results[_results.Count - 1].Data }, true);
            }
        }

        private void Button_AppendGroup_Click(object sender, RoutedEventArgs e)
        {
            if (_results.Count != 0)
            {
                SendGroup(new List<DMSMObject>() { _results[_results.Count - 1].Data }, false);
            }
        }

        /// <summary>
        /// 每个预测作为一个条件送到缩水组号；发送时只在第一个条件前清空原有条件
        /// </summary>
        private void SendGroup(List<DMSMObject> dmsmList, bool isClear)
        {
            if (SendGroupExpression == null || dmsmList == null)
            {
                return;
            }
            for (int i = 0; i < dmsmList.Count; i++)
            {
                // Only the first condition carries isClear: three predictions sent with clearing
                // give true, false, false, and appending gives false for all three.
                SendGroupExpression(this, new CSEventArgs(new object[] { _plan, dmsmList[i], isClear && i == 0 }));
            }
        }

        #endregion
    }
}
