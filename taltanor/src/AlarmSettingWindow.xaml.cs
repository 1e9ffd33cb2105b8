/*
 * Provides a dialog where the user builds a list of alarm groups and saves it to a per-user XML
 * file. LoadCurAlarmNorms fills the right-hand list from that file, or builds a default set when
 * the file is missing or has no groups. LoadCodeList then builds a tree of every group the user
 * can pick. Clicking a leaf in the tree adds a copy of that group to the list, and each list entry
 * carries a command that removes it. OKButton_Click writes the list back to the file and raises
 * the client's alarm-setting-changed event.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using myThemes.DataModel;
using taltanor.CP.app;
using taltanor.myThemes;
using myDataTypeDefi;
using System.Windows.Data;
using taltanor.CP.core;

namespace taltanor
{
    /// <summary>
    ///异常警报设置窗口
    /// </summary>
    public partial class AlarmSettingWindow : CSWindow
    {
        #region DialogResult ShowAlarmSettingWindow()
        /// <summary>
        /// Holds the open instance so that only one settings window exists at a time; it is cleared
        /// again in the Closed handler.
        /// </summary>
        private static AlarmSettingWindow _curAlarmSettingWindow = null;
        /// <summary>
        /// Returns the ShowDialog result when it creates the window; if a window is already open it
        /// just activates that one and returns null.
        /// </summary>
        public static Nullable<Boolean> ShowAlarmSettingWindow()
        {
            if (_curAlarmSettingWindow == null)
            {
                _curAlarmSettingWindow = new AlarmSettingWindow();
                // Without this handler the static field would keep pointing at a closed window,
                // and every later call would go to the else branch and never show a dialog again.
                _curAlarmSettingWindow.Closed += new EventHandler(CurAlarmSettingWindow_Closed);

                return _curAlarmSettingWindow.ShowDialog();
            }
            else
            {
                _curAlarmSettingWindow.Activate();
            }
            return null;
        }

        private static void CurAlarmSettingWindow_Closed(object sender, EventArgs e)
        {
            _curAlarmSettingWindow = null;
        }
        #endregion

        #region private Members

        private Boolean _isLoaded = false;

        /// <summary>
        /// Built once per window by plain string concatenation, with no separator added between the
        /// user folder path, Public.cName and the file name.
        /// </summary>
        private String _settingConfigPath = CoreApp.CurApp.CurClient.UserLotteryFolderPath + Public.cName + "AlarmSetting.xml";
        private XElement _settingConfig = null;

        /// <summary>
        /// Backs ListBox_AlarmNorms; the Header of each ListItemModel is an AlarmNormGroup, and OK
        /// and the duplicate check both rely on that cast.
        /// </summary>
        private ObservableCollection<ListItemModel> _alarmNormModels = null;
        /// <summary>
        /// Maps each norm group key to the collection view shown under that group's tree folder.
        /// </summary>
        private Dictionary<String, ICollectionView> _groupNormView;
        #endregion

        /// <summary>
        /// These start at the opposite extremes so the first Math.Max/Math.Min in the constructor
        /// takes the first number's values; for example, ranges 0–9 and 1–11 give max 11 and min 0,
        /// a span of 12.
        /// </summary>
        private int _lotteryMaxValue = int.MinValue;
        private int _lotteryMinValue = int.MaxValue;

        #region constructor
        private AlarmSettingWindow()
            : base()
        {
            this.InitializeComponent();

            // Covers the widest value range over all number positions of the current lottery; the
            // play-type filter uses this span.
            foreach (LotteryNumberInfo info in CoreApp.Current.CurrentLotteryInfo.NumberInfos)
            {
                _lotteryMaxValue = Math.Max(_lotteryMaxValue, info.MaxValue);
                _lotteryMinValue = Math.Min(_lotteryMinValue, info.MinValue);

            }
            this.Loaded += new RoutedEventHandler(AlarmSettingWindow_Loaded);
        }
        #endregion

        #region 事件处理 AlarmSettingWindow_Loaded(object sender, RoutedEventArgs e)
        void AlarmSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for a window, so this guard keeps the lists from
            // being rebuilt and the data reloaded.
            if (_isLoaded)
            {
                return;
            }
            _isLoaded = true;
            //初始化数据
            //载入玩法数据
            _alarmNormModels = new ObservableCollection<ListItemModel>();
            ListBox_AlarmNorms.ItemsSource = _alarmNormModels;
            // Queued on the dispatcher so the window can finish loading and render before the
            // config file is read and the tree is built.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadConfig();

            }));
        }
        #endregion


        #region private void LoadConfig()
        private void LoadConfig()
        {
            // Must run after Loaded has created _alarmNormModels, because it clears and fills that
            // collection.
            LoadCurAlarmNorms();

            LoadCodeList();
        }
        #endregion

        #region private void LoadCodeList()
        private void LoadCodeList()
        {
            // The norms are grouped by their Group value, and each group becomes one folder node;
            // GroupBy keys are distinct, so the dictionary Add cannot collide.
            List<LotteryDataNorm> dataNorms = CoreApp.CurApp.CurClient.NormManager.GetDataNormList();

            _groupNormView = new Dictionary<string, ICollectionView>();
            ListBox_CodeList.Items.Clear();
            foreach (var g in dataNorms.GroupBy(x => x.Group))
            {

                //附加到布局树中
                CSTreeViewItem treeViewItem = new CSTreeViewItem() { Tag = "Folder", Header = g.Key };

                // Only the "基础系列" group gets extra entries: combined play-type groups and
                // number-group groups are added after its plain norms.
                if (g.Key != "基础系列")
                {
                    _groupNormView.Add(g.Key, CollectionViewSource.GetDefaultView(g.Select(x => new AlarmNormGroup(x))));
                }
                else//基础系列，还要添加组合玩法信息
                {
                    // Each single norm is wrapped in its own AlarmNormGroup so the tree offers the
                    // same item type as the combined entries.
                    List<AlarmNormGroup> filterGroup = new List<AlarmNormGroup>(g.Select(x => new AlarmNormGroup(x)));
                    List<String> curxuanNames = new List<string>();

                    //加入玩法
                    foreach (LotteryPlayType type in CoreApp.CurApp.CurClient.NormManager.PlayTypes)
                    {
                        // Skips play types whose name starts with "任选" or "直选", types with a
                        // single position, and types whose position count is at least the value
                        // span; with values 0–9, a 10-position type is skipped.
                        if (type.TypeName.StartsWith("任选") || type.TypeName.StartsWith("直选") || type.NumberIndexs.Count >= _lotteryMaxValue - _lotteryMinValue + 1 || type.NumberIndexs.Count == 1)
                        {
                            continue;
                        }

                        curxuanNames.Clear();
                        foreach (int index in type.NumberIndexs)
                        {
                            curxuanNames.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                        }
                        // The name is built from the play-type name by replacing "玩法" with "警报"
                        // and then both "常规" and "普通" with "综合".
                        AlarmNormGroup alarmNorm = new AlarmNormGroup() { GroupName = type.TypeName.Replace("玩法", "警报").Replace("常规", "综合").Replace("普通","综合") };
                        foreach (String numberName in curxuanNames)
                        {
                            // First throws InvalidOperationException if no data norm has the
                            // position's name, and that exception aborts building the whole tree.
                            LotteryDataNorm curXuanNorm = dataNorms.First(x => x.Name == numberName);
                            alarmNorm.Norms.Add(curXuanNorm);
                        }
                        filterGroup.Add(alarmNorm);
                    }

                    //加入组合
                    if (CoreApp.CurApp.CurrentLotteryInfo.NumberGroups.Count > 1)
                    {
                        // This runs only when the lottery defines more than one number group, and
                        // single-member groups are skipped; each remaining group is named key +
                        // "综合警报".
                        foreach (var kv in CoreApp.CurApp.CurrentLotteryInfo.NumberGroups)
                        {
                            if (kv.Value.Count == 1)
                            {
                                continue;
                            }

                            curxuanNames.Clear();
                            foreach (int index in kv.Value)
                            {
                                curxuanNames.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                            }

                            AlarmNormGroup alarmNorm = new AlarmNormGroup() { GroupName = kv.Key + "综合警报" };
                            foreach (String numberName in curxuanNames)
                            {
                                LotteryDataNorm curXuanNorm = dataNorms.First(x => x.Name == numberName);
                                alarmNorm.Norms.Add(curXuanNorm);
                            }
                            filterGroup.Add(alarmNorm);
                        }
                    }
                    _groupNormView.Add(g.Key, CollectionViewSource.GetDefaultView(filterGroup));
                }



                // A tree item with the "Folder" Tag is ignored by the click handler, while the
                // child items generated from the view have no Tag and carry an AlarmNormGroup as
                // Header.
                GlobalResourceService.BindGlobalResource(treeViewItem, CSTreeViewItem.ItemContainerStyleProperty, "ClickCSTreeViewItem");
                GlobalResourceService.BindGlobalResource(treeViewItem, CSTreeViewItem.ItemTemplateProperty, "CodeTemplate");
                treeViewItem.ItemsSource = _groupNormView[g.Key];
                ListBox_CodeList.Items.Add(treeViewItem);
            }

        }
        #endregion

        #region private ListItemModel AddAlarmNorm(AlarmNormGroup alarmNorm)
        /// <summary>
        /// Adds the group to the bound list and returns the wrapper so the caller can select it;
        /// the item's command is the delete handler, so its button removes this entry.
        /// </summary>
        private ListItemModel AddAlarmNorm(AlarmNormGroup alarmNorm)
        {
            var itemModel = new ListItemModel()
            {
                IconVisibility = Visibility.Visible,
                Icon = @"/taltanor;Component/Images/compute.png",
                Header = alarmNorm,
                Discription = alarmNorm.GroupName,
                CanExecuteCommand = true,
                Command = new ActionCommand(CSllDeleteCommand)
            };
            _alarmNormModels.Add(itemModel);
            return itemModel;
        }
        #endregion

        #region private void CSllDeleteCommand(object p)  移除该组合规则

        /// <summary>
        /// Receives the list item as the command parameter and ignores any other kind of argument.
        /// </summary>
        private void CSllDeleteCommand(object p)
        {
            ListItemModel item = p as ListItemModel;
            if (item == null)
            {
                return;
            }
            _alarmNormModels.Remove(item);
        }
        #endregion

        #region private void LoadCurAlarmNorms()
        private void LoadCurAlarmNorms()
        {
            // Always starts from an empty list, so a reload replaces the entries instead of
            // appending to them.
            _alarmNormModels.Clear();

            List<AlarmNormGroup> alarmNorms = new List<AlarmNormGroup>();

            var allNorms = CoreApp.Current.CurrentClient.NormManager.GetDataNormList();
            // The loaded root is kept in _settingConfig so OK can rewrite it in place; if no file
            // exists it stays null and OK creates a new "Config" root.
            if (File.Exists(_settingConfigPath))
            {
                _settingConfig = XElement.Load(_settingConfigPath);
            }
            
            // A missing file and a file with zero AlarmNormGroup elements both lead to the
            // defaults, so saving an empty list brings the defaults back the next time the window
            // opens.
            if (_settingConfig != null&&_settingConfig.Elements("AlarmNormGroup").Count()!=0)
            {
                foreach (XElement xConfig in _settingConfig.Elements("AlarmNormGroup"))
                {
                    var curAlarmNormGroup = new AlarmNormGroup();
                    // Groups whose LoadXml returns false are dropped without a message, so they
                    // disappear from the file at the next save.
                    if (curAlarmNormGroup.LoadXml(xConfig, allNorms))
                    {
                        alarmNorms.Add(curAlarmNormGroup);
                    }
                }
            }
            else//初始化默认警报组合
            {
                // Defaults are one alarm per number position, named after the position plus "警报",
                // followed by the same play-type and number-group combinations the tree offers.
                foreach (var item in CoreApp.Current.CurrentLotteryInfo.NumberInfos)
                {
                    AlarmNormGroup curAlarmNorm = new AlarmNormGroup();
                    String numberName = item.Name;
                    curAlarmNorm.GroupName = numberName + "警报";
                    // Throws if the norm list has no entry named after the position.
                    var curAlarmNormc = allNorms.First(x => x.Name == numberName);
                    curAlarmNorm.Norms.Add(curAlarmNormc);
                    curAlarmNorm.InitYilouAndSeries();
                    alarmNorms.Add(curAlarmNorm);
                }

                //加入玩法
                List<String> curxuanNames = new List<string>();
                foreach (LotteryPlayType type in CoreApp.CurApp.CurClient.NormManager.PlayTypes)
                {
                    if (type.TypeName.StartsWith("任选") || type.TypeName.StartsWith("直选") || type.NumberIndexs.Count >= _lotteryMaxValue - _lotteryMinValue + 1 || type.NumberIndexs.Count == 1)
                    {
                        continue;
                    }

                    curxuanNames.Clear();
                    foreach (int index in type.NumberIndexs)
                    {
                        curxuanNames.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                    }
                    AlarmNormGroup alarmNorm = new AlarmNormGroup() { GroupName = type.TypeName.Replace("玩法", "警报").Replace("常规", "综合").Replace("普通", "综合") };
                    foreach (String numberName in curxuanNames)
                    {
                        LotteryDataNorm curXuanNorm = allNorms.First(x => x.Name == numberName);
                        alarmNorm.Norms.Add(curXuanNorm);
                    }
                    // Unlike the tree entries, the default groups are initialised here because
                    // they go straight into the active list.
                    alarmNorm.InitYilouAndSeries();
                    alarmNorms.Add(alarmNorm);
                }

                //加入组合
                if (CoreApp.CurApp.CurrentLotteryInfo.NumberGroups.Count > 1)
                {
                    foreach (var kv in CoreApp.CurApp.CurrentLotteryInfo.NumberGroups)
                    {
                        if (kv.Value.Count == 1)
                        {
                            continue;
                        }

                        curxuanNames.Clear();
                        foreach (int index in kv.Value)
                        {
                            curxuanNames.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                        }

                        AlarmNormGroup alarmNorm = new AlarmNormGroup() { GroupName = kv.Key + "综合警报" };
                        foreach (String numberName in curxuanNames)
                        {
                            var curXuanNorm = allNorms.First(x => x.Name == numberName);
                            alarmNorm.Norms.Add(curXuanNorm);
                        }
                        alarmNorm.InitYilouAndSeries();
                        alarmNorms.Add(alarmNorm);
                    }
                }
            }
            //加入玩法监控
            foreach (AlarmNormGroup item in alarmNorms)
            {
                // Entries are added in order: loaded or default singles first, then play types,
                // then number groups.
                AddAlarmNorm(item);
            }
        }
        #endregion

        #region private void ListBox_CodeList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        private void ListBox_CodeList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UIElement originalSource = e.OriginalSource as UIElement;
            if (originalSource == null)
            {
                return;
            }

            // The click can land on any visual inside a tree item, so the handler walks up to the
            // nearest TreeViewItem.
            TreeViewItem treeViewItem = originalSource.FindFirstParentByType(typeof(TreeViewItem)) as TreeViewItem;

            if (treeViewItem != null)
            {
                // Folder nodes carry a Tag and are ignored, so only leaf entries are added.
                if (treeViewItem.Tag == null && treeViewItem.Header != null)
                {
                    AlarmNormGroup norm = treeViewItem.Header as AlarmNormGroup;
                    if (norm != null)
                    {
                        //计算是否已存在
                        ListItemModel model = _alarmNormModels.FirstOrDefault(x => (x.Header as AlarmNormGroup).GroupName == norm.GroupName);
                        // A group whose GroupName is already in the list is not added again; the
                        // existing entry is selected instead.
                        if (model == null)
                        {
                            // A clone is used so the list entry does not share state with the
                            // tree's entry, and clicking the same leaf after a delete creates a
                            // fresh copy.
                            AlarmNormGroup curNorm = norm.Clone() as AlarmNormGroup;
                            curNorm.InitYilouAndSeries();
                            model = this.AddAlarmNorm(curNorm);
                        }
                        // Selects either the new entry or the existing one and scrolls it into
                        // view.
                        ListBox_AlarmNorms.SelectedItem = model;
                        if (ListBox_AlarmNorms.SelectedItem != null)
                        {
                            ListBox_AlarmNorms.ScrollIntoView(ListBox_AlarmNorms.SelectedItem);
                        }
                    }
                }
            }
        }
        #endregion

        #region OKButton_Click
        //确定按钮事件
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // If the client's ServiceState is negative, nothing is saved and the window stays
            // open.
            if (CoreApp.Current.CurrentClient.ServiceState < 0)
            {
                return;
            }
            if (_settingConfig == null)
            {
                _settingConfig = new XElement("Config");
            }
            else
            {
                // RemoveNodes drops the old child groups but keeps the root element loaded from
                // the file.
                _settingConfig.RemoveNodes();
            }

            // Groups are written in list order, so the saved order matches what the user sees.
            foreach (AlarmNormGroup curNorm in _alarmNormModels.Select(x => x.Header as AlarmNormGroup))
            {
              
                _settingConfig.Add(curNorm.ToXml());
            }

            _settingConfig.Save(_settingConfigPath);

            CSMessageBox.Show("警报设置保存成功！", "信息提示");

            // Setting DialogResult closes the dialog, which runs the Closed handler before the
            // change event below is raised.
            this.DialogResult = true;

            // Listeners are notified only after the file has been saved.
            CoreApp.Current.CurrentClient.RaiseAlarmSettingChanged(new myDataTypeDefi.CSEventArgs());
        }
        #endregion

        #region private void CancelButton_Click(object sender, RoutedEventArgs e)
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without saving; the edits are lost because the next window reloads from the
            // file.
            this.DialogResult = false;
        }
        #endregion

        private void Button_Clear_Click_1(object sender, RoutedEventArgs e)
        {
            // Clears only the on-screen list; the file changes only when OK is pressed.
            _alarmNormModels.Clear();
        }
    }
}
