/*
 * Watches the drawn number history for alarm conditions and raises NewAlarm on the UI thread.
 * UpdateGroupNorms builds alarm groups of norms from the settings XML, or generates them per
 * position, per play type and per number group. A settings or data change schedules
 * CheckDataAlarmAsync after five seconds. The immediate path snapshots groups and data for a
 * BackgroundWorker, whose worker_DoWork collects gap and run alarms for every group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using taltanor.CP.app;
using System.IO;
using taltanor.DataEngine;
using System.Windows.Threading;
using System.Xml.Linq;
using myDataTypeDefi;

namespace taltanor.CP.core
{
    public class LotteryAlarmManager
    {
        public const string SETTING_NODE = "LotteryAlarmManager";
        /// <summary>
        /// Field initialisers run before the constructor body, so CurClient must already be set
        /// when this class is created.
        /// </summary>
        string _settingConfigPath = LotteryApp.CurApp.CurClient.UserLotteryFolderPath + Public.cName + "AlarmSetting.xml";
        XElement _settingConfig;

        /// <summary>
        /// These start at the opposite extremes so the first number info sets both. Together they
        /// give the overall value span used to filter play types.
        /// </summary>
        int _lotteryMaxValue = int.MinValue;
        int _lotteryMinValue = int.MaxValue;
        List<AlarmNormGroup> _alarmNormGroupList;

        public LotteryAlarmManager()
        {
            foreach (LotteryNumberInfo info in CoreApp.Current.CurrentLotteryInfo.NumberInfos)
            {
                _lotteryMaxValue = Math.Max(_lotteryMaxValue, info.MaxValue);
                _lotteryMinValue = Math.Min(_lotteryMinValue, info.MinValue);
            }

            FileSystem.CreateFileFolder(_settingConfigPath);

            UpdateGroupNorms();

            LotteryApp.CurApp.CurClient.AlarmSettingChanged += new EventHandler<CSEventArgs>(Current_AlarmSettingChanged);
            LotteryApp.CurApp.CurClient.DataManager.DataSourceChanged += new EventHandler<CSEventArgs>(DataManager_DataSourceChanged);
        }

        public event EventHandler<AlarmEventArgs> NewAlarm;

        /// <summary>
        /// Groups are rebuilt first so the delayed check snapshots the new list.
        /// </summary>
        void Current_AlarmSettingChanged(object sender, CSEventArgs e)
        {
            UpdateGroupNorms();
            CheckDataAlarmAsync(5);
        }

        void DataManager_DataSourceChanged(object sender, CSEventArgs e)
        {
            CheckDataAlarmAsync(5);
        }

        /// <summary>
        /// Runs on the worker thread with the snapshots from CheckDataAlarmAsync. Expressions are
        /// added group by group in norm order, so each DatumList row is read with one value per
        /// expression, and each group owns a consecutive slice of that row.
        /// </summary>
        void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            List<object> argList = e.Argument as List<object>;

            List<AlarmNormGroup> alarmNormGroupList = argList[0] as List<AlarmNormGroup>;
            List<DataVector[]> dataList = argList[1] as List<DataVector[]>;
            List<int> dataTerms = argList[2] as List<int>;
            DataVariable[] basicNormVariables = argList[3] as DataVariable[];
            List<string> expressions = new List<string>();
            foreach (AlarmNormGroup item in alarmNormGroupList)
            {
                foreach (LotteryDataNorm norm in item.Norms)
                {
                    expressions.Add(LotteryApp.CurApp.CurClient.NormManager.GetActualExpression(norm));
                }
            }
            List<float[]> DatumList = new MultNumberFunctionHelper(expressions.ToArray(),
                basicNormVariables,
                dataList,
                null).GetData();

            // indexEnd starts at -1 so the first slice begins at 0. Example: a two-norm group
            // covers 0 to 1, and a three-norm group after it covers 2 to 4.
            int indexStart = 0;
            int indexEnd = -1;
            // These dictionaries are reused for every group and cleared at its start. dicSwap must
            // begin each group empty because the run check swaps it with dicGood.
            Dictionary<float, int> dicCurrent = new Dictionary<float, int>();
            Dictionary<float, int> dicGood = new Dictionary<float, int>();
            Dictionary<float, int> dicSwap = new Dictionary<float, int>();

            List<AlarmInfo> alarmInfos = new List<AlarmInfo>();
            // 计算报警数据源
            foreach (AlarmNormGroup group in alarmNormGroupList)
            {
                indexStart = indexEnd + 1;
                indexEnd = indexStart + group.Norms.Count - 1;

                dicCurrent.Clear();
                dicGood.Clear();
                dicSwap.Clear();

                // Only whole values inside the widest norm range become keys, so other values
                // never match. A group with no norms leaves both dictionaries empty, and both
                // checks stop at once.
                int minValue = int.MaxValue;
                int maxValue = int.MinValue;
                // 计算出此统计组中小指标的最宽范围
                foreach (LotteryDataNorm norm in group.Norms)
                {
                    minValue = Math.Min(minValue, (int)norm.MinValue);
                    maxValue = Math.Max(maxValue, (int)norm.MaxValue);
                }

                for (int value = minValue; value <= maxValue; value++)
                {
                    dicCurrent.Add(value, 0);
                    dicGood.Add(value, 0);
                }
                // Gap check in DatumList order, which is built from data sorted by descending
                // term. A key's count is the number of rows passed before it shows up; it alarms
                // if that count reaches Yilou and then leaves the table. Example with Yilou 3: a
                // value first seen in the fourth row alarms with 3.
                if (group.CheckYilou)
                {
                    foreach (float[] datum in DatumList)
                    {
                        if (dicCurrent.Count == 0) { break; }

                        // 统计当前值与漏值
                        for (int index = indexStart; index <= indexEnd; index++)
                        {
                            float value = datum[index];
                            if (dicCurrent.ContainsKey(value))
                            {
                                if (dicCurrent[value] >= group.Yilou)
                                {
                                    AlarmInfo alarmInfo = new AlarmInfo(group, value, dicCurrent[value], true);
                                    alarmInfos.Add(alarmInfo);
                                }
                                dicCurrent.Remove(value);
                            }
                        }
                        // ToList copies the keys because the dictionary is written while the loop
                        // runs.
                        foreach (float item in dicCurrent.Keys.ToList()) { dicCurrent[item]++; }
                    }
                }
                
                // 结合当前值与指标最值，统计连出值
                if (group.CheckSeries)
                {
                    // Run check: dicGood holds values seen in every row so far, with their run
                    // length. A value seen in this row moves to dicSwap with its count raised.
                    // What stays in dicGood broke its run here, alarms if the run reached Series,
                    // and is removed. Example with Series 2: a value in rows one and two but not
                    // three alarms with 2.
                    foreach (float[] datum in DatumList)
                    {
                        if (dicGood.Count == 0) { break; }

                        for (int index = indexStart; index <= indexEnd; index++)
                        {
                            float value = datum[index];
                            if (dicGood.ContainsKey(value))
                            {
                                dicGood[value]++;
                                dicSwap.Add(value, dicGood[value]);
                                dicGood.Remove(value);
                            }
                        }
                        foreach (float item in dicGood.Keys.ToList())
                        {
                            if (dicGood[item] >= group.Series)
                            {
                                AlarmInfo alarmInfo = new AlarmInfo(group, item, dicGood[item], false);
                                alarmInfos.Add(alarmInfo);
                            }
                            dicGood.Remove(item);
                        }

                        // dic集合交换
                        Dictionary<float, int> dicTemp = dicSwap;
                        dicSwap = dicGood;
                        dicGood = dicTemp;
                    }
                }
            }

            // Dispatcher.Invoke blocks the worker until the UI thread has raised NewAlarm. The
            // sound plays only when a handler is attached.
            if (alarmInfos.Count != 0)
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (NewAlarm != null)
                        {
                            NewAlarm(this, new AlarmEventArgs(alarmInfos));
                            CoreApp.Current.PlayAlarmSound();
                        }
                    }));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds the whole list locally and publishes it at the end, so readers see either the old
        /// list or the new one.
        /// </summary>
        public void UpdateGroupNorms()
        {
            List<AlarmNormGroup> alarmNormGroupList = new List<AlarmNormGroup>();
            List<LotteryDataNorm> norms = LotteryApp.CurApp.CurClient.NormManager.GetDataNormList();
            // When the file is absent, _settingConfig keeps any content loaded earlier, and the
            // rebuild uses that content.
            if (File.Exists(_settingConfigPath))
            {
                _settingConfig = XElement.Load(_settingConfigPath);
            }

            // Defaults are generated only when the settings hold no AlarmNormGroup element. Loaded
            // groups are kept only when LoadXml returns true.
            if ((_settingConfig != null) && (_settingConfig.Elements("AlarmNormGroup").Count() != 0))
            {
                foreach (XElement node in _settingConfig.Elements("AlarmNormGroup"))
                {
                    AlarmNormGroup group = new AlarmNormGroup();
                    if (group.LoadXml(node, norms)) { alarmNormGroupList.Add(group); }
                }
            }
            else
            {
                // 1.自动创建统计组:按号位
                foreach (LotteryNumberInfo numberInfo in CoreApp.Current.CurrentLotteryInfo.NumberInfos)
                {
                    AlarmNormGroup group = new AlarmNormGroup();
                    string numberName = numberInfo.Name;
                    group.GroupName = numberName + "警报";
                    // First throws when no norm carries the position's name, which ends this call
                    // before the new list is published.
                    LotteryDataNorm norm = norms.First(x => (x.Name == numberName));
                    group.Norms.Add(norm);
                    group.InitYilouAndSeries();
                    alarmNormGroupList.Add(group);
                }

                // 2.自动创建统计组:按玩法
                List<string> numberNames = new List<string>();
                foreach (LotteryPlayType type in LotteryApp.CurApp.CurClient.NormManager.PlayTypes)
                {
                    // A play type qualifies when its name starts with neither 任选 nor 直选 and it
                    // covers more than one position. It must also cover fewer positions than the
                    // value span; with values 0 to 9 the span is 10, so a three-position type
                    // qualifies.
                    if ((!type.TypeName.StartsWith("任选")) &&
                        (!type.TypeName.StartsWith("直选")) &&
                        (type.NumberIndexs.Count < (_lotteryMaxValue - _lotteryMinValue + 1)) &&
                        (type.NumberIndexs.Count != 1))
                    {
                        numberNames.Clear();
                        foreach (int index in type.NumberIndexs)
                        {
                            numberNames.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                        }

                        AlarmNormGroup group = new AlarmNormGroup();
                        group.GroupName = type.TypeName.Replace("玩法", "警报").Replace("常规", "综合").Replace("普通", "综合");
                        foreach (string numberName in numberNames)
                        {
                            LotteryDataNorm norm = norms.First(x => (x.Name == numberName));
                            group.Norms.Add(norm);
                        }
                        group.InitYilouAndSeries();
                        alarmNormGroupList.Add(group);
                    }
                }

                // 3.自动创建统计组:按组名
                if (LotteryApp.CurApp.CurrentLotteryInfo.NumberGroups.Count > 1)
                {
                    foreach (KeyValuePair<string, List<int>> pair in LotteryApp.CurApp.CurrentLotteryInfo.NumberGroups)
                    {
                        if (pair.Value.Count == 1) { continue; }

                        numberNames.Clear();
                        foreach (int index in pair.Value)
                        {
                            numberNames.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                        }

                        AlarmNormGroup group = new AlarmNormGroup();
                        group.GroupName = pair.Key + "综合警报";
                        foreach (string numberName in numberNames)
                        {
                            LotteryDataNorm norm = norms.First(x => (x.Name == numberName));
                            group.Norms.Add(norm);
                        }
                        group.InitYilouAndSeries();
                        alarmNormGroupList.Add(group);
                    }
                }
            }

            lock (this) { _alarmNormGroupList = alarmNormGroupList; }
        }

        DispatcherTimer computeRemark;

        public DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// 计算规律
        /// </summary>
        /// <param name="delay"></param>
        public void CheckDataAlarmAsync(int delay = 0)
        {
            try
            {
                if ((LotteryApp.CurApp.CurClient == null) || (!LotteryApp.CurApp.CurClient.IsAlarmMonitored))
                {
                    return;
                }

                if (delay <= 0)
                {
                    // The worker gets its own copies of the group list, of the rows and terms
                    // sorted by descending term, and of fresh basic norm variables.
                    List<AlarmNormGroup> alarmNormGroupList = new List<AlarmNormGroup>(_alarmNormGroupList);
                    List<DataVector[]> dataList = LotteryApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(y => y.Term).Select(x => x.Data).ToList();
                    List<int> dataTerms = LotteryApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(y => y.Term).Select(x => x.Term).ToList();
                    DataVariable[] basicNormVariables = LotteryApp.CurApp.CurClient.NormManager.NewBasicNormVariables();

                    // worker_DoWork unpacks this list by position, so the order of the four items
                    // must stay the same.
                    object arg = new List<object>() { alarmNormGroupList, dataList, dataTerms, basicNormVariables };
                    System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                    worker.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_DoWork);
                    worker.RunWorkerAsync(arg);
                }
                else
                {
                    lock (this)
                    {
                        this.computeRemark = dispatcherTimer;
                        dispatcherTimer.Tick += new EventHandler(timer_Tick);
                        dispatcherTimer.Interval = TimeSpan.FromSeconds(delay);
                        dispatcherTimer.Start();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            lock (this)
            {
                DispatcherTimer timer = sender as DispatcherTimer; timer.Stop();
                // The default delay of zero takes the immediate path, so the check starts on a
                // background worker.
                if (timer == this.computeRemark) { this.computeRemark = null; CheckDataAlarmAsync(); }
            }
        }
    }
}
