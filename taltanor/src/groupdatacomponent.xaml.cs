/*
 * Runs group-number filter expressions through a group data engine and shows the resulting number
 * combinations in a text box, 1000 per page. BeginGroup or BeginGroup2 builds variables from the
 * latest draw, compiles the expression and starts the engine with a fresh run flag. The engine's
 * completion callback reaches OnExecGroupCompleted only if that flag is still the current one.
 * OnExecGroupCompleted stores the list on the UI thread, resets the page count and redraws. The
 * static ParseGroupData and GetGroupData turn text into the byte-list form and back, using the
 * client's separators and the lottery's number layout. The two conversion methods rewrite the
 * stored list on a background worker, and copy and export serialize the whole list.
 */
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.DataEngine;
using taltanor.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using myDataTypeDefi;
using System.Windows.Controls;

using System.Windows.Media;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// GroupDataComponent.xaml 的交互逻辑
    /// </summary>
    public partial class GroupDataComponent : UserControl
    {
        /// <summary>
        /// Raised by both BeginGroup methods after the new run flag is installed and before the
        /// engine is called.
        /// </summary>
        public event EventHandler BeginExecGroup;

        /// <summary>
        /// Raised on the UI thread, after the new list has been stored, paged and shown.
        /// </summary>
        public event EventHandler ExecGroupCompleted;

        /// <summary>
        /// Each inner list is one combination, with one byte per position of the play type. The
        /// field is null until the first completion or conversion. OnExecGroupCompleted turns a
        /// null result into an empty list.
        /// </summary>
        private List<List<byte>> _groupNumbers = null;
        public List<List<byte>> GroupNumbers
        {
            get
            {
                return this._groupNumbers;
            }
        }

        private List<string> _groupNumbers2 = null;
        public List<string> GroupNumbers2
        {
            get
            {
                return this._groupNumbers2;
            }
        }

        /// <summary>
        /// Created on the first BeginGroup call through AppLinker, then reused for later runs.
        /// </summary>
        private GroupDataEngineBase _groupDataEngine = null;

        /// <summary>
        /// A plain GroupDataEngineBase created on the first BeginGroup2 call and reused after that.
        /// </summary>
        private GroupDataEngineBase _groupDataEngine2 = null;

        /// <summary>
        /// The flag of the latest run. Each start replaces it with a new object, and completion
        /// callbacks compare their own flag with this field by reference. That way a run that has
        /// been replaced cannot overwrite newer results.
        /// </summary>
        BasicDataObject<bool> _isRunning = new BasicDataObject<bool>();

        LotteryPlayType _currentPlayType = null;
        public LotteryPlayType CurrentPlayType
        {
            get
            {
                return this._currentPlayType;
            }
            set
            {
                this._currentPlayType = value;
                // Builds the label from the names of the positions the play covers, joined with
                // "-". For example, indexes 0,1,2 with names A,B,C give "A-B-C". The trailing "-"
                // is removed afterwards.
                StringBuilder sb = new StringBuilder();
                LotteryInfo currentLottery = LotteryApp.CurApp.CurrentLotteryInfo;
                foreach (int index in this._currentPlayType.NumberIndexs)
                {
                    sb.Append(currentLottery.NumberInfos[index].Name).Append("-");
                }
                sb.Remove(sb.Length - 1, 1);
                this.TextBlock_NumberNames.Text= sb.ToString();
            }
        }

        public Visibility NumberNamesVisibility
        {
            get { return this.TextBlock_NumberNames.Visibility; }
            set { this.TextBlock_NumberNames.Visibility = value; }
        }


        public GroupDataComponent()
        {
            this.InitializeComponent();

            // InitializeComponent must run first, because the CurrentPlayType setter writes into
            // TextBlock_NumberNames. Choosing the first play type here gives later formatting and
            // runs a non-null play type.
            this.CurrentPlayType = LotteryApp.CurApp.CurClient.NormManager.PlayTypes[0];
        }

        /// <summary>
        /// 将组号数据的字符串解析为内部集合
        /// </summary>
        public static List<List<byte>> ParseGroupData(string data, LotteryPlayType playType)
        {
            // The method returns null if any combination's count differs from playCount, or if any
            // step throws. Throwing cases include a non-numeric token, a value over 255, or a line
            // too short for Substring. Empty input gives an empty list, and so does a layout whose
            // NumberGroups count is neither 1 nor 2.
            try
            {
                
                List<List<byte>> groupNumbers = new List<List<byte>>();
                // Every parsed combination must hold exactly this many numbers. For example, a
                // three-position play rejects "12" and "1234".
                int playCount = playType.NumberIndexs.Count;
                int stringLength = LotteryApp.Current.CurrentLotteryInfo.NumberStringLen;
                //如果为无复合玩法
          
                if (LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
                {
               
                    // In this mode combinations are separated by spaces and each character is one
                    // number. For example, "123 456" with playCount 3 gives [1,2,3] and [4,5,6].
                    if (LotteryApp.CurApp.CurClient.ZHSplit == "" && stringLength == 1)
                    {
                     
                        string[] groupNumbersLines = data.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var line in groupNumbersLines)
                        {
                           
                            List<byte> groupNumber = new List<byte>(playCount);
                            foreach (var item in line)
                            {
                                groupNumber.Add(Convert.ToByte(item.ToString()));
                            }
                            if (groupNumber.Count != playCount)
                            {
                                return null;
                            }
                            groupNumbers.Add(groupNumber);
                        }
                    }
                    else if (LotteryApp.CurApp.CurClient.ZHSplit != "")
                    {
                        
                        // In this mode there is one combination per line, and numbers are split on
                        // ZHSplit or on any of space , - | + :. For example, "01,02,03" gives
                        // [1,2,3]. Number width is not checked here.
                        string[] groupNumbersLines = data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var line in groupNumbersLines)
                        {
                            List<byte> groupNumber = new List<byte>(playCount);
                            foreach (var item in line.Split(new[] { LotteryApp.CurApp.CurClient.ZHSplit, " ", ",", "-", "|", "+", ":" }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                groupNumber.Add(Convert.ToByte(item));
                            }
                            if (groupNumber.Count != playCount)
                            {
                                return null;
                            }
                            groupNumbers.Add(groupNumber);
                        }
                    }
                    else
                    {
                      
                        // With no separator and numbers wider than one character, each line is cut
                        // into fixed-width pieces. For example, width 2 turns "010203" into
                        // [1,2,3]. A line whose length is not a multiple of the width makes
                        // Substring throw, so the whole parse returns null.
                        string[] groupNumbersLines = data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var line in groupNumbersLines)
                        {
                          
                            List<byte> groupNumber = new List<byte>(playCount);
                            for (int index = 0; index < line.Length; index += stringLength)
                            {
                                groupNumber.Add(Convert.ToByte(line.Substring(index, stringLength)));
                            }
                            if (groupNumber.Count != playCount)
                            {
                                return null;
                            }
                            groupNumbers.Add(groupNumber);
                        }
                    }
                }
                //如果为有复合玩法
                else if (LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Count == 2)
                {
                   
                    // For the two-group layout with no separators and one-character numbers, the
                    // same space-separated scan as the single-group case is used.
                    if (LotteryApp.CurApp.CurClient.ZHSplit == ""
                        && LotteryApp.CurApp.CurClient.ZFHSplit == ""
                        && LotteryApp.CurApp.CurClient.FHSplit == ""
                        && stringLength == 1)
                    {
                      
                        string[] groupNumbersLines = data.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var line in groupNumbersLines)
                        {
                            List<byte> groupNumber = new List<byte>(playCount);
                            foreach (var item in line)
                            {
                                groupNumber.Add(Convert.ToByte(item.ToString()));
                            }
                            if (groupNumber.Count != playCount)
                            {
                                return null;
                            }
                            groupNumbers.Add(groupNumber);
                        }
                    }
                    else
                    {
                        string[] groupNumbersLines = data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var line in groupNumbersLines)
                        {
                           
                            List<byte> groupNumber = new List<byte>(playCount);
                            // All separators are removed by splitting and then concatenating, and
                            // the line is cut at the fixed width. For example, with width 2,
                            // "01,02+03" becomes "010203" and then [1,2,3]. Numbers must therefore
                            // be written at full, zero-padded width.
                            string lineTemp = string.Concat(line.Split(new[] {
                                LotteryApp.CurApp.CurClient.ZHSplit, LotteryApp.CurApp.CurClient.ZFHSplit, LotteryApp.CurApp.CurClient.FHSplit,
                                " ", ",", "-", "|", "+", ":" }, StringSplitOptions.None));
                            for (int index = 0; index < lineTemp.Length; index += stringLength)
                            {
                                groupNumber.Add(Convert.ToByte(lineTemp.Substring(index, stringLength)));
                            }
                            if (groupNumber.Count != playCount)
                            {
                                return null;
                            }
                            groupNumbers.Add(groupNumber);
                        }
                         
                    }
                }
                
                
                return groupNumbers;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Formats entries startIndex through endIndex-1; the end index is exclusive, and the
        /// caller keeps both indexes in range. The output uses the same layouts that ParseGroupData
        /// reads back for the same settings. A null or empty list gives an empty builder, and a
        /// NumberGroups count other than 1 or 2 also leaves it empty.
        /// </summary>
        public static StringBuilder GetGroupData(List<List<byte>> groupNumbers, int startIndex, int endIndex, LotteryPlayType playType)
        {
            StringBuilder groupTextResult = new StringBuilder();
            if (groupNumbers == null || groupNumbers.Count == 0)
            {
                return groupTextResult;
            }
            //如果为无复合玩法
            if (LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
            {
               
                // This is the compact form: each combination is written with ToSplitString and
                // followed by a space, matching the space-separated branch of ParseGroupData.
                if (LotteryApp.CurApp.CurClient.ZHSplit == "" && LotteryApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                {
                    
                    for (int index = startIndex; index < endIndex; index++)
                    {
                        groupTextResult.Append(groupNumbers[index].ToSplitString(LotteryApp.CurApp.CurClient.ZHSplit));
                        groupTextResult.Append(' ');
                    }
                }
                else
                {
                    
                    for (int index = startIndex; index < endIndex; index++)
                    {
                        // Otherwise each combination goes on its own line, formatted by
                        // ToSplitNumberString with the number width and ZHSplit.
                        groupTextResult.Append(groupNumbers[index].ToSplitNumberString(LotteryApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.ZHSplit));
                        groupTextResult.Append("\r\n");
                    }
                }
            }
            //如果为有复合玩法
            else if (LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Count == 2)
            {
                // Holds the position index lists of the two groups, in the dictionary's value
                // order. ls[0] is the first group and ls[1] the second.
                var ls = LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Values.ToList();
                // This branch covers a second group with at most one position.
                if (LotteryApp.Current.CurrentLotteryInfo.NumberGroups[LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Keys.ToList()[1]].Count <= 1)
                {
                    // When the play covers every position, list index equals position index, so
                    // itemData can be indexed by the group's position numbers. Example: width 2,
                    // ZHSplit ",", ZFHSplit "+", groups {0,1,2} and {3}, data [1,2,3,4] gives
                    // "01,02,03+04".
                    if (playType.NumberIndexs.Count == LotteryApp.Current.CurrentLotteryInfo.NumberInfos.Count)
                    {
                      
                        for (int index = startIndex; index < endIndex; index++)
                        {
                            var itemData = groupNumbers[index];
                            foreach (var item in ls[0]) 
                            {
                                groupTextResult.Append(itemData[item].ToString("D" + LotteryApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));
                                groupTextResult.Append(LotteryApp.CurApp.CurClient.ZHSplit);
                                
                            }
                            // Drops the separator added after the last first-group number. When
                            // ZHSplit is empty, nothing was added, so nothing is removed.
                            if (LotteryApp.CurApp.CurClient.ZHSplit != "")
                            {
                                groupTextResult.Remove(groupTextResult.Length - LotteryApp.CurApp.CurClient.ZHSplit.Length, LotteryApp.CurApp.CurClient.ZHSplit.Length);
                            }
                            groupTextResult.Append(LotteryApp.CurApp.CurClient.ZFHSplit);
                            groupTextResult.Append(itemData[ls[1][0]].ToString("D" + LotteryApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));
                            groupTextResult.Append("\r\n");
                        }
                    }
                    else if (LotteryApp.CurApp.CurClient.ZHSplit == "" && LotteryApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                    {
                     
                        // A play over only some positions is laid out as in the single-group case:
                        // space-separated when ZHSplit is empty and numbers are one character
                        // wide.
                        for (int index = startIndex; index < endIndex; index++)
                        {
                            groupTextResult.Append(groupNumbers[index].ToSplitString(LotteryApp.CurApp.CurClient.ZHSplit));
                            groupTextResult.Append(' ');
                        }
                    }
                    else{
                      
                        for (int index = startIndex; index < endIndex; index++)
                        {
                            groupTextResult.Append(groupNumbers[index].ToSplitNumberString(LotteryApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.ZHSplit));
                            groupTextResult.Append("\r\n");
                        }
                    }
                }
                else //1、不在1个组进行复合,两个组
                {
                    // Here the second group has several positions. A full play writes both groups,
                    // each joined by its own separator. Example: ZHSplit ",", ZFHSplit "+",
                    // FHSplit " ", groups {0,1,2} and {3,4}, data [1,2,3,4,5] gives "01,02,03+04
                    // 05".
                    if (playType.NumberIndexs.Count == LotteryApp.Current.CurrentLotteryInfo.NumberInfos.Count)
                    {
                        for (int index = startIndex; index < endIndex; index++)
                        {
                            var itemData = groupNumbers[index];
                            foreach (var item in ls[0])
                            {
                                groupTextResult.Append(itemData[item].ToString("D" + LotteryApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));
                                groupTextResult.Append(LotteryApp.CurApp.CurClient.ZHSplit);
                            }
                            if (LotteryApp.CurApp.CurClient.ZHSplit != "")
                            {
                                groupTextResult.Remove(groupTextResult.Length - LotteryApp.CurApp.CurClient.ZHSplit.Length, LotteryApp.CurApp.CurClient.ZHSplit.Length);
                            }
                            groupTextResult.Append(LotteryApp.CurApp.CurClient.ZFHSplit);
                            foreach (var item in ls[1])
                            {
                                groupTextResult.Append(itemData[item].ToString("D" + LotteryApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));
                                groupTextResult.Append(LotteryApp.CurApp.CurClient.FHSplit);
                            }
                            if (LotteryApp.CurApp.CurClient.FHSplit != "")
                            {
                                // Removes the trailing FHSplit, in the same way the first group's
                                // trailing ZHSplit was removed.
                                groupTextResult.Remove(groupTextResult.Length - LotteryApp.CurApp.CurClient.FHSplit.Length, LotteryApp.CurApp.CurClient.FHSplit.Length);
                            }
                            groupTextResult.Append("\r\n");
                        }
                    }
                    else if (playType.NumberIndexs.Contains(LotteryApp.Current.CurrentLotteryInfo.NumberGroups.Values.ToList()[1][0]))
                    {
                        // A partial play that includes the first position of the second group is
                        // joined with FHSplit instead of ZHSplit. The choice between compact and
                        // line layout otherwise follows the same rules.
                        if (LotteryApp.CurApp.CurClient.FHSplit == "" && LotteryApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                        {
                            
                            for (int index = startIndex; index < endIndex; index++)
                            {

                                groupTextResult.Append(groupNumbers[index].ToSplitString(LotteryApp.CurApp.CurClient.FHSplit));
                                groupTextResult.Append(' ');
                            }
                        }
                        else
                        {
                            
                            for (int index = startIndex; index < endIndex; index++)
                            {
                                groupTextResult.Append(groupNumbers[index].ToSplitNumberString(LotteryApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.FHSplit));
                                groupTextResult.Append("\r\n");
                            }
                        }
                    }
                    else if(LotteryApp.CurApp.CurClient.ZHSplit == "" && LotteryApp.Current.CurrentLotteryInfo.NumberStringLen==1)
                    {
                    
                        // Other partial plays use ZHSplit. They are written space-separated when
                        // ZHSplit is empty and numbers are one character wide.
                        for (int index = startIndex; index < endIndex; index++)
                        {
                            groupTextResult.Append(groupNumbers[index].ToSplitString(LotteryApp.CurApp.CurClient.ZHSplit));
                            groupTextResult.Append(' ');
                        }
                    }
                    else
                    {
                        for (int index = startIndex; index < endIndex; index++)
                        {
                            groupTextResult.Append(groupNumbers[index].ToSplitNumberString(LotteryApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.ZHSplit));
                            groupTextResult.Append("\r\n");
                        }
                    }
                }
            }
            return groupTextResult;
        }

        private void PageController_Result_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Redraws the text box for the newly selected page.
            this.ShowGroupData();
        }

        public void ShowResult(string str)
        {
            // Puts arbitrary text in the result box. The next ShowGroupData call replaces it.
            this.TextBox_GroupResult.Text = str;
        }

        /// <summary>
        /// Shows page CurrentPage of 1000 entries. For example, page 3 of a 2500-entry list gives
        /// startIndex 2000 and endIndex min(2500, 3000) = 2500. It reads _groupNumbers.Count, so
        /// the list must have been set first.
        /// </summary>
        private void ShowGroupData()
        {
            if (_groupNumbers.Count != 0)
            {
                this.TextBox_GroupResult.Foreground = Brushes.Black;
                // When Public.sszh is set, the formatted list is used and any cached text is
                // skipped.
                if (Public.sszh)
                {

                    int startIndex = (this.PageController_Result.CurrentPage - 1) * 1000;

                    int endIndex = this._groupNumbers.Count < startIndex + 1000 ? this._groupNumbers.Count : startIndex + 1000;


                    StringBuilder gd = GetGroupData(this.GroupNumbers, startIndex, endIndex, this.CurrentPlayType);
                    this.TextBox_GroupResult.Text = gd.ToString();
                    return;
                }

                if (Public.zt)
                {
                    // Looks for cached text recorded for a play type that compares equal with ==
                    // to the current one. When such text exists, it is shown instead of the
                    // formatted list.
                    List<myGX> yhzs = Public.mygx.Where(x => x._currentPlayType == _currentPlayType).ToList();
                    if (yhzs.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(yhzs[0].ycz))
                        {
                            // Split() with no arguments splits on whitespace and keeps empty
                            // tokens. Under 1000 tokens the text is shown as is. Otherwise the
                            // current page's 1000 tokens are rejoined with single spaces.
                            if (yhzs[0].ycz.Split().ToList().Count < 1000)
                            {
                                this.TextBox_GroupResult.Text = yhzs[0].ycz;
                            }
                            else
                            {
                                List<string> vs1 = yhzs[0].ycz.Split().ToList();

                                this.TextBox_GroupResult.Text = string.Join(" ", vs1.Skip((this.PageController_Result.CurrentPage - 1) * 1000).Take(1000).ToList());
                            }
                            return;
                        }



                    }
                }
                // Computed list, also used when no cached text was found.
                {
                    // This is the same paging as the sszh branch. It is reached when zt is off or
                    // no cached text matched.
                    int startIndex = (this.PageController_Result.CurrentPage - 1) * 1000;

                    int endIndex = this._groupNumbers.Count < startIndex + 1000 ? this._groupNumbers.Count : startIndex + 1000;


                    StringBuilder gd = GetGroupData(this.GroupNumbers, startIndex, endIndex, this.CurrentPlayType);
                    this.TextBox_GroupResult.Text = gd.ToString();
                    return;
                }
            }
            else
            {
                // An empty list shows the grey placeholder message.
                this.TextBox_GroupResult.Foreground = Brushes.Gray;
                this.TextBox_GroupResult.Text = "没有符合过滤条件的组号...";
            }
            // Reached for an empty list. If nothing was left in the box, the
            // placeholder message is shown.
            if (this.TextBox_GroupResult.Text.Length <= 0)
            {
                this.TextBox_GroupResult.Foreground = Brushes.Gray;
                this.TextBox_GroupResult.Text = "没有符合过滤条件的组号...";
            }
            
        }

        public ObjectResult BeginGroup(string groupExpression, SecondaryModel secondaryModel = null)
        {
            ObjectResult or;
            try
            {
                // Sets the previous run's flag to false before anything else, so that run's flag
                // no longer reads as running.
                this._isRunning.Data = false;
                // Serializes this method with BeginGroup2 and with the background conversions,
                // which lock the same object.
                lock (this)
                {
                    DataVariable[] basicNormVariables = LotteryApp.CurApp.CurClient.NormManager.NewBasicNormVariables();

                    //如果启用[一定位置遗漏玩法概率]，那么基准计算就要使用最近一期数据
                    LotteryData latestData = null;
                    if (LotteryApp.CurApp.CurClient.DataManager.DataSource != null && LotteryApp.CurApp.CurClient.DataManager.DataSource.Count != 0)
                    {
                        latestData = LotteryApp.CurApp.CurClient.DataManager.DataSource[LotteryApp.CurApp.CurClient.DataManager.DataSource.Count - 1];
                    }

                    for (int index = 0; index < basicNormVariables.Length; index++)
                    {
                        // Pairs each variable with the same index in the latest draw's Data, so
                        // both must be in the same order and Data must be at least as long. With
                        // no draws, PrevDataVector stays null.
                        basicNormVariables[index].Data = new DataVector() { Value = 0, PrevDataVector = latestData != null ? latestData.Data[index] : null };
                    }

                    // Failures while compiling the expression land in the catch below. There they
                    // become Result -1, with the exception message in Remarks.
                    NumberFunction numberFunction = NumberFunction.CreateFunction(groupExpression, basicNormVariables, LotteryApp.CurApp.CurClient.NormManager.GetAllNormMetaData(), null);

                    // A new flag object is created per run. The callback captures it and delivers
                    // results only while it is still the object in _isRunning. Starting another
                    // run through either BeginGroup method replaces the flag, so the older run's
                    // completion is ignored.
                    BasicDataObject<bool> runFlag = new BasicDataObject<bool>();
                    this._isRunning = runFlag;
                    _isRunning.Data = true;

                    if (BeginExecGroup != null)
                    {
                        BeginExecGroup(this, new EventArgs());
                    }

                    if (this._groupDataEngine == null)
                    {
                        this._groupDataEngine = AppLinker.Current.GetGroupDataEngine();
                    }

                    // The completion callback may run on another thread. OnExecGroupCompleted
                    // marshals the UI work itself.
                    this._groupDataEngine.ExecGroup(numberFunction, basicNormVariables, CurrentPlayType, runFlag, secondaryModel, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } }, null);

                    // Result 1 only means the run was handed to the engine, not that it has
                    // finished.
                    or = new ObjectResult(0, null, null, null) { Result = 1 };
                }
            }
            catch (Exception e)
            {
                or = new ObjectResult(0, null, null, null) { Result = -1, Remarks = e.Message };
            }
            return or;
        }

        public void Settext(bool ismore, List<List<byte>> basicData = null)
        {
            // Feeds a supplied list through the normal completion path. It clears the current
            // flag, shows the list (null is shown as empty) and raises ExecGroupCompleted.
            this.OnExecGroupCompleted(basicData, ismore, null);
            
        }

        /// <summary>
        /// Works like BeginGroup but uses its own GroupDataEngineBase, passes no secondary model
        /// and can start from a supplied basicData set. It shares _isRunning with BeginGroup, so
        /// each method supersedes the other's pending result.
        /// </summary>
        public ObjectResult BeginGroup2(string groupExpression, List<List<byte>> basicData = null)
        {
            ObjectResult or;
            try
            {
                this._isRunning.Data = false;
                lock (this)
                {
                    DataVariable[] basicNormVariables = LotteryApp.CurApp.CurClient.NormManager.NewBasicNormVariables();

                    //如果启用[一定位置遗漏玩法概率]，那么基准计算就要使用最近一期数据
                    LotteryData latestData = null;
                    if (LotteryApp.CurApp.CurClient.DataManager.DataSource != null && LotteryApp.CurApp.CurClient.DataManager.DataSource.Count != 0)
                    {
                        latestData = LotteryApp.CurApp.CurClient.DataManager.DataSource[LotteryApp.CurApp.CurClient.DataManager.DataSource.Count - 1];
                    }

                    for (int index = 0; index < basicNormVariables.Length; index++)
                    {
                        basicNormVariables[index].Data = new DataVector() { Value = 0, PrevDataVector = latestData != null ? latestData.Data[index] : null };
                    }

                    NumberFunction numberFunction = NumberFunction.CreateFunction(groupExpression, basicNormVariables, LotteryApp.CurApp.CurClient.NormManager.GetAllNormMetaData(), null);

                    BasicDataObject<bool> runFlag = new BasicDataObject<bool>();
                    this._isRunning = runFlag;
                    _isRunning.Data = true;

                    if (BeginExecGroup != null)
                    {
                        BeginExecGroup(this, new EventArgs());
                    }

                    if (this._groupDataEngine2 == null)
                    {
                        this._groupDataEngine2 = new GroupDataEngineBase();
                    }
                    // Without basicData, the engine call leaves out the final argument. With it,
                    // the set is passed as the last argument.
                    if (basicData == null)
                    {
                        this._groupDataEngine2.ExecGroup(numberFunction, basicNormVariables, CurrentPlayType, runFlag, null, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } });
                    }
                    else
                    {

                        this._groupDataEngine2.ExecGroup(numberFunction, basicNormVariables, CurrentPlayType, runFlag, null, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } }, basicData);
                    }


                    or = new ObjectResult(0, null, null, null) { Result = 1 };
                }
            }
            catch (Exception e)
            {
                or = new ObjectResult(0, null, null, null) { Result = -1, Remarks = e.Message };
            }
            return or;
        }


        /// <summary>
        /// 直选转组选
        /// </summary>
        /// <param name="action">返回结果：组号数据</param>
        public void ZhiZhuanZuAsync(Action<List<List<byte>>> action)
        {
            // With no list or an empty one, the callback is invoked at once on the calling thread
            // with that same list, and no worker starts.
            if (this.GroupNumbers == null || this.GroupNumbers.Count == 0)
            {
                action(this.GroupNumbers);
                return;
            }

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate(object s, DoWorkEventArgs ex)
            {
                lock (this)
                {
                    // Sorts each combination ascending and keeps only the first of each sorted
                    // form. For example, [3,1,2] and [2,1,3] both become [1,2,3]. Collection stops
                    // once 100000 distinct entries exist, and the rest of the list is dropped.
                    bool hasMore = false;
                    List<List<byte>> temp = new List<List<byte>>();
                    foreach (var listItem in this.GroupNumbers)
                    {
                        if (temp.Count >= 100000)
                        {
                            hasMore = true;
                            break;
                        }
                        List<byte> newItem = listItem.OrderBy(x => x).ToList();
                        if (!ContainGroupDatItem(temp, newItem))
                        {
                            temp.Add(newItem);
                        }
                    }
                    // The field is replaced on the worker thread while still under the lock.
                    // Paging, redraw and the callback are then queued to the UI thread.
                    this._groupNumbers = temp;

                    this.Dispatcher.BeginInvoke((Action)delegate
                    {
                        // This is ceiling division by the page size: 2500 entries give
                        // (2500+999)/1000 = 3 pages, and 0 entries give 0.
                        this.PageController_Result.PageCount = (this._groupNumbers.Count + 999) / 1000;
                        this.ShowGroupData();
                        if (action != null)
                        {
                            action(this._groupNumbers);
                        }
                    });
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// 组三转直选
        /// </summary>
        public void ZuZhuanZhiAsync(Action<List<List<byte>>> action)
        {
            if (this.GroupNumbers == null || this.GroupNumbers.Count == 0)
            {
                action(this.GroupNumbers);
                return;
            }

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate(object s, DoWorkEventArgs ex)
            {
                lock (this)
                {
                    bool hasMore = false;
                    // Expands each combination not already present into all its distinct
                    // orderings. For example, [1,1,2] gives [1,1,2], [1,2,1] and [2,1,1]. If
                    // adding one combination's orderings would reach 100000 entries, the loop
                    // stops before adding them, and everything after is dropped.
                    List<List<byte>> temp = new List<List<byte>>();
                    foreach (var listItem in this.GroupNumbers)
                    {
                        if (!ContainGroupDatItem(temp, listItem))
                        {
                            List<List<byte>> newList = new List<List<byte>>();
                            // The method permutes listItem in place but swaps every change back,
                            // so the stored combination is unchanged afterwards.
                            GetZhiXuanData(listItem, newList, 0, listItem.Count - 1);
                            if (temp.Count + newList.Count >= 100000)
                            {
                                hasMore = true;
                                break;
                            }
                            temp.AddRange(newList);
                        }
                    }
                    this._groupNumbers = temp;


                    this.Dispatcher.BeginInvoke((Action)delegate
                    {
                        this.PageController_Result.PageCount = (this._groupNumbers.Count + 999) / 1000;
                        this.ShowGroupData();
                        if (action != null)
                        {
                            action(this._groupNumbers);
                        }
                    });
                }
            };
            bw.RunWorkerAsync();

        }

        /// <summary>
        /// Generates permutations by swapping: each level moves every element from begin to end
        /// into position begin, recurses on the rest, then swaps back. At begin == end a copy of
        /// the whole list is added unless an equal one is already present. Three elements produce 6
        /// orderings, and for [1,1,2] only 3 are kept. An empty list (end -1) adds nothing.
        /// </summary>
        private void GetZhiXuanData(List<byte> lsArray, List<List<byte>> newList, int begin, int end)
        {
            if (begin == end)
            {
                List<byte> newItem = new List<byte>(lsArray.Count);
                for (int index = 0; index <= end; index++)
                {
                    newItem.Add(lsArray[index]);
                }
                if (!ContainGroupDatItem(newList, newItem))
                {
                    newList.Add(newItem);

                }
            }

            for (int i = begin; i <= end; i++)
            {
                Swap(lsArray, begin, i);
                GetZhiXuanData(lsArray, newList, begin + 1, end);
                Swap(lsArray, begin, i);
            }
        }

        private void Swap(List<byte> lsArray, int x, int y)
        {
            byte temp = lsArray[x];
            lsArray[x] = lsArray[y];
            lsArray[y] = temp;
        }

        /// <summary>
        /// This is a linear scan. An entry matches when its values equal newItem's at every index
        /// of the stored entry, so newItem must be at least as long as each stored entry. Using it
        /// inside loops makes deduplication quadratic in the list size.
        /// </summary>
        private bool ContainGroupDatItem(List<List<byte>> dataSource, List<byte> newItem)
        {
            foreach (var item in dataSource)
            {
                bool equal = true;
                for (int index = 0; index < item.Count; index++)
                {
                    if (item[index] != newItem[index])
                    {
                        equal = false;
                        break;
                    }
                }
                if (equal)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyGroupData()
        {
            // Copies the whole list, not only the shown page, and ignores any cached text that
            // ShowGroupData may display.
            string str = this.GetGroupData();
            if (string.IsNullOrEmpty(str))
            {
                CSMessageBox.Show("没有任何数据！", "信息提示", null, CSMesType.Info, CSMesButtons.OK);
                return;
            }
            try
            {
                // Keeps the data after the application exits and retries up to 3 times, 100 ms
                // apart, before throwing.
                System.Windows.Forms.Clipboard.SetDataObject(str, true, 3, 100);
            }
            catch (Exception ex)
            {
                CSMessageBox.Show("复制失败：剪贴板被其他线程或应用程序占用。\n" + ex.Message, "信息提示", null, CSMesType.Warn, CSMesButtons.OK);
            }
        }

        public string GetGroupData()
        {
            // Formats every entry, from index 0 to Count, with the static formatter. It returns an
            // empty string when there is nothing to format.
            List<List<byte>> groupNumbers = this.GroupNumbers;
            if (groupNumbers == null || groupNumbers.Count == 0)
            {
                return "";
            }
            int startIndex = 0;

            int endIndex =groupNumbers.Count;



            StringBuilder gd = GetGroupData(this.GroupNumbers, startIndex, endIndex, this.CurrentPlayType);
            return gd.ToString();

        }

        public void ExportGroupData()
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog()
            {
                FileName = LotteryApp.Current.AppName + "_组号数据",
                Filter = "文本文档(*.txt)|*.txt",
            };
            // The file is written only when the user confirms the dialog.
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.ExportGroupData(sfd.FileName);
            }
        }

        public void ExportGroupData(string path)
        {
            // An empty list shows a message and leaves the file untouched. Otherwise StreamWriter
            // creates or overwrites the file at the path.
            string str = this.GetGroupData();
            if (string.IsNullOrEmpty(str))
            {
                CSMessageBox.Show("没有任何数据！", "信息提示", null, CSMesType.Info, CSMesButtons.OK);
                return;
            }
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
            {
                writer.Write(str);
            }
        }

        
        private void OnExecGroupCompleted(List<List<byte>> groupData, bool hasMore, SecondaryModel secondaryModel)
        {
            // May run on the engine's thread. It clears the current flag at once and leaves all
            // control and field updates to the dispatcher.
            this._isRunning.Data = false;

            this.Dispatcher.BeginInvoke((Action)delegate
            {
                // Null results become an empty list, so ShowGroupData shows the placeholder
                // instead of reading a null list.
                this._groupNumbers = groupData ?? new List<List<byte>>();
                this.PageController_Result.PageCount = (this._groupNumbers.Count + 999) / 1000;
                this.ShowGroupData();
                if (this.ExecGroupCompleted != null)
                {
                    this.ExecGroupCompleted(this, new EventArgs());
                }
            });
        }
    }
}
