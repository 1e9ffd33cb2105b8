/*
 * Builds and serializes the panel of group-number conditions for one play type. Conditions come
 * from clicks in the grouped norm tree, from split-button menu items built per number group, from
 * edit dialogs, from AddCondition and from XML in SetConfig. Removable conditions hook OnAskDelete
 * into one shared handler, and CheckConditionEmpty toggles the empty tip after changes. Optional
 * default number-range items from InitDMCondition are never removed, only reset, and SetConfig
 * loads saved values into them in place. GetConfig writes each child's XML in panel order, and
 * GetFunctionMetadata turns enabled conditions into expression strings. A norm-collection change
 * rebuilds the norm tree and drops norm conditions whose norm is no longer listed.
 */
using myDataTypeDefi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using taltanor.CP.core;
using taltanor.CP.app;
using taltanor.myThemes;
using myThemes.DataModel;


namespace taltanor.common
{
    /// <summary>
    /// 自定义组号条件设置
    /// </summary>
    public partial class DataGroup_ExtendPage : UserControl, IGroupPage
    {
        /// <summary>
        /// 定义扩展条件的元素名称
        /// </summary>
        public const string EXTEND_GROUP = "Extend_Group";

        /// <summary>
        /// 当前玩法类型
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }

        /// <summary>
        /// 指标列表集合
        /// </summary>
        private List<ListItemModel> _normList;

        /// <summary>
        /// 指标集合的视图集合，按组号，必须与<see cref="_normList"/>同步更新
        /// </summary>
        private Dictionary<string, ICollectionView> _groupNormView;

        /// <summary>
        /// 条件名称
        /// </summary>
        private string _conditionName;

        /// <summary>
        /// 是否添加单码条件
        /// </summary>
        private bool _addDMCondition;

        /// <summary>
        /// 范围条件列表
        /// </summary>
        private List<DataGroupPart_NumberRange> _numberRangeItems;

        public bool IsFrozen { get; set; }

        /// <summary>
        /// 是否Pro版本
        /// </summary>
        private bool _isPro = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="playType">玩法类型</param>
        public DataGroup_ExtendPage(LotteryPlayType playType,bool isPro=true, string conditionName = "扩展条件", bool addDMCondition = false)
        {
            // Must run first, because Init and every handler below use named elements from the
            // markup.
            this.InitializeComponent();
            // These fields and CurrentPlayType must be set before Init, which reads all of them to
            // decide which buttons and default items exist.
            _isPro = isPro;
            _conditionName = conditionName;
            _addDMCondition = addDMCondition;
            this.CurrentPlayType = playType;
            Init();
        }

        public void Reload()
        {
        }

        /// <summary>
        /// Handles clicks on the output split button's group menu items. The item's Tag holds the
        /// number-group key that InitOutputCondition stored.
        /// </summary>
        private void Button_AddOutputCondition_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, List<int>> groupInfo = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            SplitMenuItem menuItem = e.OriginalSource as SplitMenuItem;
            // The header of a split item with group sub-items has no Tag: its groups open from the arrow.
            if (menuItem == null || menuItem.Tag == null)
                return;
            string group = menuItem.Tag.ToString();

