/*
 * Holds the draw history for the current lottery in two forms: an internal working list and a
 * rebuilt snapshot that readers get as DataSource. LoadData parses the XML data file, ImportData
 * parses pasted text, and NewData, EditData and DeleteData change single draws; all of them change
 * the internal list and then call RaiseDataChanged. That method copies the internal list into a
 * fresh linked chain of LotteryData, takes LatestDataTerm and TermDate from its last entry, and
 * raises DataSourceChanged through CoreApp.Current.Invoke. SaveData and ExportData read the
 * snapshot, not the internal list, so they see a change only after a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.Util;

namespace taltanor.CP.app
{
    /// <summary>
    /// 彩种数据源管理器
    /// </summary>
    public class LotteryDataSourceManager : NotifyPropertyChangedBase
    {
        /// <summary>
        /// 获取最大数据量
        /// </summary>
        public int MaxDataCount { get; private set; }

        /// <summary>
        /// 内部数据源集合
        /// </summary>
        private List<LotteryData> _innerDataSource;

        /// <summary>
        /// 获取或设置数据源
        /// </summary>
        public List<LotteryData> DataSource { get; set; }

        /// <summary>
        /// 获取数据文件所在路径
        /// </summary>
        public string DataPath
        {
            // The file name is built from the current lottery's ID in a data folder beside the
            // executable, so each lottery has its own file and the path follows
            // CoreApp.Current.CurrentLotteryInfo.
            get { return System.Windows.Forms.Application.StartupPath + @"\data\" + CoreApp.Current.CurrentLotteryInfo.ID + "_data.xml"; }
        }

        /// <summary>
        /// 获取最新数据的期号
        /// </summary>
        public int LatestDataTerm { get; private set; }

        /// <summary>
        /// 获取数据最新一期的开奖日期
        /// </summary>
        public DateTime TermDate { get; private set; }

        /// <summary>
        /// 表示数据因某些原因更新失败时触发的事件
        /// </summary>
        public event EventHandler<CSEventArgs> DataUpdateError;

        /// <summary>
        /// 表示数据改变时触发的事件
        /// </summary>
        public event EventHandler<CSEventArgs> DataSourceChanged;

        /// <summary>
        /// 初始化彩种数据源管理器类的新实例
        /// </summary>
        public LotteryDataSourceManager(int maxDataCount = 1000)
        {
            // The internal list is pre-sized to the cap; the import and add methods trim it back
            // to MaxDataCount by dropping the oldest entries.
            MaxDataCount = maxDataCount;
            _innerDataSource = new List<LotteryData>(MaxDataCount);
            DataSource = new List<LotteryData>();
        }

        /// <summary>
        /// 从彩种数据文件中载入数据
        /// </summary>
        internal void LoadData()
        {
            // Resetting LatestDataTerm to 0 makes RaiseDataChanged see the loaded last term as new
            // and rebuild DataSource, unless that term is itself 0.
            _innerDataSource.Clear();
            LatestDataTerm = 0;

            string path = DataPath;
            // With no file the method returns before RaiseDataChanged, so DataSource,
            // LatestDataTerm's rebuild, TermDate and the event are left as they were while the
            // internal list is already empty.
            if (!System.IO.File.Exists(path)) return;

            // LoadXmlDataStream reads the "row" elements with expect, opencode and opentime that
            // SaveData writes.
            var dataxml = myDataTypeDefi.FileSystem.ReadXElementWithSafe(path);
            // A null result skips parsing, and the change is still raised for the now empty
            // internal list, which empties DataSource.
            if (dataxml != null)
            {
                LoadXmlDataStream(dataxml);
            }
            RaiseDataChanged();
        }

        /// <summary>
        /// 保存数据到数据文件中
        /// </summary>
        public void SaveData()
        {
            // Without a running CoreApp there is no lottery info to format numbers or build
            // DataPath, so nothing is written.
            if (CoreApp.Current == null) return;

            XElement xe = new XElement("xml");

            var NumberStringLen = CoreApp.Current.CurrentLotteryInfo.NumberStringLen;
            // Each draw becomes one row element with its numbers formatted to NumberStringLen and
            // joined with commas, the shape LoadXmlDataStream reads back.
            foreach (var data in DataSource)
            {
                // 保存开奖数据
                var xnItem = new XElement("row", new XAttribute("expect", data.Term.ToString()), new XAttribute("opencode", data.Data.ToSplitNumberString(NumberStringLen, ",")), new XAttribute("opentime", data.TermDate.ToString("yyyy-MM-dd HH:mm:ss")));
                xe.Add(xnItem);
            }
            // The whole document is written in one call, and its rows come from the DataSource
            // snapshot rather than the internal list.
            FileSystem.SaveSafeFileForString(xe.ToString(), DataPath);
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="dataString">数据字符串</param>
        /// <param name="dataSplitStrings1">用于分隔期数和数据的字符串集合</param>
        /// <param name="dataSplitStrings2">用于分隔数据之间的字符串集合</param>
        /// <param name="append">指示是否要将导入的数据添加到原数据后边</param>
        public void ImportData(string dataString, string[] dataSplitStrings1, string[] dataSplitStrings2, bool append = true)
        {
            // The import, add, edit and delete methods all lock this instance, so they change the
            // internal list one at a time.
            lock (this)
            {
                // Splitting on CR and LF with empty entries removed gives one element per
                // non-blank line, whether lines end in CRLF, LF or CR.
                string[] dataString2 = dataString.Split(new char[] { (char)13, (char)10 }, StringSplitOptions.RemoveEmptyEntries);

                LotteryData prevData = null;
                List<LotteryData> alldatas = new List<LotteryData>();

                foreach (var data1 in dataString2)
                {
                    // Each line must yield at least three fields after splitting on any of
                    // dataSplitStrings1: term, numbers and draw time. A missing field or
                    // unparsable value throws and ends the whole import before the internal list
                    // is touched.
                    string[] indexdata = data1.Split(dataSplitStrings1, StringSplitOptions.RemoveEmptyEntries);
                    var datastring = indexdata[1].Split(dataSplitStrings2, StringSplitOptions.RemoveEmptyEntries);
                    // Passing the previous parsed draw chains the imported draws in input order;
                    // the number count comes from the line itself, not from the lottery info.
                    LotteryData newData = new LotteryData(datastring.Length, prevData);
                    // An 11-character term loses its first two characters before conversion, so
                    // "12345678901" becomes 345678901; any other length is converted whole.
                    if (indexdata[0].Length == 11){
                        newData.Term = Convert.ToInt32(indexdata[0].Substring(2, indexdata[0].Length - 2));
                    }else{
                        newData.Term = Convert.ToInt32(indexdata[0]);
                    }
                    newData.TermDate = Convert.ToDateTime(indexdata[2]);
                    for (int j = 0; j < newData.Data.Length; j++)
                    {
                        newData.Data[j].Value = Convert.ToSingle(datastring[j]);
                    }
                    alldatas.Add(newData);
                    prevData = newData;
                }

                List<LotteryData> tempD;
                // In append mode the existing entries are kept and accepted draws follow them in
                // input order; otherwise the parsed draws replace the internal list entirely.
                if (append)
                {
                    tempD = new List<LotteryData>(_innerDataSource);
                    bool first = true;                    
                    var lkst = tempD.Count == 0 ? null : tempD[tempD.Count - 1];
                    foreach (var item in alldatas)
                    {                                               
                        // A draw is accepted only when both its term and its time are later than
                        // the newest ones from the last rebuild, so re-importing known draws adds
                        // nothing.
                        if (item.Term > this.LatestDataTerm && item.TermDate > this.TermDate)
                        {
                            // Only the first accepted draw is relinked to the previous last entry;
                            // later accepted draws keep the PrevData set while parsing.
                            if (first) { item.PrevData = lkst; first = false; }                            
                            tempD.Add(item);
                        }
                    }
                }
                else
                    tempD = alldatas;

                // 如果数据多于最大数量，删除前边的数据
                while (tempD.Count > MaxDataCount)
                {
                    // Dropping from the front keeps the newest draws: with MaxDataCount 1000, 995
                    // existing plus 10 accepted gives 1005 entries, so the five oldest go and the
                    // new first entry then has its PrevData cleared.
                    tempD.RemoveAt(0);
                }
                // 最后得到一个集合
                if (tempD.Count > 0)
                    tempD[0].PrevData = null;
                // The internal list is only cleared and refilled after all parsing and filtering
                // have succeeded.
                _innerDataSource.Clear();
                _innerDataSource.AddRange(tempD);

                RaiseDataChanged();
            }
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="dataString">数据字符串</param>
        /// <param name="dataSplitString1">用于分隔期数和数据的字符串</param>
        /// <param name="dataSplitString2">用于分隔数据之间的字符串</param>
        /// <param name="append">指示是否要将导入的数据添加到原数据后边</param>
        public void ImportData(string dataString, string dataSplitString1, string dataSplitString2, bool append = true)
        {
            lock (this)
            {
                string[] dataString2 = dataString.Split(new char[] { (char)13, (char)10 }, StringSplitOptions.RemoveEmptyEntries);

                LotteryData prevData = null;
                List<LotteryData> alldatas = new List<LotteryData>();
                // This overload reads fixed-width number text laid out by the current lottery:
                // totlen is the length of all numbers plus the separators between them. For 5
                // numbers of width 2 with ",", totlen is 5*2 + 4*1 = 14.
                var ltinfo = CoreApp.Current.CurrentLotteryInfo;
                var totlen = ltinfo.NumberInfos.Count * ltinfo.NumberStringLen + (ltinfo.NumberInfos.Count - 1) * dataSplitString2.Length;

                foreach (var dataStringLine in dataString2)
                {
                    string dataStr = dataStringLine.Trim();
                    // Only the first occurrence of dataSplitString1 splits the term from the
                    // numbers, and the numbers are exactly the totlen characters after it; a line
                    // too short for that makes Substring throw and ends the import.
                    int index = dataStr.IndexOf(dataSplitString1);
                    var dataString3 = dataStr.Substring(index + dataSplitString1.Length, totlen);
                    string[] numberStrings;
                    // With an empty number separator the text is cut into consecutive
                    // NumberStringLen-wide pieces, one per NumberInfos entry; the loop step 1 +
                    // dataSplitString2.Length is then 1.
                    if (dataSplitString2 == "")
                    {
                        numberStrings = new string[ltinfo.NumberInfos.Count];
                        int hsj = 0;
                        for (int i = 0; i < ltinfo.NumberInfos.Count; i += (1 + dataSplitString2.Length))
                        {
                            numberStrings[i] = dataString3.Substring(hsj, ltinfo.NumberStringLen);
                            hsj = hsj + ltinfo.NumberStringLen;
                        }
                    }
                    else
                    {
                        // Otherwise the separator splits the fixed-width text and empty pieces are
                        // dropped, so the count can be lower than NumberInfos.Count.
                        numberStrings = dataString3.Split(new string[] { dataSplitString2 }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    LotteryData newData = new LotteryData(numberStrings.Length, prevData);
                    newData.Term = Convert.ToInt32(dataStr.Substring(0, index));
                    // A line that ends right after the numbers gets the current local time as its
                    // draw time.
                    if (dataStr.Length <= index + dataSplitString1.Length + totlen)
                    {
                        newData.TermDate = DateTime.Now;
                    }
                    else
                    {
                        // The time starts after the numbers plus a second dataSplitString1, the
                        // separator expected between numbers and time, as ExportData writes it.
                        newData.TermDate = Convert.ToDateTime(dataStr.Substring(index + dataSplitString1.Length + dataSplitString1.Length + totlen));
                    }
                    for (int j = 0; j < newData.Data.Length; j++)
                    {
                        newData.Data[j].Value = Convert.ToSingle(numberStrings[j]);
                    }
                    alldatas.Add(newData);
                    prevData = newData;
                }

                List<LotteryData> tempD;
                if (append)
                {
                    tempD = new List<LotteryData>(_innerDataSource);
                    bool first = true;
                    var lkst = tempD.Count == 0 ? null : tempD[tempD.Count - 1];
                    foreach (var item in alldatas)
                    {
                        // Unlike the array overload, acceptance here tests only the term against
                        // LatestDataTerm, not the draw time.
                        if (item.Term > this.LatestDataTerm)
                        {
                            if (first) { item.PrevData = lkst; first = false; }
                            tempD.Add(item);
                        }
                    }
                }
                else
                    tempD = alldatas;

                // 如果数据多于最大数量，删除前边的数据
                while (tempD.Count > MaxDataCount)
                {
                    tempD.RemoveAt(0);
                }
                // 最后得到一个集合
                if (tempD.Count > 0)
                    tempD[0].PrevData = null;
                _innerDataSource.Clear();
                _innerDataSource.AddRange(tempD);

                RaiseDataChanged();
            }
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="dataSplitString1">用于分隔期数和数据的字符串</param>
        /// <param name="dataSplitString2">用于分隔数据之间的字符串</param>
        /// <returns></returns>
        public string ExportData(string dataSplitString1 = "\t", string dataSplitString2 = ",", bool containTime = true)
        {
            // Each draw becomes one CRLF-terminated line: term, dataSplitString1, numbers joined
            // by dataSplitString2, another dataSplitString1, then the time when containTime is
            // true; the second separator is written even without the time.
            StringBuilder result = new StringBuilder();
            var NumberStringLen = CoreApp.Current.CurrentLotteryInfo.NumberStringLen;
            foreach (LotteryData data in DataSource)
            {
                result.Append(data.Term.ToString());
                result.Append(dataSplitString1);
                result.Append(data.Data.ToSplitNumberString(NumberStringLen, dataSplitString2));
                result.Append(dataSplitString1);
                if (containTime)
                {
                    result.Append(data.TermDate.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                result.Append("\r\n");
            }

            return result.ToString();
        }

        #region 数据源操作

        /// <summary>
        /// 添加新的开奖数据
        /// </summary>
        /// <param name="newData">要添加的开奖数据</param>
        /// <returns>操作结果对象</returns>
        public ObjectResult NewData(LotteryData newData)
        {
            lock (this)
            {
                ObjectResult result = new ObjectResult();
                // A term already in the internal list is rejected with Result -1 and nothing
                // changes.
                var tempData = _innerDataSource.Find(x => x.Term == newData.Term);
                if (tempData != null)
                {
                    result.Result = -1;
                    result.Remarks = "同一期数据不能重复添加！";
                    return result;
                }

                LotteryData prevLotteryData = null;
                LotteryData nextLotteryData = null;
                // The scan relies on the list being ascending by term: it remembers the last
                // smaller term and stops at the first larger one. For terms 10, 12, 15 and a new
                // 13, prev is 12 and next is 15, so 13 goes in before 15.
                foreach (var item in _innerDataSource)
                {
                    if (item.Term > newData.Term)
                    {
                        nextLotteryData = item;
                        break;
                    }
                    else if (item.Term < newData.Term)
                        prevLotteryData = item;
                }
                if (prevLotteryData != null)
                    newData.PrevData = prevLotteryData;
                if (nextLotteryData != null)
                    newData.NextData = nextLotteryData;


                // No larger term means the new draw is the newest and is appended; a larger term
                // with no smaller one means it is the oldest and goes to the front.
                if (nextLotteryData == null)
                {
                    _innerDataSource.Add(newData);
                }
                else if (prevLotteryData == null)
                {
                    _innerDataSource.Insert(0, newData);
                }
                else
                {
                    _innerDataSource.Insert(_innerDataSource.IndexOf(nextLotteryData), newData);
                }
                // Adding can exceed the cap, so the oldest entries are dropped, which can remove a
                // draw just inserted at the front.
                while (_innerDataSource.Count > MaxDataCount)
                {
                    _innerDataSource.RemoveAt(0);
                }
                if (_innerDataSource.Count > 0)
                    _innerDataSource[0].PrevData = null;
                RaiseDataChanged(true);

                result.Result = 1;
                result.Remarks = "开奖数据新增成功。";
                return result;
            }
        }

        /// <summary>
        /// 修改开奖数据
        /// </summary>
        /// <param name="newData">要修改的开奖数据(根据这断开奖数据的期号查找对应的开奖数据)</param>
        /// <returns>操作结果对象</returns>
        public ObjectResult EditData(LotteryData newData)
        {
            lock (this)
            {
                ObjectResult result = new ObjectResult();
                var oldData = _innerDataSource.Find(x => x.Term == newData.Term);
                if (oldData == null)
                {
                    result.Result = -1;
                    result.Remarks = "要修改的开奖数据不存在！";
                    return result;
                }
                // Only the number values are copied, by index over the stored draw's count, so
                // newData needs at least that many numbers; the term and draw time stay as stored.
                for (int i = 0; i < oldData.Data.Length; i++)
                {
                    oldData.Data[i].Value = newData.Data[i].Value;
                }
                // The newest term may be unchanged, so the snapshot is rebuilt regardless.
                RaiseDataChanged(true);

                result.Result = 1;
                result.Remarks = "开奖数据修改成功。";
                return result;
            }
        }

        /// <summary>
        /// 删除开奖数据
        /// </summary>
        /// <param name="term">要删除的开奖数据的期号</param>
        /// <returns>操作结果对象</returns>
        public ObjectResult DeleteData(int term)
        {
            lock (this)
            {
                ObjectResult result = new ObjectResult();
                var delData = _innerDataSource.Find(x => x.Term == term);
                if (delData == null)
                {
                    result.Result = -1;
                    result.Remarks = "要删除的开奖数据不存在！";
                    return result;
                }
                // Neighbours are taken by list position: index 0 has no previous entry and the
                // last index has no next one.
                int dataIndex = _innerDataSource.IndexOf(delData);
                LotteryData prevData = null;
                if (dataIndex != 0)
                    prevData = _innerDataSource[dataIndex - 1];
                LotteryData nextData = null;
                if (dataIndex != _innerDataSource.Count - 1)
                    nextData = _innerDataSource[dataIndex + 1];
                //把删除节点前后的数据连接起来
                if (prevData != null)
                {
                    prevData.NextData = nextData;
                }
                else if (nextData != null)
                {
                    nextData.PrevData = prevData;
                }

                // The rebuild is forced because deleting anything but the newest draw leaves the
                // newest term unchanged.
                _innerDataSource.Remove(delData);
                RaiseDataChanged(true);

                result.Result = 1;
                result.Remarks = "开奖数据删除成功。";
                return result;
            }
        }

        /// <summary>
        /// Deletes each listed term in turn with the same neighbour handling as the single-term
        /// overload. Terms not found are skipped silently, and the result is always success with
        /// one forced rebuild at the end, even if nothing was removed.
        /// </summary>
        public ObjectResult DeleteData(List<int> terms)
        {
            lock (this)
            {
                //多次删除
                foreach (var term in terms)
                {
                    var delData = _innerDataSource.Find(x => x.Term == term);
                    if (delData != null)
                    {
                        int dataIndex = _innerDataSource.IndexOf(delData);
                        LotteryData prevData = null;
                        if (dataIndex != 0)
                            prevData = _innerDataSource[dataIndex - 1];
                        LotteryData nextData = null;
                        if (dataIndex != _innerDataSource.Count - 1)
                            nextData = _innerDataSource[dataIndex + 1];
                        //把删除节点前后的数据连接起来
                        if (prevData != null)
                        {
                            prevData.NextData = nextData;
                        }
                        else if (nextData != null)
                        {
                            nextData.PrevData = prevData;
                        }

                        _innerDataSource.Remove(delData);
                    }
                }

                ObjectResult result = new ObjectResult();
                RaiseDataChanged(true);

                result.Result = 1;
                result.Remarks = "开奖数据删除成功。";
                return result;
            }
        }

        #endregion


        /// <summary>
        /// 获取最后分析轨迹数组
        /// </summary>
        /// <param name="startTerm"></param>
        /// <returns></returns>
        public int GetLastSubClycleIndex(int startTerm)
        {

            // Only the last ten terms of DataSource are searched; with ten or fewer entries Skip
            // gets a zero or negative count and keeps them all.
            var lstList = DataSource.Skip(System.Convert.ToInt32(DataSource.Count - 10)).Select(x => x.Term).ToList();
            if (lstList.Count == 0)
                return 1;
            int index = lstList.IndexOf(startTerm);
            if (index == -1)
                return 1;

            // The result counts from the end: among ten terms, startTerm at index 7 gives 10 - 7 +
            // 1 = 4 and the last term gives 2, while a term not found or an empty list gives 1.
            return lstList.Count - index + 1;
        }

        #region 内部方法

        /// <summary>
        /// 从XML数据流中载入彩种数据
        /// </summary>
        /// <param name="dataxml"></param>
        private void LoadXmlDataStream(XElement dataxml)
        {
            LotteryData prevData = null;
            List<XElement> alllst = new List<XElement>();

            //遍历数据
            foreach (var item in dataxml.Elements("row"))
            {
                alllst.Add(item);
            }
            // The draws are sorted by the expect string, not numerically, so this ordering depends on
            // every ID having the same number of digits.
            foreach (var item in alllst.OrderBy(x => x.Attribute("expect").Value))
            {
                // Both '|' and ',' are treated as number separators in opencode.
                string[] indexdata = item.Attribute("opencode").Value.Replace('|', ',').Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                // The number count comes from each row itself, and each draw is linked to the one
                // before it in sorted order.
                LotteryData newData = new LotteryData(indexdata.Length, prevData);
                newData.Term = Convert.ToInt32(item.Attribute("expect").Value);
                newData.TermDate = Convert.ToDateTime(item.Attribute("opentime").Value);
                for (int j = 0; j < newData.Data.Length; j++)
                {
                    newData.Data[j].Value = Convert.ToSingle(indexdata[j]);
                }
                // Rows are appended to the internal list that LoadData cleared; a missing
                // attribute or unparsable value throws out of LoadData with the list partly
                // filled.
                _innerDataSource.Add(newData);
                prevData = newData;
            }
        }

        /// <summary>
        /// 触发数据更新失败事件，Param 的最后一项是失败说明
        /// </summary>
        internal void RaiseDataUpdateError(string remarks)
        {
            // The handler runs through CoreApp.Current.Invoke with the remarks as the event
            // argument; with no subscribers nothing happens.
            CoreApp.Current.Invoke(() =>
                {
                    if (DataUpdateError != null)
                    {
                        DataUpdateError(this, new CSEventArgs(remarks));
                    }
                });
        }

        /// <summary>
        /// 触发数据已改变事件
        /// </summary>
        /// <param name="force">编辑、删除或插入旧数据时为true：最新期号不变也要重建数据源</param>
        private void RaiseDataChanged(bool force = false)
        {
            // Without a running CoreApp nothing is rebuilt or raised, and DataSource keeps its
            // previous contents.
            if (CoreApp.Current == null) return;
            // An empty internal list always resets the snapshot to a new empty list,
            // LatestDataTerm to 0 and TermDate to MinValue, and raises the event even if it was
            // empty before.
            if (_innerDataSource.Count == 0)
            {
                DataSource = new List<LotteryData>();
                LatestDataTerm = 0;
                TermDate = DateTime.MinValue;

                CoreApp.Current.Invoke(() =>
                    {
                        // The sound is played only when something subscribes to DataSourceChanged.
                        if (DataSourceChanged != null)
                        {
                            CoreApp.Current.PlayNewNumbersSound();
                            DataSourceChanged(this, new CSEventArgs());
                        }
                    });
                return;
            }
            //更新数据
            LotteryData prevData = null;
            // The first draw's number count is used for every copy, so all draws must have at
            // least that many numbers.
            int numCount = _innerDataSource[0].Data.Length;
            List<LotteryData> tsts = new List<LotteryData>(_innerDataSource.Count);
            if (_innerDataSource != null)
            {
                // An import rebuilds DataSource only when the newest term changes; new, edited
                // and deleted draws force the rebuild.
                if (force || _innerDataSource[_innerDataSource.Count - 1].Term != this.LatestDataTerm)
                {
                    foreach (var item in _innerDataSource)
                    {

                        // Each entry is copied into a new LotteryData linked to the previous copy,
                        // so DataSource is a separate chain and changing its draws leaves the
                        // internal list alone.
                        LotteryData newData = new LotteryData(numCount, prevData);
                        newData.Term = item.Term;
                        newData.TermDate = item.TermDate;
                        for (int i = 0; i < numCount; i++)
                        {
                            newData.Data[i].Value = item.Data[i].Value;
                        }
                        tsts.Add(newData);
                        prevData = newData;
                    }

                    var newData2 = new LotteryData(prevData.Data.Length, prevData);
                    newData2.Term = System.Convert.ToInt32(CoreApp.Current.CurrentLotteryInfo.GetNextDataTerm(prevData.Term.ToString(), 1));

                    // DataSource is replaced by the new list rather than edited, so code holding
                    // the old list keeps the old snapshot; LatestDataTerm and TermDate come from
                    // the last copied draw.
                    DataSource = tsts;                    
                    LatestDataTerm = prevData.Term;
                    TermDate = prevData.TermDate;

                    CoreApp.Current.Invoke(() =>
                        {
                            if (DataSourceChanged != null)
                            {
                                CoreApp.Current.PlayNewNumbersSound();
                                DataSourceChanged(this, new CSEventArgs());
                            }
                        });
                }
            }
            return;
        }
        #endregion
    }
}
