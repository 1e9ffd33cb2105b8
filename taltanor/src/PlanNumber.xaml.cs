/*
 * Shows generated number groups in a window and converts between group lists and their text form.
 * ParseGroupData turns text into one byte list per group, and GetGroupData renders lists back to
 * text using the client's separators, with the layout picked from the lottery's number-group
 * count, number width and play type. BeginGroup and BeginGroup2 compile an expression and hand it
 * to a group engine. The engine's completion callback stores the result in _groupNumbers on the
 * dispatcher and redraws through ShowGroupData. A one-second timer started on Loaded reads the
 * shared Public state and either shows its stored text or starts a run, and shownText caches the
 * displayed text so the box is only reassigned when the content changes.
 */
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.DataEngine;
using taltanor.Models;
using myDataTypeDefi;
using taltanor.myThemes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace taltanor
{
    public partial class PlanNumber : CSWindow
    {
        /// <summary>
        /// Current result, with each inner list holding one group's numbers in play-type position
        /// order. It is replaced wholesale by OnExecGroupCompleted on the UI thread and by
        /// ZuZhuanZhiAsync on a worker thread.
        /// </summary>
        private List<List<byte>> _groupNumbers = null;
        /// <summary>
        /// Engine obtained from AppLinker on the first BeginGroup call and reused for every later
        /// call.
        /// </summary>
        private GroupDataEngineBase _groupDataEngine = null;
        /// <summary>
        /// Plain GroupDataEngineBase created on the first BeginGroup2 call, so the two entry points
        /// never share an engine instance.
        /// </summary>
        private GroupDataEngineBase _groupDataEngine2 = null;
        /// <summary>
        /// The current run's flag, shared with its engine. Each run gets a new one; it is set false
        /// before the next run and on completion, so an engine can see a stale or finished run.
        /// </summary>
        private BasicDataObject<bool> _isRunning = new BasicDataObject<bool>();

        /// <summary>
        /// Raised after the expression has compiled and before the engine starts, on the thread
        /// that called BeginGroup or BeginGroup2.
        /// </summary>
        public event EventHandler BeginExecGroup;
        /// <summary>
        /// Raised on the UI thread after a completed run's groups have been stored and shown.
        /// </summary>
        public event EventHandler ExecGroupCompleted;
        private LotteryPlayType _currentPlayType;
        /// <summary>
        /// Last text assigned to mytex. Every write compares against it first, so repeated timer
        /// ticks with the same content leave the text box untouched.
        /// </summary>
        String shownText = "";
        public PlanNumber()
        {
            InitializeComponent();
            // Top is fixed at 200, and Left is five sixths of the primary screen width; a
            // 1920-wide screen gives 960 + 640 = 1600.
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            //设置弹出窗口的位置 
            Top = 200;
            Left = screenWidth / 2 + screenWidth / 3;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so readers see whichever list the last run or
        /// expansion assigned.
        /// </summary>
        public List<List<byte>> GroupNumbers { get { return this._groupNumbers; } }
        public LotteryPlayType CurrentPlayType
        {
            get { 
                return this._currentPlayType; 
            }
            set
            {
                // Besides storing the value, the setter rebuilds the label from the play type's
                // position names and recounts positionCount.
                _currentPlayType = value;
                StringBuilder BdName = new StringBuilder();

                LotteryInfo lotteryInfo = LotteryApp.CurApp.CurrentLotteryInfo;
                // positionCount ends up as the number of positions in the play type. Callers keep spaces in
                // the output when it is above 1 and strip them for single-position play types.
                this.positionCount = 0;
                foreach (int numberIndex in this._currentPlayType.NumberIndexs)
                {
                    // Each entry of NumberIndexs indexes NumberInfos, and the names are joined
                    // with '-': positions named A, B and C give "A-B-C-" before the trim below.
                    BdName.Append(lotteryInfo.NumberInfos[numberIndex].Name).Append("-");
                    this.positionCount = this.positionCount + 1;
                }
                // Drops the '-' appended after the last name.
                BdName.Remove(BdName.Length - 1, 1);
                // The setter is called from the timer thread and from a Task.Run body, so the
                // label is updated through the dispatcher. Invoke blocks the caller until the
                // update is done.
                this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            this.tblk.Text = BdName.ToString();
                        }));
            }
        }

        /// <summary>
        /// Parses text into groups, each of which must hold exactly as many numbers as the play
        /// type has positions. A count mismatch or any exception gives null. Empty or
        /// whitespace-only input gives an empty list, as does a lottery whose number-group count is
        /// neither 1 nor 2.
        /// </summary>
        public static List<List<byte>> ParseGroupData(string data, LotteryPlayType playType)
        {
        try{
            
            
            List<List<byte>> groupData = new List<List<byte>>();

            // Expected numbers per group, checked after each group is parsed.
            int count = playType.NumberIndexs.Count;
            int numberlen = CoreApp.Current.CurrentLotteryInfo.NumberStringLen;
            if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
            {

                // Single-group lottery with no separator and one-digit numbers: groups are
                // separated by spaces and each character is one number. With count 3, "123 456"
                // gives [1,2,3] and [4,5,6], while "12" fails the count check and returns null.
                if (LotteryApp.CurApp.CurClient.ZHSplit == "" && numberlen == 1)
                {
                    foreach (string itemData in data.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var newItem = new List<byte>(count);

                        for (int i = 0; i < itemData.Length; i++)
                        {
                            newItem.Add(Convert.ToByte(itemData[i].ToString()));
                        }

                        if (newItem.Count != count)
                        {
                            return null;
                        }

                        groupData.Add(newItem);
                    }
                } else if(LotteryApp.CurApp.CurClient.ZHSplit != "")
                {
                    // One group per line, with numbers split on the client separator or any fixed
                    // separator. With ZHSplit "," the line "01,05,09" gives [1,5,9], because
                    // Convert.ToByte reads "01" as 1. Non-digits or values above 255 throw, and
                    // the catch turns that into null.
                    foreach (string itemData in data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var newItem = new List<byte>(count);

                        foreach (string code in itemData.Split(new string[] { LotteryApp.CurApp.CurClient.ZHSplit, " ", ",", "-", "|", "+", ":" }, StringSplitOptions.RemoveEmptyEntries))
                        {

                            newItem.Add(Convert.ToByte(code));
                        }

                        if (newItem.Count != count)
                        {
                            return null;
                        }

                        groupData.Add(newItem);
                    }
                }
                else
                {
                    // No separator and multi-digit numbers: each line is cut into fixed-width
                    // pieces, so width 2 turns "010509" into [1,5,9]. A line whose length is not a
                    // multiple of the width makes Substring throw, which yields null.
                    foreach (string itemData in data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var newItem = new List<byte>(count);

                        for (int i = 0; i < itemData.Length; i += numberlen)
                        {
                            newItem.Add(Convert.ToByte(itemData.Substring(i, numberlen)));
                        }

                        if (newItem.Count != count)
                        {
                            return null;
                        }

                        groupData.Add(newItem);
                    }
                }
            }
            else if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 2)
            {
               
                // Two-group lottery with all three client separators empty and one-digit numbers:
                // this uses the same space-separated, one-character-per-number form as the
                // single-group case.
                if (LotteryApp.CurApp.CurClient.ZHSplit == "" && LotteryApp.CurApp.CurClient.ZFHSplit == ""&& LotteryApp.CurApp.CurClient.FHSplit == "" && numberlen == 1)
                {
                    foreach (string itemData in data.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var newItem = new List<byte>(count);

                        for (int i = 0; i < itemData.Length; i++)
                        {
                            newItem.Add(Convert.ToByte(itemData[i].ToString()));
                        }
                        if (newItem.Count != count)
                        {
                            return null;
                        }

                        groupData.Add(newItem);
                    }
                }
                else
                {
                    foreach (string itemData in data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var newItem = new List<byte>(count);

                        // All separators are removed and the digits are then cut by width.
                        // String.Replace throws on an empty old value, so an empty client separator
                        // is replaced by a space, which is removed anyway.
                        string strTemp = itemData.Replace(LotteryApp.CurApp.CurClient.ZHSplit == "" ? " " : LotteryApp.CurApp.CurClient.ZHSplit, "").Replace(LotteryApp.CurApp.CurClient.ZFHSplit == "" ? " " : LotteryApp.CurApp.CurClient.ZFHSplit, "").Replace(LotteryApp.CurApp.CurClient.FHSplit == "" ? " " : LotteryApp.CurApp.CurClient.FHSplit, "").Replace(" ", "").Replace(",", "").Replace("-", "").Replace("|", "").Replace("+", "").Replace(":", "");

                        // The stripped line is cut by width as in the single-group case; with
                        // width 2, "01 05+09" becomes "010509" and then [1,5,9].
                        for (int i = 0; i < strTemp.Length; i += numberlen)
                        {
                            newItem.Add(Convert.ToByte(strTemp.Substring(i, numberlen)));
                        }

                        if (newItem.Count != count)
                        {
                            return null;
                        }

                        groupData.Add(newItem);
                    }
                }
            }

            return groupData;
            }
            catch
            {
                // Every exception is reported as null, the same as a count mismatch, so callers
                // cannot tell the two apart.
                return null;
            }
        }

        /// <summary>
        /// Renders the groups from startIndex up to, but not including, endIndex. Null or empty
        /// input, or a lottery with other than 1 or 2 number groups, gives an empty builder. The
        /// indices are used as given.
        /// </summary>
        public static StringBuilder GetGroupData(List<List<byte>> groupNumbers, int startIndex, int endIndex, LotteryPlayType playType)
        {
            StringBuilder groupdata = new StringBuilder();
            if (groupNumbers == null || groupNumbers.Count == 0)
            {
                return groupdata;
            }

            if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
            {
                // Matches the space-separated parse form: each group is rendered with the empty
                // ZHSplit and followed by one space.
                if (LotteryApp.CurApp.CurClient.ZHSplit == "" && CoreApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                {
                    for (int i = startIndex; i < endIndex; i++)
                    {
                        groupdata.Append(groupNumbers[i].ToSplitString(LotteryApp.CurApp.CurClient.ZHSplit));
                        groupdata.Append(" ");
                    }
                }
                else
                {
                    // Otherwise each group is rendered by ToSplitNumberString with the number
                    // width and ZHSplit, one group per line.
                    for (int i = startIndex; i < endIndex; i++)
                    {
                        groupdata.Append(groupNumbers[i].ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.ZHSplit));
                        groupdata.Append("\r\n");
                    }
                }
            }
            else if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 2)
            {
                // Position lists for each number group, in the order NumberGroups enumerates them;
                // [0] is the first group and [1] the second.
                var numberIndexs = CoreApp.Current.CurrentLotteryInfo.NumberGroups.Values.ToList();

                // Second number group has at most one position.
                if (CoreApp.Current.CurrentLotteryInfo.NumberGroups[CoreApp.Current.CurrentLotteryInfo.NumberGroups.Keys.ToList()[1]].Count <= 1)
                {
                    // When the play type covers every position, datum holds all positions, so the
                    // absolute indices from numberIndexs can address it. With width 2, ZHSplit
                    // ",", ZFHSplit "+", first group 0..4, second group 5 and datum [1,2,3,4,5,6],
                    // the line is "01,02,03,04,05+06".
                    if (playType.NumberIndexs.Count == CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count)
                    {
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            var datum = groupNumbers[i];

                            foreach (int index in numberIndexs[0])
                            {
                                // The "D" format pads with leading zeros to the number width, so 5
                                // with "D2" becomes "05".
                                groupdata.Append(datum[index].ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));

                                groupdata.Append(LotteryApp.CurApp.CurClient.ZHSplit);
                            }
                            // Trims the ZHSplit left after the last first-group number; when
                            // ZHSplit is empty nothing was appended, so nothing is removed.
                            if (LotteryApp.CurApp.CurClient.ZHSplit != "")
                            {
                                groupdata.Remove(groupdata.Length - LotteryApp.CurApp.CurClient.ZHSplit.Length, LotteryApp.CurApp.CurClient.ZHSplit.Length);
                            }
                            groupdata.Append(LotteryApp.CurApp.CurClient.ZFHSplit);

                            // Only the first position of the second group is written.
                            groupdata.Append(datum[numberIndexs[1][0]].ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));
                            groupdata.Append("\r\n");
                        }
                    }
                    else if (LotteryApp.CurApp.CurClient.ZHSplit == "" && CoreApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                    {
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            groupdata.Append(groupNumbers[i].ToSplitString(LotteryApp.CurApp.CurClient.ZHSplit));
                            groupdata.Append(" ");
                        }
                    }
                    else
                    {
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            groupdata.Append(groupNumbers[i].ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.ZHSplit));
                            groupdata.Append("\r\n");
                        }
                    }
                }
                else
                {
                    // Second number group has several positions.
                    if (playType.NumberIndexs.Count == CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count)
                    {
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            var datum = groupNumbers[i];

                            // Full play type: first-group numbers are joined with ZHSplit, then
                            // ZFHSplit follows, then second-group numbers joined with FHSplit.
                            // With width 2, ZHSplit ",", ZFHSplit "|", FHSplit " ", groups {0,1}
                            // and {2,3} and datum [1,2,3,4], the line is "01,02|03 04".
                            foreach (int index in numberIndexs[0])
                            {
                                groupdata.Append(datum[index].ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));

                                groupdata.Append(LotteryApp.CurApp.CurClient.ZHSplit);
                            }
                            if (LotteryApp.CurApp.CurClient.ZHSplit != "")
                            {
                                groupdata.Remove(groupdata.Length - LotteryApp.CurApp.CurClient.ZHSplit.Length, LotteryApp.CurApp.CurClient.ZHSplit.Length);
                            }
                            groupdata.Append(LotteryApp.CurApp.CurClient.ZFHSplit);
                            foreach (int index in numberIndexs[1])
                            {
                                groupdata.Append(datum[index].ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()));

                                groupdata.Append(LotteryApp.CurApp.CurClient.FHSplit);
                            }
                            // Trims the FHSplit left after the last second-group number, mirroring
                            // the ZHSplit trim above.
                            if (LotteryApp.CurApp.CurClient.FHSplit != "")
                            {
                                groupdata.Remove(groupdata.Length - LotteryApp.CurApp.CurClient.FHSplit.Length, LotteryApp.CurApp.CurClient.FHSplit.Length);
                            }
                            groupdata.Append("\r\n");
                        }
                    }
                    else if (playType.NumberIndexs.Contains(CoreApp.Current.CurrentLotteryInfo.NumberGroups.Values.ToList()[1][0]))
                    {
                        if (LotteryApp.CurApp.CurClient.FHSplit == "" && CoreApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                        {
                            for (int i = startIndex; i < endIndex; i++)
                            {
                                groupdata.Append(groupNumbers[i].ToSplitString(LotteryApp.CurApp.CurClient.FHSplit));
                                groupdata.Append(" ");
                            }
                        }
                        else
                        {
                            for (int i = startIndex; i < endIndex; i++)
                            {
                                groupdata.Append(groupNumbers[i].ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.FHSplit));
                                groupdata.Append("\r\n");
                            }
                        }
                    }
                    else if (LotteryApp.CurApp.CurClient.ZHSplit == "" && CoreApp.Current.CurrentLotteryInfo.NumberStringLen == 1)
                    {
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            groupdata.Append(groupNumbers[i].ToSplitString(LotteryApp.CurApp.CurClient.ZHSplit));
                            groupdata.Append(" ");
                        }
                    }
                    else
                    {
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            groupdata.Append(groupNumbers[i].ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, LotteryApp.CurApp.CurClient.ZHSplit));
                            groupdata.Append("\r\n");
                        }
                    }
                }
            }

            return groupdata;

        }

        /// <summary>
        /// Redraws the whole result, since ShowGroupData always renders every group and does not
        /// read the page arguments.
        /// </summary>
        private void PageController_Result_PageChanged(object sender, PageChangedEventArgs e)
        {
            ShowGroupData();
        }

        private void ShowGroupData()
        {
            // An empty result shows a gray placeholder and records it in the shownText cache.
            if (GroupNumbers == null || _groupNumbers == null || _groupNumbers.Count == 0)
            {
                this.mytex.Foreground = Brushes.Gray;
                this.mytex.Text = "没有符合过滤条件的组号...";
                shownText = this.mytex.Text;
            }
            else
            {
                // The whole list is rendered from index 0 to Count.
                StringBuilder groupdata = GetGroupData(GroupNumbers, 0, GroupNumbers.Count, this.CurrentPlayType);
                this.mytex.Foreground = Brushes.Black;

                // For single-position play types all spaces are removed, so a space-joined output
                // such as "1 2 3 " is shown as "123".
                if (positionCount>1)
                {
                    // Skipping the assignment when the text is unchanged keeps repeated calls from
                    // the timer path from resetting the box.
                    if (groupdata.ToString() != shownText)
                    {
                        shownText = groupdata.ToString();
                        mytex.Text = shownText;
                    }
                }
                else if (groupdata.ToString().Replace(" ", "") != shownText)
                {
                    shownText = groupdata.ToString().Replace(" ", "");
                    mytex.Text = shownText;
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous run and returns once the engine has been handed the work. Result
        /// 1 means started, not finished; the groups arrive through OnExecGroupCompleted.
        /// </summary>
        public ObjectResult BeginGroup(string groupExpression,
            List<List<byte>> basicData = null)
        {
            try
            {
                // This runs outside the lock, so the previous run is told to stop even while
                // another caller holds the lock.
                this._isRunning.Data = false;

                // The lock serializes BeginGroup, BeginGroup2 and the ZuZhuanZhiAsync worker,
                // because all of them lock on this window.
                lock (this)
                {
                    // Fresh variables are made for each run, so no state carries over between
                    // expressions.
                    var basicVariables = LotteryApp.CurApp.CurClient.NormManager.NewBasicNormVariables();

                    LotteryData lastLotteryData = null;
                    // The last entry of DataSource is the latest draw. Each variable i gets that
                    // draw's Data[i] as its previous vector, or null when there is no data yet.
                    if (LotteryApp.CurApp.CurClient.DataManager.DataSource != null
                        && LotteryApp.CurApp.CurClient.DataManager.DataSource.Count > 0)
                    {
                        lastLotteryData = LotteryApp.CurApp.CurClient.DataManager.DataSource[LotteryApp.CurApp.CurClient.DataManager.DataSource.Count - 1];
                    }
                    for (int i = 0; i < basicVariables.Length; i++)
                    {
                        basicVariables[i].Data = new DataVector()
                        {
                            Value = 0,
                            PrevDataVector = lastLotteryData != null ? lastLotteryData.Data[i] : null,
                        };
                    }
                    // Compiling the expression can throw. The catch then returns -1 with the
                    // message, and no event is raised and no engine is started.
                    var function = NumberFunction.CreateFunction(groupExpression, basicVariables,
                        LotteryApp.CurApp.CurClient.NormManager.GetAllNormMetaData());

                    // This is only set after the expression has compiled. A parse failure leaves
                    // the flag false. Each run gets its own flag, and a completion from an earlier
                    // run is ignored.
                    BasicDataObject<bool> runFlag = new BasicDataObject<bool>();
                    this._isRunning = runFlag;
                    this._isRunning.Data = true;

                    // Listeners are told before the engine starts, so anything they reset happens
                    // before a completion can arrive.
                    if (this.BeginExecGroup != null)
                    {
                        this.BeginExecGroup(this, new EventArgs());
                    }
                    if (this._groupDataEngine == null)
                    {
                        this._groupDataEngine = AppLinker.Current.GetGroupDataEngine();
                    }
                    if (basicData == null)
                    {
                        // The callback's arguments map to OnExecGroupCompleted's groupData,
                        // hasMore and secondaryModel.
                        this._groupDataEngine.ExecGroup(function, basicVariables, this.CurrentPlayType,
                            runFlag, null, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } });
                    }
                    else
                    {
                        // The caller's basicData is passed as the extra final argument of
                        // ExecGroup.
                        this._groupDataEngine.ExecGroup(function, basicVariables,this.CurrentPlayType,
                            runFlag, null, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } }, basicData);
                    }
                   
                }

                return new ObjectResult() { Result = 1 };
            }
            catch (Exception er)
            {
                // Result -1 marks a failure, with the exception message in Remarks.
                return new ObjectResult() { Result = -1, Remarks = er.Message };
            }
        }

        /// <summary>
        /// Same sequence as BeginGroup, except that it uses _groupDataEngine2. Both methods write
        /// the same _isRunning field, so starting either one supersedes a run started by the other.
        /// </summary>
        public ObjectResult BeginGroup2(string groupExpression,
    List<List<byte>> basicData = null)
        {
            try
            {
                this._isRunning.Data = false;

                lock (this)
                {
                    var basicVariables = LotteryApp.CurApp.CurClient.NormManager.NewBasicNormVariables();

                    LotteryData lastLotteryData = null;
                    if (LotteryApp.CurApp.CurClient.DataManager.DataSource != null
                        && LotteryApp.CurApp.CurClient.DataManager.DataSource.Count > 0)
                    {
                        lastLotteryData = LotteryApp.CurApp.CurClient.DataManager.DataSource[LotteryApp.CurApp.CurClient.DataManager.DataSource.Count - 1];
                    }
                    for (int i = 0; i < basicVariables.Length; i++)
                    {
                        basicVariables[i].Data = new DataVector()
                        {
                            Value = 0,
                            PrevDataVector = lastLotteryData != null ? lastLotteryData.Data[i] : null,
                        };
                    }
                    var function = NumberFunction.CreateFunction(groupExpression, basicVariables,
                        LotteryApp.CurApp.CurClient.NormManager.GetAllNormMetaData());

                    BasicDataObject<bool> runFlag = new BasicDataObject<bool>();
                    this._isRunning = runFlag;
                    this._isRunning.Data = true;

                    if (this.BeginExecGroup != null)
                    {
                        this.BeginExecGroup(this, new EventArgs());
                    }
                    if (this._groupDataEngine2 == null)
                    {
                        this._groupDataEngine2 = new GroupDataEngineBase();
                    }
                    if (basicData == null)
                    {
                       
                        this._groupDataEngine2.ExecGroup(function, basicVariables, this.CurrentPlayType, runFlag, null, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } });
                    }
                    else
                    {
                        this._groupDataEngine2.ExecGroup(function, basicVariables, this.CurrentPlayType, runFlag, null, (d, m, s) => { if (this._isRunning == runFlag) { OnExecGroupCompleted(d, m, s); } }, basicData);
                    }

                }

                return new ObjectResult() { Result = 1 };
            }
            catch (Exception er)
            {
                return new ObjectResult() { Result = -1, Remarks = er.Message };
            }
        }
        /// <summary>
        /// Replaces the current groups with every distinct ordering of each group, then calls
        /// action on the UI thread. With a null or empty list, action runs at once on the caller's
        /// thread with that value. Groups [1,2,3] give 6 orderings, and [1,1,2] gives 3.
        /// </summary>
        public void ZuZhuanZhiAsync(Action<List<List<byte>>> action)
        {
            if (this.GroupNumbers == null || this.GroupNumbers.Count == 0)
            {
                action(this.GroupNumbers);
                return;
            }

            var m_bw = new BackgroundWorker();

            m_bw.DoWork += (s, ex) =>
            {
                lock (this)
                {
                    bool hasMore = false;

                    var _groupNumberDatSource = this.GroupNumbers;
                    List<List<byte>> groupNumbers = new List<List<byte>>();
                    foreach (var datum in _groupNumberDatSource)
                    {
                        // A source group already produced as an ordering of an earlier one is
                        // skipped; after [1,2,3], the group [3,2,1] adds nothing.
                        if (ContainGroupDatItem(groupNumbers, datum))
                        {
                            continue;
                        }
                        List<List<byte>> list = new List<List<byte>>();
                        GetZhiXuanData(datum, list, 0, datum.Count - 1);
                        // Expansion stops before the output would reach 100000 groups. At 99998
                        // groups, a group adding 6 orderings is dropped along with all later ones,
                        // and the groups already added are kept.
                        if (groupNumbers.Count + list.Count >= 100000)
                        {
                            hasMore = true;
                            break;
                        }
                        groupNumbers.AddRange(list);
                    }
                    // The new list is assigned on the worker thread, and ShowGroupData is not
                    // called here.
                    this._groupNumbers = groupNumbers;

                    // The assignment happens inside the lock, and action then reads _groupNumbers
                    // later on the UI thread.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (action != null)
                        {
                            action(this._groupNumbers);
                        }
                    }));
                }
            };


            m_bw.RunWorkerAsync();
        }

        /// <summary>
        /// Builds permutations recursively by swapping each position from begin to end into place
        /// at begin. When begin reaches end, a copy of positions 0..end is added unless an equal
        /// list is already present. Each swap is undone after its recursive call, so lsArray, which
        /// is a live group from GroupNumbers, ends in its original order.
        /// </summary>
        private void GetZhiXuanData(List<byte> lsArray, List<List<byte>> newList, int begin, int end)
        {
            if (begin == end)
            {
                var newItem = new List<byte>(lsArray.Count);
                for (int i = 0; i <= end; i++)
                {
                    newItem.Add(lsArray[i]);
                }

                // Repeated values produce repeated orderings; [1,1,2] yields each of its 3
                // orderings twice, and this check keeps one of each. The check scans the whole
                // list, so its cost grows with the list length.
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
            byte tmp = lsArray[x];
            lsArray[x] = lsArray[y];
            lsArray[y] = tmp;
        }

        /// <summary>
        /// Compares position by position over each stored item's length. It stops at the first
        /// match, so an empty stored item matches any newItem.
        /// </summary>
        private bool ContainGroupDatItem(List<List<byte>> dataSource, List<byte> newItem)
        {
            foreach (var item in dataSource)
            {
                bool okay = true;
                for (int i = 0; i < item.Count; i++)
                {
                    if (item[i] != newItem[i])
                    {
                        okay = false;
                        break;
                    }
                }
                if (okay)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyGroupData()
        {
            // Uses the same full-range rendering as the display but without its space stripping,
            // so for single-position play types the copied text can differ from what is shown.
            string groupdata = this.GetGroupData();
            if (string.IsNullOrEmpty(groupdata))
            {
                CSMessageBox.Show("没有任何数据！", "信息提示", null, CSMesType.none);
                return;
            }
            try
            {
                // With copy set to true, the data stays on the clipboard after the application
                // exits. The call retries 3 times, 100 ms apart, before throwing.
                System.Windows.Forms.Clipboard.SetDataObject(groupdata, true, 3, 100);
            }
            catch (Exception er)
            {
                CSMessageBox.Show("复制失败：剪贴板被其他线程或应用程序占用。\n"
                    + er.Message, "信息提示", null, CSMesType.error);
            }
        }

        /// <summary>
        /// Renders every current group; returns "" when there are none.
        /// </summary>
        public string GetGroupData()
        {
            var groupNumbers = this.GroupNumbers;
            if (groupNumbers == null || groupNumbers.Count == 0)
            {
                return "";
            }

            int startIndex = 0;
            int endIndex = groupNumbers.Count;

            return GetGroupData(this.GroupNumbers, startIndex, endIndex, this.CurrentPlayType).ToString();
        }


        /// <summary>
        /// Clears the current flag at once on the calling thread. It then stores the groups,
        /// redraws and raises ExecGroupCompleted on the UI thread. BeginGroup and BeginGroup2 only
        /// route here when the callback's flag is still current.
        /// </summary>
        private void OnExecGroupCompleted(List<List<byte>> groupData, bool hasMore, SecondaryModel secondaryModel)
        {
            this._isRunning.Data = false;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this._groupNumbers = groupData;

                this.ShowGroupData();
                if (this.ExecGroupCompleted != null)
                {
                    this.ExecGroupCompleted(this, new EventArgs());
                }
            }));
        }

        private void CSWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A new System.Timers.Timer is created on each Loaded; its Elapsed handler runs on
            // thread-pool threads, not on the UI thread.
            mytime = new System.Timers.Timer();

            mytime.Interval = 1000;
            mytime.Enabled = true;
            mytime.Elapsed += mytime_Elapsed;
            mytime.Start();
        }
        System.Timers.Timer mytime = null;
        /// <summary>
        /// Set by the CurrentPlayType setter and read by each display path to decide whether spaces
        /// are kept.
        /// </summary>
        private int positionCount = 0;
        /// <summary>
        /// Each tick takes one of two paths. When Public.name is set and Public.zt is true, the
        /// matching Public.mygx entry supplies the play type, the jh expression and the ycz text.
        /// Otherwise a Task.Run body uses Public._currentPlayType, Public.jh and Public.ycz. On
        /// both paths, if zt is true when the dispatched action runs, ycz is shown; if not, a run
        /// is started from jh.
        /// </summary>
        private void mytime_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            if (!string.IsNullOrEmpty(Public.name) && Public.zt == true)
            {
       
           
                    // Only the first entry whose name matches is used.
                    var query = from x in Public.mygx where x.name == Public.name select x;
                    var list = query.ToList<myGX>();
                    if (list.Count > 0)
                    {
                        
                        // Setting the play type here updates positionCount before the dispatched
                        // action reads it.
                        this.CurrentPlayType = list[0]._currentPlayType;

                    if (!string.IsNullOrEmpty(list[0].jh))
                    {
                        this.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                // Public.zt is read again at dispatch time because it can change
                                // between the tick and this action.
                                if (Public.zt)
                                {
                                    if (positionCount>1)
                                    {
                                        if (list[0].ycz != shownText)
                                        {
                                            this.mytex.Text = list[0].ycz;
                                            shownText = list[0].ycz;
                                        }
                                    }
                                    
                                    else if (list[0].ycz.Replace(" ","")!=shownText)
                                    {
                                        this.mytex.Text = list[0].ycz.Replace(" ", "");
                                        shownText = list[0].ycz.Replace(" ", "");
                                    }

                            }
                                else
                                {
                                    // The run completes asynchronously, so ShowGroupData here
                                    // shows the previous _groupNumbers; the new groups are drawn
                                    // when the run completes.
                                    this.BeginGroup2(list[0].jh);

                                    this.ShowGroupData();
                                }

                            }));
                    }
                    }
                


            }

            else
            {

                // Task.Run runs this block asynchronously on a thread-pool thread, so the Elapsed
                // handler does not wait for it.
                System.Threading.Tasks.Task.Run(() =>
                    {
                        // With no shared play type, the branch below falls back to the client's
                        // first play type and starts runs with BeginGroup instead of BeginGroup2.
                        if (Public._currentPlayType != null)
                        {
                            this.CurrentPlayType = Public._currentPlayType;

                            if (!string.IsNullOrEmpty(Public.jh))
                            {
                                this.Dispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        if (Public.zt)
                                        {
                                            if (positionCount>1)
                                            {
                                                if (Public.ycz != shownText)
                                                {
                                                    this.mytex.Text = Public.ycz;
                                                    shownText = Public.ycz;
                                                }
                                            }
                                            
                                            else if (Public.ycz.Replace(" ", "")!=shownText)
                                            {
                                                this.mytex.Text = Public.ycz.Replace(" ", "");
                                                shownText = Public.ycz.Replace(" ", "");
                                            }

                                    }
                                        else
                                        {
                                            // As on the named path, the redraw that follows shows
                                            // the previous groups until this run completes.
                                            this.BeginGroup2(Public.jh);

                                            this.ShowGroupData();
                                        }

                                    }));
                            }
                        }
                        else
                        {
                            this.CurrentPlayType = LotteryApp.CurApp.CurClient.NormManager.PlayTypes[0];

                            if (!string.IsNullOrEmpty(Public.jh))
                            {
                                this.Dispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        if (Public.zt)
                                        {
                                            if (positionCount>1)
                                            {
                                                if (Public.ycz != shownText)
                                                {
                                                    this.mytex.Text = Public.ycz;
                                                    shownText = Public.ycz;
                                                }
                                            }
                                            
                                            else if (Public.ycz.Replace(" ", "")!=shownText)
                                            {
                                                this.mytex.Text = Public.ycz.Replace(" ", "");
                                                shownText = Public.ycz.Replace(" ", "");
                                            }

                                    }
                                        else
                                        {
                                            // This branch starts runs through BeginGroup, which
                                            // uses the AppLinker engine.
                                            this.BeginGroup(Public.jh);

                                            this.ShowGroupData();
                                        }

                                    }));
                            }


                        }

                    });
            }
            // Blocks this pool thread for a second after each tick. The timer keeps firing every
            // 1000 ms, so another tick can run on a different thread meanwhile.
            Thread.Sleep(1000);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps this window instance, its current groups and
            // its timer alive, and the timer keeps ticking while the window is hidden.
            e.Cancel = true;
            this.Hide();
        }

        private void CSWindow_Closing(object sender, CancelEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        private void CSWindow_Closed(object sender, EventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