            // Keeps only the group's number indexes that belong to this play type. Their lowest
            // MinValue and highest MaxValue set the dialog's range. For example, a group {0,1,2}
            // with play indexes {1,2}, each valued 0..9, gives 0 and 9. Menu items exist only for
            // groups sharing an index with the play type, so the list is not empty.
            List<LotteryNumberInfo> infos = new List<LotteryNumberInfo>();
            foreach (int i in groupInfo[group])
            {
                if (this.CurrentPlayType.NumberIndexs.Contains(i))
                {
                    infos.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[i]);
                }
            }
            OutputSettingEditWindow dialog = new OutputSettingEditWindow(this.CurrentPlayType,
                infos.Min(x => x.MinValue), infos.Max(x => x.MaxValue), group);
            dialog.Owner = Window.GetWindow(this);
            dialog.Title = group + "出号设置";
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog() == true)
            {
                DataGroupPart_OutputCondition condition = dialog.Condition;
                // The group is stored on the condition so that its XML keeps it. SetConfig falls
                // back to the first group when NumberGroup is missing.
                condition.NumberGroup = group;
                condition.OnAskDelete += condition_OnAskDelete;
                // The new card is appended at the end, so scrolling to the right end brings it
                // into view.
                this.WrapPanel_Condition.Children.Add(condition);
                if (this.WrapPanel_Condition.Children.Count != 0)
                {
                    this.ScrollViewer_Condition.ScrollToRightEnd();
                }
                // Hides the empty tip now that the panel has at least one child.
                this.CheckConditionEmpty();
            }
        }

        /// <summary>
        /// Follows the same steps as the output handler but opens the 断组 dialog. Unlike that
        /// handler, it does not assign NumberGroup on the returned condition.
        /// </summary>
        private void Button_AddDuanZuCondition_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, List<int>> groupInfo = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            SplitMenuItem menuItem = e.OriginalSource as SplitMenuItem;
            // The header of a split item with group sub-items has no Tag: its groups open from the arrow.
            if (menuItem == null || menuItem.Tag == null)
                return;
            string group = menuItem.Tag.ToString();

            List<LotteryNumberInfo> infos = new List<LotteryNumberInfo>();
            foreach (int i in groupInfo[group])
            {
                if (this.CurrentPlayType.NumberIndexs.Contains(i))
                {
                    infos.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[i]);
                }
            }
            DuanZuSettingEditWindow dialog = new DuanZuSettingEditWindow(this.CurrentPlayType,
                infos.Min(x => x.MinValue), infos.Max(x => x.MaxValue), group);
            dialog.Owner = Window.GetWindow(this);
            dialog.Title = group + "断组设置";
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog() == true)
            {
                DataGroupPart_DuanZuCondition condition = dialog.Condition;
                condition.OnAskDelete += condition_OnAskDelete;
                this.WrapPanel_Condition.Children.Add(condition);
                if (this.WrapPanel_Condition.Children.Count != 0)
                {
                    this.ScrollViewer_Condition.ScrollToRightEnd();
                }
                this.CheckConditionEmpty();
            }
        }

        /// <summary>
        /// Opens the code-condition dialog with no existing condition and adds its result only when
        /// the dialog returns true.
        /// </summary>
        private void Button_AddCodeCondition_Click_1(object sender, RoutedEventArgs e)
        {
            var dialog = new ExtendConditionEditWindow(this.CurrentPlayType, null);
            dialog.Owner = Window.GetWindow(this);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (dialog.ShowDialog() == true)
            {
                DataGroupPart_ExtendCondition condition = dialog.Condition;
                // In the non-Pro mode the condition can still be added and deleted but not edited.
                if (!_isPro)
                    condition.CanConditionEdit = false;
                this.WrapPanel_Condition.Children.Add(condition);
                condition.OnAskDelete += condition_OnAskDelete;

                if (this.WrapPanel_Condition.Children.Count != 0)
                {
                    this.ScrollViewer_Condition.ScrollToRightEnd();
                }
                this.CheckConditionEmpty();
            }
        }


        /// <summary>
        /// Has two paths. A click on SplitButton_AddZXPaiChu builds a 直选排除 norm-group condition
        /// directly, with no dialog. Any other source opens the norm-group dialog.
        /// </summary>
        private void Button_AddNormGroup_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == this.SplitButton_AddZXPaiChu)
            {
                DataGroupPart_NormGroupCondition condition = new DataGroupPart_NormGroupCondition(this.CurrentPlayType);
                condition.ConditionTitle = "直选排除";
                condition.GroupLuoJi = 3;
                if (!_isPro)
                    condition.CanConditionEdit = false;

                // Lists one Norm_Condition per play-type number index, named by its NumberInfos
                // entry. For example, play indexes {0,2} produce two Norm_Condition elements
                // carrying the names of entries 0 and 2.
                XElement config = new XElement("NormGroupCondition");

                foreach (var i in this.CurrentPlayType.NumberIndexs)
                {
                    config.Add(
                       new XElement("Norm_Condition", new XAttribute("Norm", CoreApp.Current.CurrentLotteryInfo.NumberInfos[i].Name))
                       );
                }

                condition.LoadXml(config);

                this.WrapPanel_Condition.Children.Add(condition);
                condition.OnAskDelete += condition_OnAskDelete;

                if (this.WrapPanel_Condition.Children.Count != 0)
                {
                    this.ScrollViewer_Condition.ScrollToRightEnd();
                }
                this.CheckConditionEmpty();
                // Returns early so the dialog path below does not also run for the same click.
                return;
            }

            var dialog = new NormGroupConditionEditWindow(this.CurrentPlayType);
            dialog.Owner = Window.GetWindow(this);
            if (dialog.ShowDialog() == true)
            {
                DataGroupPart_NormGroupCondition condition = dialog.Condition;
                if (!_isPro)
                    condition.CanConditionEdit = false;
                this.WrapPanel_Condition.Children.Add(condition);
                condition.OnAskDelete += condition_OnAskDelete;

                if (this.WrapPanel_Condition.Children.Count != 0)
                {
                    this.ScrollViewer_Condition.ScrollToRightEnd();
                }
                this.CheckConditionEmpty();
            }
        }

        /// <summary>
        /// Adds a norm condition when a norm leaf in the tree is clicked. Group header items are
        /// not ListItemModel, so they fail the first cast and are ignored.
        /// </summary>
        private void NormListPresenter_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListItemModel selItem = NormListPresenter.SelectedItem as ListItemModel;
            if (selItem == null)
                return;
            LotteryDataNorm norm = selItem.Header as LotteryDataNorm;
            if (norm == null)
                return;

            DataGroupPart_NormCondition condition = new DataGroupPart_NormCondition(norm, ConditionPresentType.Auto);
            // The number-selection window opens only once the new condition has loaded into the
            // panel, through condition_Loaded.
            condition.Loaded += condition_Loaded;
            condition.OnAskDelete += this.condition_OnAskDelete;
            this.WrapPanel_Condition.Children.Add(condition);
            this.CheckConditionEmpty();
            if (this.WrapPanel_Condition.Children.Count != 0)
            {
                this.ScrollViewer_Condition.ScrollToRightEnd();
            }
        }

        /// <summary>
        /// Shared delete handler for every condition that subscribed OnAskDelete. The sender must
        /// be the condition element itself for Remove to find it.
        /// </summary>
        void condition_OnAskDelete(object sender, EventArgs e)
        {
            UIElement element = sender as UIElement;
            this.WrapPanel_Condition.Children.Remove(element);
            this.CheckConditionEmpty();
        }

        /// <summary>
        /// Unsubscribes before showing the window, so a later Loaded, for example after the panel
        /// is re-shown, does not reopen it.
        /// </summary>
        private void condition_Loaded(object sender, RoutedEventArgs e)
        {
            DataGroupPart_NormCondition condition = sender as DataGroupPart_NormCondition;
            if (condition != null)
            {
                condition.Loaded -= condition_Loaded;
                condition.ShowNumberSelectWindow();
            }
        }

        /// <summary>
        /// Asks for confirmation using _conditionName, then clears the user's conditions. Default
        /// range items are kept by ClearCondition.
        /// </summary>
        private void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (CSMessageBox.Show("确定要清空" + _conditionName + "吗？", "确认提示", Window.GetWindow(this), CSMesType.Question, CSMesButtons.YesNo) == CSMesResult.Yes)
            {
                ClearCondition();
                this.CheckConditionEmpty();
            }
        }

        /// <summary>
        /// Sets up the panel for the play type and edition. The default range items are added
        /// before anything else, so they sit at the front of the panel.
        /// </summary>
        private void Init()
        {
            if (!_isPro)
            {
                this.SplitButton_AddNormGroup.Visibility = Visibility.Collapsed;
                this.SplitButton_AddDuanZuCondition.Visibility = Visibility.Collapsed;
                this.Button_AddCodeCondition.Visibility = Visibility.Collapsed;
                this.Button_Clear.Visibility = Visibility.Collapsed;
            }

            // A play type with a single number index gets no norm-group menu items and no output
            // or 断组 buttons. The menus below are still filled, but their buttons stay collapsed.
            if (this.CurrentPlayType != null && this.CurrentPlayType.NumberIndexs.Count == 1)
            {
                this.SplitButton_AddNormGroup.Items.Clear();
                this.SplitButton_AddOutputCondition.Visibility = Visibility.Collapsed;
                this.SplitButton_AddDuanZuCondition.Visibility = Visibility.Collapsed;
            }
            this.TextBlock_ClearTitle.Text = "清空" + _conditionName;
            if (_addDMCondition)
            {
                InitDMCondition();
            }

            // The norm list must exist before SetConfig runs, because SetConfig resolves
            // Norm_Condition elements against _normList.
            UpdateShowNormList();
            InitOutputCondition();
            InitDuanZuCondition();
        }

        /// <summary>
        /// Adds the default 胆码/拖胆/杀码 range items for each number group that shares an index with
        /// the play type.
        /// </summary>
        private void InitDMCondition()
        {
            int size = this.CurrentPlayType.NumberIndexs.Count;
            // Skips everything when the play type covers as many numbers as the whole value span.
            // For example, values 0..9 give a span of 10, so a play type with 10 indexes returns
            // here and _numberRangeItems stays null.
            if (CoreApp.Current.CurrentLotteryInfo.NumberInfos.Max(x => x.MaxValue) - CoreApp.Current.CurrentLotteryInfo.NumberInfos.Min(x => x.MinValue) + 1 == size)
                return;
            _numberRangeItems = new List<DataGroupPart_NumberRange>();
            foreach (KeyValuePair<string, List<int>> item in CoreApp.Current.CurrentLotteryInfo.NumberGroups)
            {
                bool found = false;
                foreach (int i in item.Value)
                {
                    if (this.CurrentPlayType.NumberIndexs.Contains(i))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    string group = item.Key;
                    // Groups with more than one index get DanMa and TuoDan items plus ShaMa, while
                    // single-index groups get only ShaMa.
                    if (item.Value.Count > 1)
                    {
                        DataGroupPart_NumberRange condition_1 = new DataGroupPart_NumberRange(this.CurrentPlayType, group, RangeType.DanMa, ConditionPresentType.Chart);
                        _numberRangeItems.Add(condition_1);
                        // These items do not subscribe OnAskDelete, so they cannot remove
                        // themselves, and ResetConditionPanel keeps them.
                        this.WrapPanel_Condition.Children.Add(condition_1);

                        DataGroupPart_NumberRange condition_2 = new DataGroupPart_NumberRange(this.CurrentPlayType, group, RangeType.TuoDan, ConditionPresentType.Chart);
                        _numberRangeItems.Add(condition_2);
                        this.WrapPanel_Condition.Children.Add(condition_2);
                    }
                    DataGroupPart_NumberRange condition_3 = new DataGroupPart_NumberRange(this.CurrentPlayType, group, RangeType.ShaMa, ConditionPresentType.Chart);
                    _numberRangeItems.Add(condition_3);
                    this.WrapPanel_Condition.Children.Add(condition_3);
                }
            }
        }

        /// <summary>
        /// Fills the output split button with one menu item per group that has more than one index
        /// and shares an index with the play type.
        /// </summary>
        private void InitOutputCondition()
        {
            foreach (var item in CoreApp.Current.CurrentLotteryInfo.NumberGroups)
            {
                if (item.Value.Count > 1)
                {
                    bool found = false;
                    foreach (int i in item.Value)
                    {
                        if (this.CurrentPlayType.NumberIndexs.Contains(i))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        string group = item.Key;
                        // A blank group key gets no menu item. The key goes onto the split
                        // button's own Tag instead.
                        if (string.IsNullOrWhiteSpace(group))
                        {
                            this.SplitButton_AddOutputCondition.Tag = group;
                        }
                        else
                        {
                            SplitMenuItem menuItem = new SplitMenuItem()
                            {
                                Header = group + "出号设置",
                                Tag = group
                            };
                            this.SplitButton_AddOutputCondition.Items.Add(menuItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the 断组 split button using the same rules as InitOutputCondition.
        /// </summary>
        private void InitDuanZuCondition()
        {
            foreach (var item in CoreApp.Current.CurrentLotteryInfo.NumberGroups)
            {
                if (item.Value.Count > 1)
                {
                    bool found = false;
                    foreach (int i in item.Value)
                    {
                        if (this.CurrentPlayType.NumberIndexs.Contains(i))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        string group = item.Key;
                        if (string.IsNullOrWhiteSpace(group))
                        {
                            this.SplitButton_AddDuanZuCondition.Tag = group;
                        }
                        else
                        {
                            SplitMenuItem menuItem = new SplitMenuItem()
                            {
                                Header = group + "断组设置",
                                Tag = group
                            };
                            this.SplitButton_AddDuanZuCondition.Items.Add(menuItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The list must be rebuilt first, because RemoveInvalidNormCondition checks panel
        /// conditions against the new _normList.
        /// </summary>
        private void OnNormManager_NormsCollectionChanged()
        {
            UpdateShowNormList();
            RemoveInvalidNormCondition();
        }

        /// <summary>
        /// Rebuilds the norm tree. It keeps only the norms for which CheckNormForPlayType returns
        /// Result 1, then groups them by LotteryDataNorm.Group into one tree item each.
        /// </summary>
        private void UpdateShowNormList()
        {
            List<LotteryDataNorm> list = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetDataNormList();

            _normList = new List<ListItemModel>(list.Count);
            foreach (LotteryDataNorm m in list)
            {
                //仅添加此玩法拥有的指标
                if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.CheckNormForPlayType(m, this.CurrentPlayType).Result == 1)
                {
                    _normList.Add(new ListItemModel
                    {
                        Icon = "/taltanor;Component/Images/Norm.png",
                        IconVisibility = Visibility.Visible,
                        Header = m,
                        Discription = (string.IsNullOrWhiteSpace(m.Tip) ? "" : m.Tip + "\n") + "点击此指标将添加到右边的组号条件面板中。",
                        CanExecuteCommand = false
                    });
                }
            }

            // _normList and _groupNormView are replaced together on every call, which keeps them
            // in sync as the field comment requires.
            _groupNormView = new Dictionary<string, ICollectionView>();

            // Clears the old tree items so repeated calls do not stack duplicate groups.
            NormListPresenter.Items.Clear();
            // GroupBy yields each distinct Group key once, in order of first appearance, so the
            // Add on the dictionary below meets no repeated key.
            foreach (var groupList in _normList.GroupBy(x => (x.Header as LotteryDataNorm).Group))
            {
                CSTreeViewItem group = new CSTreeViewItem() { Header = groupList.Key };
                // Each group's items are copied into a new list, and its default collection view
                // becomes the tree item's source.
                _groupNormView.Add(groupList.Key, CollectionViewSource.GetDefaultView(groupList.ToList()));
                // The container style and item template are bound by resource key, so tree items
                // follow the globally loaded theme resources.
                GlobalResourceService.BindGlobalResource(group, ItemsControl.ItemContainerStyleProperty, "ClickCSTreeViewItem");
                GlobalResourceService.BindGlobalResource(group, ItemsControl.ItemTemplateProperty, "AddedListBoxItemTemplate");
                group.ItemsSource = _groupNormView[groupList.Key];
                NormListPresenter.Items.Add(group);
            }
        }

        /// <summary>
        /// 移除已经不支持的条件
        /// </summary>
        private void RemoveInvalidNormCondition()
        {
            // Removals are collected first, because changing Children while enumerating it throws
            // InvalidOperationException.
            List<UIElement> temp = new List<UIElement>();
            foreach (var item in this.WrapPanel_Condition.Children)
            {
                // Only norm conditions are checked. One is dropped when no list item's Header
                // matches its Norm.
                if (item is DataGroupPart_NormCondition && _normList.FirstOrDefault(x => x.Header == (item as DataGroupPart_NormCondition).Norm) == null)
                {
                    temp.Add(item as UIElement);
                }
            }

            foreach (var item in temp)
            {
                this.WrapPanel_Condition.Children.Remove(item);
            }

            CheckConditionEmpty();
        }

        /// <summary>
        /// 检查是否已经没有条件了
        /// </summary>
        private void CheckConditionEmpty()
        {

            // When the panel is empty, Border_Condition and EmptyTip are both shown. Otherwise
            // both are collapsed.
            if (this.WrapPanel_Condition.Children.Count == 0)
            {
                this.Border_Condition.Visibility = Visibility.Visible;
                this.EmptyTip.Visibility = Visibility.Visible;
            }
            else
            {
                this.Border_Condition.Visibility = Visibility.Collapsed;
                this.EmptyTip.Visibility = Visibility.Collapsed;
            }
        }

        //不移除默认添加的条件
        private void ResetConditionPanel()
        {
            // Removes every child that is not a DataGroupPart_NumberRange. Range items stay but
            // are re-enabled and their Value is emptied.
            List<UIElement> temp = new List<UIElement>();
            foreach (var item in this.WrapPanel_Condition.Children)
            {
                var condition = item as DataGroupPart_NumberRange;
                if (condition == null)
                    temp.Add(item as UIElement);
                else
                {
                    condition.IsConditionEnabled = true;
                    condition.Value = "";
                }
            }

            // Removal happens after the enumeration above, for the same reason as in
            // RemoveInvalidNormCondition.
            foreach (var item in temp)
            {
                this.WrapPanel_Condition.Children.Remove(item);
            }
        }

        /// <summary>
        /// Returns the key of the first group whose number names include every name in norms, or
        /// null if no group qualifies. With only one group, its key is returned without checking.
        /// An empty norms list matches the first group, because found stays true.
        /// </summary>
        private string GetGroupName(List<string> norms)
        {
            if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
            {
                return CoreApp.Current.CurrentLotteryInfo.NumberGroups.Keys.First();
            }
            foreach (var item in CoreApp.Current.CurrentLotteryInfo.NumberGroups)
            {
                List<string> temp = new List<string>(item.Value.Count);
                foreach (int i in item.Value)
                {
                    temp.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[i].Name);
                }
                bool found = true;
                foreach (var item2 in norms)
                {
                    if (!temp.Contains(item2))
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                    return item.Key;
            }
            return null;
        }


        #region IGroupPage

        /// <summary>
        /// Writes each child's ToXml under an Extend_Group element, in panel order, so SetConfig
        /// restores the same order. Every child is expected to implement IGroupCondition. The
        /// Result is always 1.
        /// </summary>
        public ObjectResult GetConfig()
        {
            ObjectResult info = new ObjectResult(0);

            XElement config = new XElement(EXTEND_GROUP);

            foreach (var item in this.WrapPanel_Condition.Children)
            {
                XElement temp = (item as IGroupCondition).ToXml();
                config.Add(temp);
            }

            info.Result = 1;
            info.Data = config;

            return info;
        }

        /// <summary>
        /// Replaces the panel's conditions with those in config. Clearing first keeps the default
        /// range items, and the NumberRangeItem elements then load into them in place.
        /// </summary>
        public void SetConfig(XElement config)
        {
            ClearCondition();

            // A null config leaves the panel cleared, with only the reset range items.
            if (config == null)
                return;

            foreach (var xl in config.Elements())
            {
                // Only Norm_Condition carries a Norm attribute; for the other elements normName is
                // null. Element names not listed below are skipped.
                string normName = (string)xl.Attribute("Norm");
                if (xl.Name == "Norm_Condition")
                {
                    // Norm conditions are restored by name from _normList. A norm not available
                    // for this play type is skipped without notice.
                    var normListItem = _normList.FirstOrDefault(x => (x.Header as LotteryDataNorm).Name == normName);
                    if (normListItem != null)
                    {
                        DataGroupPart_NormCondition condition = new DataGroupPart_NormCondition(normListItem.Header as LotteryDataNorm, ConditionPresentType.Auto);
                        condition.LoadXml(xl);
                        condition.OnAskDelete += condition_OnAskDelete;
                        this.WrapPanel_Condition.Children.Add(condition);
                    }
                }
                else if (xl.Name == "NumberRangeItem")
                {
                    // Range values load into an existing default item only when Group and the
                    // RangeType enum name both match. With no default items, the element is
                    // ignored.
                    var range = _numberRangeItems == null ? null : _numberRangeItems.FirstOrDefault(
                  x => x.Group == xl.Attribute("Group").Value &&
                      x.RangeType.ToString() == xl.Attribute("RangeType").Value
                  );
                    if (range != null)
                    {
                        range.LoadXml(xl);
                    }
                }
                else if (xl.Name == "NormGroupCondition")
                {
                    DataGroupPart_NormGroupCondition condition = new DataGroupPart_NormGroupCondition(this.CurrentPlayType);
                    if (!_isPro)
                        condition.CanConditionEdit = false;
                    condition.LoadXml(xl);
                    condition.OnAskDelete += condition_OnAskDelete;
                    this.WrapPanel_Condition.Children.Add(condition);
                }
                else if (xl.Name == "OutputSetting")
                {
                    DataGroupPart_OutputCondition condition = new DataGroupPart_OutputCondition(this.CurrentPlayType, "");
                    condition.LoadXml(xl);
                    // Saved output conditions without a group fall back to the first key in
                    // NumberGroups.
                    if (condition.NumberGroup == null)
                    {
                        condition.NumberGroup = CoreApp.Current.CurrentLotteryInfo.NumberGroups.Keys.First();
                    }
                    condition.OnAskDelete += condition_OnAskDelete;
                    this.WrapPanel_Condition.Children.Add(condition);
                }
                else if (xl.Name == "DuanZuSetting")
                {
                    DataGroupPart_DuanZuCondition condition = new DataGroupPart_DuanZuCondition(this.CurrentPlayType, "");
                    condition.LoadXml(xl);
                    // Applies the same first-group fallback for 断组 conditions.
                    if (condition.NumberGroup == null)
                    {
                        condition.NumberGroup = CoreApp.Current.CurrentLotteryInfo.NumberGroups.Keys.First();
                    }
                    condition.OnAskDelete += condition_OnAskDelete;
                    this.WrapPanel_Condition.Children.Add(condition);
                }
                else if (xl.Name == "Extend_Condition")
                {
                    DataGroupPart_ExtendCondition condition = new DataGroupPart_ExtendCondition(this.CurrentPlayType);
                    if (!_isPro)
                        condition.CanConditionEdit = false;
                    condition.LoadXml(xl);
                    condition.OnAskDelete += condition_OnAskDelete;
                    this.WrapPanel_Condition.Children.Add(condition);
                }
            }
            // Refreshed once after all elements are loaded rather than after each one.
            CheckConditionEmpty();
        }

        /// <summary>
        /// Collects the expressions of enabled conditions in panel order. A Result of -1 stops at
        /// once and reports the condition title with its remarks. A Result of 0 adds nothing. With
        /// no expressions, the Result stays 0 and Data is unset.
        /// </summary>
        public ObjectResult GetFunctionMetadata(int num, int num2)
        {
            ObjectResult tempResult = new ObjectResult(0);

            List<string> conditions = new List<string>(this.WrapPanel_Condition.Children.Count);

            // Every child is cast to IGroupCondition here, including the default range items.
            foreach (IGroupCondition i in this.WrapPanel_Condition.Children)
            {
                if (i.IsConditionEnabled)
                {
                    ConditionExpData info = i.Expression;
                    if (info.Result == -1)
                    {
                        tempResult.Result = -1;
                        tempResult.Remarks = i.ConditionTitle + "：" + info.Remarks;
                        return tempResult;
                    }
                    else if (info.Result != 0)
                    {
                        conditions.Add(info.Data.ToString());
                    }
                }
            }
            if (conditions.Count > 0)
            {
                // With num 0, the raw expression list is returned for number generation.
                if (num == 0)//用于生成组号
                {
                    tempResult.Result = 1;
                    tempResult.Data = conditions;
                }
                else
                {//用于统计算法
                    // Otherwise all expressions are wrapped into one string. For example, with
                    // three expressions X, num 1 and num2 0, the result is 范围(相加(X),2,3), where X
                    // is their ToSplitString(",") text. A single expression skips the 相加 wrapper.
                    StringBuilder sb = new StringBuilder();
                    sb.Append("范围(");
                    if (conditions.Count > 1)
                    {
                        sb.Append("相加(");
                    }
                    sb.Append(conditions.ToSplitString(","));
                    if (conditions.Count > 1)
                    {
                        sb.Append(")");
                    }
                    sb.Append(",");
                    sb.Append(conditions.Count - num);
                    sb.Append(",");
                    sb.Append(conditions.Count - num2);
                    sb.Append(")");
                    tempResult.Result = 1;
                    tempResult.Data = new List<string>() { sb.ToString() };
                }
            }

            return tempResult;
        }

        /// <summary>
        /// Lets outside code add a prepared condition. It is wired for deletion the same way as
        /// conditions added from the buttons.
        /// </summary>
        public void AddCondition(IGroupCondition condition)
        {
            this.WrapPanel_Condition.Children.Add(condition as UIElement);
            condition.OnAskDelete += this.condition_OnAskDelete;
            if (this.WrapPanel_Condition.Children.Count != 0)
            {
                this.ScrollViewer_Condition.ScrollToRightEnd();
            }
            this.CheckConditionEmpty();
        }

        /// <summary>
        /// Clears the user's conditions but keeps the reset default range items, then refreshes the
        /// empty tip.
        /// </summary>
        public void ClearCondition()
        {
            ResetConditionPanel();
            this.CheckConditionEmpty();
        }

        #endregion

        #region INormView ==================

        /// <summary>
        /// 当栏目改变时
        /// </summary>
        public void ApplyChangedGlobalInfo()
        {
        }

        public void Release() { }
        /// <summary>
        /// 全局参数改变
        /// </summary>
        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            // Only norm-collection changes are handled. Every other change type is ignored.
            if (changeType == GlobalInfoType.NormsCollectionChange)
            {
                OnNormManager_NormsCollectionChanged();
            }
        }

        #endregion
    }
}
