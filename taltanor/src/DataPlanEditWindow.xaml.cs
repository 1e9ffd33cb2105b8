/*
 * Runs a window for building custom data plans and editing saved ones. After the window loads, the
 * combo box is filled with plan builders. Each builder shows a 定码 (DM) and a 杀码 (SM) toggle and
 * one toggle button per key data position. The list box shows saved plans from the custom group.
 * Clicking a saved plan copies its type, DM/SM mode, remark and positions back into these
 * controls. Saving gathers the checked positions, asks for a name and calls NormManager. Both
 * saving and deleting reload the list, which clears the shared _curDataPlan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor
{
    public partial class DataPlanEditWindow : CSWindow
    {
        /// <summary>
        /// Set on the first Loaded event so that later Loaded events do not load the configuration
        /// again.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// The plan last picked in the list box, or null when none is picked. SaveAs uses it to
        /// prefill the name, Delete uses it as the target, and LoadCustomPlanList resets it.
        /// </summary>
        private IDataPlan _curDataPlan;

        public DataPlanEditWindow()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(DataPlanEditWindow_Loaded);
        }

        private void DataPlanEditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded)
                return;
            _isLoaded = true;

            // Queues LoadConfig on the dispatcher so that it runs after this Loaded handler
            // returns, not inside it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadConfig();
            }));
        }

        private void LoadConfig()
        {
            ComboBox_CustomPlanBuilderList.ItemsSource = CoreApp.Current.CurrentClient.NormManager.GetAllCustomPlanBuilders();
            // Index 0 is selected before the handler is attached, so SelectionChanged does not
            // fire for this first selection. LoadCustomPlanData is therefore called directly
            // below.
            if (ComboBox_CustomPlanBuilderList.HasItems)
            {
                ComboBox_CustomPlanBuilderList.SelectedIndex = 0;
            }
            ComboBox_CustomPlanBuilderList.SelectionChanged += new SelectionChangedEventHandler(ComboBox_CustomPlanBuilderList_SelectionChanged);


            LoadCustomPlanData();

            LoadCustomPlanList();
        }
        #region 数据加载与更新
        /// <summary>
        /// 玩法选项改变
        /// </summary>
        private void ComboBox_CustomPlanBuilderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadCustomPlanData();
        }
        /// <summary>
        /// 加载选择的玩法信息
        /// </summary>
        private void LoadCustomPlanData()
        {
            CustomPlanBuilder cpb = ComboBox_CustomPlanBuilderList.SelectedItem as CustomPlanBuilder;
            if (cpb == null)
                return;

            if (!string.IsNullOrWhiteSpace(cpb.DMRemarks))
            {
                ToggleButton_DM.Content = "定码：" + cpb.DMRemarks;
                ToggleButton_DM.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ToggleButton_DM.Content = "";
                ToggleButton_DM.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (!string.IsNullOrWhiteSpace(cpb.SMRemarks))
            {
                ToggleButton_SM.Content = "杀码：" + cpb.SMRemarks;
                ToggleButton_SM.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ToggleButton_SM.Content = "";
                ToggleButton_SM.Visibility = System.Windows.Visibility.Collapsed;
            }

            // When DM is visible it is checked. Otherwise SM is checked, whether or not SM is
            // visible. SaveAs reads only the DM toggle to choose the mode.
            if (ToggleButton_DM.Visibility == System.Windows.Visibility.Visible)
                ToggleButton_DM.IsChecked = true;
            else
                ToggleButton_SM.IsChecked = true;

            // The position buttons are rebuilt for each builder, and each one's content is its key
            // data string. UpdateCustomPlanData matches plans against that text, and SaveAs
            // collects it.
            WrapPanel_DataPosition.Children.Clear();
            foreach (string s in cpb.KeyDatas)
            {
                ToggleButton t = new ToggleButton() { Content = s };
                GlobalResourceService.SetStyleKey(t, "ToggleButton_Select");
                WrapPanel_DataPosition.Children.Add(t);
            }
        }
        /// <summary>
        /// 根据选择的计划信息更新界面上的数据
        /// </summary>
        private void UpdateCustomPlanData()
        {
            if (_curDataPlan == null)
                return;
            List<string> keyDatas = null; ;
            if (_curDataPlan is DSPlan)
            {
                // Setting SelectedItem raises SelectionChanged when the builder changes.
                // LoadCustomPlanData then rebuilds the position buttons and resets DM/SM before
                // the code below overrides those controls. If the builder is already selected, the
                // existing buttons are kept.
                ComboBox_CustomPlanBuilderList.SelectedItem = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetAllCustomPlanBuilders().FirstOrDefault(x => x.CustomPlanType == PlanType.DSPlan);
                keyDatas = (_curDataPlan as DSPlan).Norms.Select(x => x.Name).ToList();
            }
            else if (_curDataPlan is GSPlan)
            {
                ComboBox_CustomPlanBuilderList.SelectedItem = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetAllCustomPlanBuilders().FirstOrDefault(x => x.CustomPlanType == PlanType.GSPlan);
                keyDatas = (_curDataPlan as GSPlan).Norms.Select(x => x.Name).ToList();
            }
            else if (_curDataPlan is DWDSPlan)
            {
                ComboBox_CustomPlanBuilderList.SelectedItem = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetAllCustomPlanBuilders().FirstOrDefault(x => x.CustomPlanType == PlanType.DWDSPlan);
                keyDatas = (_curDataPlan as DWDSPlan).Norms.Select(x => x.Name).ToList();
            }
            else if (_curDataPlan is MCPlan)
            {
                var cpb = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetAllCustomPlanBuilders().FirstOrDefault(x => x.CustomPlanType == PlanType.MCPlan);
                ComboBox_CustomPlanBuilderList.SelectedItem = cpb;

                // Key numbers are zero-padded to the length of the builder's first key data
                // string, so they match the button texts. For example, with KeyDatas[0] = "05" the
                // format is "D2", and 7 becomes "07". This needs an MCPlan builder with at least
                // one key data.
                keyDatas = (_curDataPlan as MCPlan).KeyNumbers.Select(x => x.ToString("D" + cpb.KeyDatas[0].Length.ToString())).ToList();
            }
            else
            {
                // Plans of any other type leave the controls unchanged.
                return;
            }

            // Applied after the combo change so that the saved mode replaces the default set by
            // LoadCustomPlanData.
            if (_curDataPlan.DSType == DMSMType.DM)
                ToggleButton_DM.IsChecked = true;
            else
                ToggleButton_SM.IsChecked = true;

            TextBox_Remark.Text = _curDataPlan.Description == null ? "" : _curDataPlan.Description;


            //清除之前所有的标记
            foreach (ToggleButton t in WrapPanel_DataPosition.Children)
            {
                t.IsChecked = false;
            }

            // Each key checks the first button whose text equals it. Keys with no matching button
            // are ignored.
            foreach (string keyData in keyDatas)
            {
                foreach (ToggleButton t in WrapPanel_DataPosition.Children)
                {
                    if (t.Content.ToString() == keyData)
                    {
                        t.IsChecked = true;

                        break;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Runs on every mouse-up, so clicking the same plan again reloads it. If no item is
        /// selected, _curDataPlan becomes null and UpdateCustomPlanData does nothing.
        /// </summary>
        private void ListBox_NormList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _curDataPlan = ListBox_NormList.SelectedItem as IDataPlan;

            UpdateCustomPlanData();
        }
        #region 保存与删除
        /// <summary>
        /// 保存计划
        /// </summary>
        private bool SaveAs()
        {
            List<string> selectDatas = new List<string>();

            foreach (ToggleButton t in WrapPanel_DataPosition.Children)
            {
                if (t.IsChecked == true)
                {
                    selectDatas.Add(t.Content.ToString());
                }
            }
            // Fewer than two checked positions stops the save before any name is asked for.
            if (selectDatas.Count < 2)
            {
                CSMessageBox.Show("至少要选择两个数据位置。", "信息提示", null, CSMesType.提示);
                return false;
            }

            // Takes the plan type from the selected builder, so a builder must be selected at this
            // point.
            PlanType planType = (ComboBox_CustomPlanBuilderList.SelectedItem as CustomPlanBuilder).CustomPlanType;

            DMSMType dmType = (ToggleButton_DM.IsChecked == true) ? DMSMType.DM : DMSMType.SM;

            string remarks = TextBox_Remark.Text;

            // The prompt is prefilled with the current plan's name. An empty or whitespace answer
            // cancels the save.
            string planName = AskTextWindow.Show("输入计划名称", "", _curDataPlan == null ? "" : _curDataPlan.Name, null, this);
            if (string.IsNullOrWhiteSpace(planName))
            {
                return false;
            }
            // Looks up the name among all data plans. A match outside the custom group is refused.
            // A match inside it needs OK before it is saved again.
            var dataplan = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetDataPlanList().FirstOrDefault(x => x.Name == planName);
            if (dataplan != null)
            {
                if (dataplan.Group != "自定义计划系列")
                {
                    CSMessageBox.Show("此计划名称已被系统预置计划占用，请另外设置名称。", "信息提示", null, CSMesType.提示);
                    return false;
                }
                else if (CSMessageBox.Show(planName + "已存在，要更改此计划吗？", "信息提示", null, CSMesType.提问, CSMesButtons.OKCancel) != CSMesResult.OK)
                {
                    return false;
                }
            }

            // Returns a Result of 0 on success. Any other value leaves the window unchanged and
            // shows Remarks.
            ObjectResult ur = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.SaveCustomPlan(planName, planType, dmType, selectDatas, remarks);

            if (ur.Result != 0)
            {
                CSMessageBox.Show(ur.Remarks, "信息提示", null, CSMesType.提示);
                return false;
            }

            // Reloading also sets _curDataPlan to null, so after a save no plan is current until
            // one is clicked again.
            LoadCustomPlanList();

            CSMessageBox.Show("自定义计划保存成功。", "信息提示", null, CSMesType.信息);
            return true;
        }
        /// <summary>
        /// 删除计划
        /// </summary>
        private void Delete()
        {
            if (_curDataPlan == null)
            {
                CSMessageBox.Show("请选择要删除的计划。", "信息提示", null, CSMesType.询问);
                return;
            }

            // Passes the plan object last clicked in the list. A failure shows the returned
            // Remarks and leaves the list as it is.
            ObjectResult ur = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.DeleteCustomPlan(_curDataPlan);

            if (ur.Result != 0)
            {
                CSMessageBox.Show(ur.Remarks, "信息提示", null, CSMesType.提示);
                return;
            }

            LoadCustomPlanList();

            CSMessageBox.Show("自定义计划删除成功。", "信息提示", null, CSMesType.信息);
        }
        /// <summary>
        /// 另存为
        /// </summary>
        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            SaveAs();
        }
        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            Delete();
        }
        #endregion

        private void LoadCustomPlanList()
        {
            _curDataPlan = null;
            // Only plans whose Group equals the custom group literal are listed. This is the same
            // literal SaveAs checks against.
            ListBox_NormList.ItemsSource = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetDataPlanList().Where(x => x.Group == "自定义计划系列");
        }
    }
}
