/*
 * Hosts the grouping (缩水) page: a play-type list, condition pages created on first use per
 * condition type and cached in _pages, and a result component that runs the grouping. Switching
 * play type saves the basic and extended pages' conditions under the old play type, releases and
 * drops every cached page, clears the 大底 data and rebuilds the current page. Starting a run saves
 * again, collects condition expressions from the shown page, combines them with 并, and runs them
 * either over everything or over the 大底 data. IPage calls are forwarded to each cached page that
 * implements IPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.common;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using taltanor.ViewModels;

namespace taltanor
{
    /// <summary>
    /// 缩水组号页：选择玩法与条件类型，在条件页设置条件，执行缩水并分页、复制、导出结果
    /// </summary>
    public partial class DataGroupPage : UserControl, IPage
    {
        /// <summary>
        /// 条件类型：基本条件、扩展条件、匹配条件、大底、大底条件
        /// </summary>
        public const string BASIC = "基本条件", EXTEND = "扩展条件", MATCH = "匹配条件", DADI = "大底", DADI_CONDITION = "大底条件";

        /// <summary>
        /// 已创建的条件页（按条件类型），切换玩法时重建
        /// </summary>
        private Dictionary<string, UIElement> _pages = new Dictionary<string, UIElement>();

        /// <summary>
        /// 当前显示的条件类型
        /// </summary>
        private string _currentType;

        /// <summary>
        /// 大底页交来的大底数据；不为空时缩水在其上进行
        /// </summary>
        private List<List<byte>> _basicData;

        /// <summary>
        /// This view model drives the page's visibility bindings. Its SwitchAction points at
        /// SwitchType, so its command changes the shown condition page.
        /// </summary>
        private DataGroupPageVModel _vModel;

        /// <summary>
        /// 当前缩水玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }

        public DataGroupPage()
        {
            InitializeComponent();
            // 结果区显示本页缩水算出的组号（GroupDataComponent.ShowGroupData 按 Public.sszh 判断）
            Public.sszh = true;
            _vModel = new DataGroupPageVModel();
            _vModel.SwitchAction = SwitchType;
            this.DataContext = _vModel;

            // Setting SelectedIndex to 0 raises SelectionChanged when the list has items, which
            // sets CurrentPlayType before any condition page exists. No page is shown yet because
            // _currentType is still null.
            ComboBox_PlayType.ItemsSource = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.PlayTypes;
            ComboBox_PlayType.SelectedIndex = 0;
        }

        #region 玩法与条件页

        private void ComboBox_PlayType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var playType = ComboBox_PlayType.SelectedItem as LotteryPlayType;
            if (playType == null)
                return;
            // Saving must come before CurrentPlayType changes, because SaveConfig files the
            // conditions under the current play type's name.
            SaveConfig();
            CurrentPlayType = playType;
            GroupDataComponent_Result.CurrentPlayType = playType;
            // 条件页按玩法建立，换玩法后全部重建
            foreach (var page in _pages.Values.OfType<IPage>())
            {
                page.Release();
            }
            _pages.Clear();
            // The 大底 data belongs to the old play type, so it is dropped along with the pages.
            SetBasicData(null);
            if (_currentType != null)
            {
                SwitchType(_currentType);
            }
        }

        /// <summary>
        /// 显示指定类型的条件页（由 DataGroupPageVModel.SwitchTypeCommand 调用）
        /// </summary>
        private void SwitchType(object type)
        {
            _currentType = type as string;
            TextBlock_ConditionType.Text = _currentType;
            // The cached page for this type is reused, so conditions entered earlier survive
            // switching between types until the play type changes.
            ContentControl_Condition.Content = GetPage(_currentType);
        }

        /// <summary>
        /// 取得条件页，没有时新建
        /// </summary>
        private UIElement GetPage(string type)
        {
            UIElement page;
            if (_pages.TryGetValue(type, out page))
                return page;
            // Any type other than the first four, including DADI_CONDITION, gets a
            // DadiTiaoJianView.
            switch (type)
            {
                case BASIC:
                    page = new DataGroup_BasicPage(CurrentPlayType, BuildModel("Norm_Condition"));
                    break;
                case EXTEND:
                    page = new DataGroup_ExtendPage(CurrentPlayType, true, EXTEND, true);
                    break;
                case MATCH:
                    page = new MatchConditionView(CurrentPlayType, BuildModel("Norm_PiCondition"));
                    break;
                case DADI:
                    // The 大底 page hands its data back through SetAction. The first argument is
                    // ignored, and an empty list clears the 大底 data.
                    page = new DaDIView(CurrentPlayType) { SetAction = (ismore, data) => SetBasicData(data) };
                    break;
                default:
                    page = new DadiTiaoJianView(CurrentPlayType);
                    break;
            }
            _pages.Add(type, page);
            // 基本条件与扩展条件页恢复本玩法上次保存的条件
            string config = page is DataGroup_BasicPage ? DataGroup_BasicPage.BASIC_GROUP : (page is DataGroup_ExtendPage ? DataGroup_ExtendPage.EXTEND_GROUP : null);
            // Saved conditions are read from the attribute named after the play type, on the node
            // named by the page's group constant. A missing value gives an empty string, and
            // nothing is restored.
            config = config == null ? "" : UserSettings.GetAttributeValue(CurrentPlayType.TypeName, "", config);
            if (config != "")
            {
                (page as IGroupPage).SetConfig(XElement.Parse(config));
            }
            return page;
        }

        /// <summary>
        /// 用户彩种设置：各条件页的条件按页（Basic_Group、Extend_Group）和玩法名保存
        /// </summary>
        private SettingManager UserSettings
        {
            get { return CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.UserLotterySettings; }
        }

        /// <summary>
        /// 保存基本条件与扩展条件页的条件（切换玩法、开始缩水与关闭时）
        /// </summary>
        private void SaveConfig()
        {
            // Each basic or extended page's condition XML is stored unformatted as one attribute,
            // named after the play type, on a node named by the XML root element's local name.
            foreach (var page in _pages.Values.Where(x => x is DataGroup_BasicPage || x is DataGroup_ExtendPage).Cast<IGroupPage>())
            {
                XElement config = page.GetConfig().Data as XElement;
                UserSettings.SetAttributeValue(CurrentPlayType.TypeName, config.ToString(SaveOptions.DisableFormatting), config.Name.LocalName);
            }
        }

        /// <summary>
        /// 匹配系列：匹配条件页与复式条件所用的指标
        /// </summary>
        public const string MATCH_GROUP = "匹配系列";

        /// <summary>
        /// 由玩法可用的指标生成条件页模板。基本条件页：每个指标一个条件，按指标系列分栏，另加玩法各位的出号条件（Type 2）
        /// 和复式条件（Type 3）；匹配条件页：位置恰为玩法各位的匹配系列指标
        /// </summary>
        private XElement BuildModel(string elementName)
        {
            var normManager = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager;
            var infos = CoreApp.Current.CurrentLotteryInfo.NumberInfos;
            // Norms whose check for this play type returns 0 (表达式错误) are left out.
            var norms = normManager.GetDataNormList().Where(x => normManager.CheckNormForPlayType(x, CurrentPlayType).Result != 0).ToList();
            // Match norms are the 匹配系列 ones whose expression mentions the name of every position
            // in the play type; they are kept apart from the other norms.
            var matchNorms = norms.Where(x => x.Group == MATCH_GROUP && CurrentPlayType.NumberIndexs.All(i => x.Expression.Contains(infos[i].Name))).ToList();
            norms = norms.Where(x => x.Group != MATCH_GROUP).ToList();
            var groups = norms.Select(x => x.Group).Distinct().ToList();
            XElement model = new XElement("Model");
            // IDs come from one counter, so they run 0, 1, 2 and so on across every element of the
            // model.
            int id = 0;
            if (elementName == "Norm_PiCondition")
            {
                foreach (var norm in matchNorms)
                {
                    // 名称在本页按种类从1编号，如 跨度匹配1
                    string kind = norm.Name.TrimEnd("0123456789".ToCharArray());
                    // Kind is the norm name without trailing digits, and the number counts the
                    // elements already added whose name starts with that kind. So 跨度匹配3 and 跨度匹配5
                    // become 跨度匹配1 and 跨度匹配2.
                    int no = model.Elements().Count(x => x.Attribute("Name").Value.StartsWith(kind)) + 1;
                    model.Add(new XElement(elementName, new XAttribute("Norm", norm.Name), new XAttribute("ID", (id++).ToString()),
                        new XAttribute("Name", kind + no), new XAttribute("Panel", "left1")));
                }
                return model;
            }
            foreach (var norm in norms)
            {
                // Panels follow the order in which groups first appear: the first group gets panel
                // 1, the second panel 2, and so on, capped at 15.
                int panel = Math.Min(groups.IndexOf(norm.Group) + 1, 15);
                model.Add(new XElement(elementName, new XAttribute("Norm", norm.Name), new XAttribute("ID", (id++).ToString()),
                    new XAttribute("Name", norm.Name), new XAttribute("Panel", panel.ToString())));
            }
            var positions = CurrentPlayType.NumberIndexs.Select(i => infos[i].Name).ToList();
            // One 出号 condition (Type 2) covers all play positions. Norm is the first position's
            // name, Position is built from every position name, and HitCount from 1 up to the
            // position count, for example 1 to 3 for three positions.
            model.Add(new XElement(elementName, new XAttribute("Norm", positions[0]), new XAttribute("ID", (id++).ToString()), new XAttribute("Name", "出号"),
                new XAttribute("Type", "2"), new XAttribute("Position", positions.ToSplitString(" ")),
                new XAttribute("HitCount", Enumerable.Range(1, positions.Count).ToSplitString(","))));
            // Composite match norms become Type 3 conditions in the panel after the last group,
            // again capped at 15.
            foreach (var norm in matchNorms.Where(x => x.Name.Contains("复式匹配")))
            {
                model.Add(new XElement(elementName, new XAttribute("Norm", norm.Name), new XAttribute("ID", (id++).ToString()),
                    new XAttribute("Name", norm.Name), new XAttribute("Type", "3"), new XAttribute("Panel", Math.Min(groups.Count + 1, 15).ToString())));
            }
            return model;
        }

        private void Button_Back_Click(object sender, RoutedEventArgs e)
        {
            _vModel.ContentIsVisibility = Visibility.Collapsed;
            _vModel.IsVisibility = Visibility.Visible;
        }

        #endregion

        #region 缩水

        /// <summary>
        /// 设置大底数据并显示在结果区
        /// </summary>
        private void SetBasicData(List<List<byte>> data)
        {
            // An empty list is treated the same as null, so no 大底 data is kept and the label and
            // clear button hide.
            _basicData = (data != null && data.Count != 0) ? data : null;
            TextBlock_BasicData.Text = _basicData == null ? "" : "大底：" + _basicData.Count + " 组";
            Button_ClearBasicData.Visibility = _basicData == null ? Visibility.Collapsed : Visibility.Visible;
            if (_basicData != null)
            {
                GroupDataComponent_Result.Settext(false, _basicData);
            }
        }

        private void Button_ClearBasicData_Click(object sender, RoutedEventArgs e)
        {
            SetBasicData(null);
        }

        /// <summary>
        /// 当前条件页的条件表达式（容错为 num 时允许 num 个条件不成立）
        /// </summary>
        private ObjectResult GetFunctionMetadata()
        {
            // The tolerance combo's selected index is the number of conditions allowed to fail.
            int num = ComboBox_RongCuo.SelectedIndex;
            object page = ContentControl_Condition.Content;
            if (page is IGroupPage)
                return (page as IGroupPage).GetFunctionMetadata(num, 0);
            if (page is DadiTiaoJianView)
                return (page as DadiTiaoJianView).GetFunctionMetadata(num, 0);
            // A page of any other kind yields Result 0, which is reported as no conditions set.
            return new ObjectResult(0);
        }

        private void Button_BeginGroup_Click(object sender, RoutedEventArgs e)
        {
            SaveConfig();
            ObjectResult metadata = GetFunctionMetadata();
            // Result -1 carries an error message in Remarks; 0 means no condition was set.
            if (metadata.Result == -1)
            {
                CSMessageBox.Show(metadata.Remarks);
                return;
            }
            if (metadata.Result == 0)
            {
                CSMessageBox.Show("请先设置缩水条件！");
                return;
            }
            List<string> expressions = metadata.Data as List<string>;
            // Several expressions are wrapped in one 并 call; for example, a and b give 并(a,b). A
            // single expression is used as is.
            string expression = expressions.Count == 1 ? expressions[0] : "并(" + expressions.ToSplitString(",") + ")";
            // When 大底 data is present, the run works on it through BeginGroup2; otherwise
            // BeginGroup is used.
            ObjectResult result = _basicData == null ? GroupDataComponent_Result.BeginGroup(expression)
                                                     : GroupDataComponent_Result.BeginGroup2(expression, _basicData);
            if (result.Result == -1)
            {
                CSMessageBox.Show(result.Remarks);
            }
        }

        private void GroupDataComponent_Result_BeginExecGroup(object sender, EventArgs e)
        {
            // The start button stays disabled until ExecGroupCompleted re-enables it.
            Button_BeginGroup.IsEnabled = false;
            TextBlock_ResultCount.Text = "正在缩水...";
        }

        private void GroupDataComponent_Result_ExecGroupCompleted(object sender, EventArgs e)
        {
            Button_BeginGroup.IsEnabled = true;
            var numbers = GroupDataComponent_Result.GroupNumbers;
            // A null result list is counted as 0 groups.
            TextBlock_ResultCount.Text = "共 " + (numbers == null ? 0 : numbers.Count) + " 组";
            // 组选玩法：直选结果转为组选（号码排序后去重）再计数
            if (CurrentPlayType.BeCombination)
                GroupDataComponent_Result.ZhiZhuanZuAsync(list => TextBlock_ResultCount.Text = "共 " + (list == null ? 0 : list.Count) + " 组");
        }

        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            GroupDataComponent_Result.CopyGroupData();
        }

        private void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            GroupDataComponent_Result.ExportGroupData();
        }

        /// <summary>
        /// 打开大底运算窗口，缩水结果作为A区大底
        /// </summary>
        private void Button_DaDiWindow_Click(object sender, RoutedEventArgs e)
        {
            // The window is owned by this page's window and receives the current results as its A
            // set.
            DaDiWindow win = new DaDiWindow(CurrentPlayType);
            win.Owner = Window.GetWindow(this);
            win.LoadData_A(GroupDataComponent_Result.GroupNumbers);
            win.Show();
        }

        #endregion

        #region 外部条件

        /// <summary>
        /// 接收计划或警报转来的条件，加到扩展条件页并显示该页
        /// </summary>
        public void AddCondition(IGroupCondition condition, bool isClear)
        {
            // GetPage creates the extended page if needed and restores its saved conditions before
            // the new condition is added.
            var page = GetPage(EXTEND) as IGroupPage;
            if (isClear)
            {
                page.ClearCondition();
            }
            page.AddCondition(condition);
            // Executing the view model command shows the extended page.
            _vModel.SwitchTypeCommand.Execute(EXTEND);
        }

        /// <summary>
        /// 清空扩展条件页的条件
        /// </summary>
        public void ClearCondition()
        {
            (GetPage(EXTEND) as IGroupPage).ClearCondition();
        }

        #endregion

        #region IPage

        public bool IsFrozen { get; set; }

        /// <summary>
        /// Conditions are saved before the child pages are released; the cache itself is kept.
        /// </summary>
        public void Release()
        {
            SaveConfig();
            foreach (var page in _pages.Values.OfType<IPage>())
            {
                page.Release();
            }
        }

        public void Reload()
        {
            foreach (var page in _pages.Values.OfType<IPage>())
            {
                page.Reload();
            }
        }

        /// <summary>
        /// Only cached pages that implement IPage receive the forwarded call, so pages never opened
        /// get nothing.
        /// </summary>
        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            foreach (var page in _pages.Values.OfType<IPage>())
            {
                page.NotifyChangedGlobalInfo(changeType, p);
            }
        }

        public void ApplyChangedGlobalInfo()
        {
            foreach (var page in _pages.Values.OfType<IPage>())
            {
                page.ApplyChangedGlobalInfo();
            }
        }

        #endregion
    }
}
