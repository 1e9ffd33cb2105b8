/*
 * Holds one drawn term as an array of DataVector values and keeps terms in a doubly linked chain.
 * The PrevData and NextData setters call each other, so linking either side also sets the reverse
 * link, wires each vector to the vector at the same index in the neighbour, and detaches the
 * neighbour that was replaced. DataString renders the numbers with the client's separators and the
 * current lottery's number groups.
 */
using taltanor.DataEngine;
using System;
using System.Linq;
using System.Text;

namespace taltanor.CP.app
{
    public class LotteryData
    {
        public int Term { get; set; }
        public DateTime TermDate { get; set; }
        public DataVector[] Data { get; private set; }

        private LotteryData _prevData;
        public LotteryData PrevData
        {
            get { return _prevData; }
            set
            {
                // The equality check ends the mutual recursion: prev.NextData = this calls back
                // into this setter with the same value and returns here.
                if (_prevData == value) return;
                var oldValue = _prevData;
                _prevData = value;
                if (_prevData != null)
                {
                    // The neighbour needs at least as many vectors as this term, since vectors are
                    // paired by index.
                    for (int i = 0; i < Data.Length; i++)
                    {
                        Data[i].PrevDataVector = _prevData.Data[i];
                    }
                    // This runs the neighbour's NextData setter, which also detaches whatever term
                    // was its next before.
                    _prevData.NextData = this;
                }
                else
                {
                    for (int i = 0; i < Data.Length; i++)
                    {
                        Data[i].PrevDataVector = null;
                    }
                }
                // Example: if C.PrevData was A and becomes B, A.NextData is cleared here, which
                // nulls A's NextDataVector links; A's setter then finds C.PrevData is B, not A,
                // and stops.
                if (oldValue != null && oldValue.NextData == this)
                    oldValue.NextData = null;
            }
        }
        private LotteryData _nextData;
        public LotteryData NextData
        {
            get { return _nextData; }
            set
            {
                if (_nextData == value) return;
                var oldValue = _nextData;
                _nextData = value;
                if (_nextData != null)
                {
                    for (int i = 0; i < Data.Length; i++)
                    {
                        Data[i].NextDataVector = _nextData.Data[i];
                    }
                    _nextData.PrevData = this;
                }
                else
                {
                    for (int i = 0; i < Data.Length; i++)
                    {
                        Data[i].NextDataVector = null;
                    }
                }
                if (oldValue != null && oldValue.PrevData == this)
                    oldValue.PrevData = null;
            }
        }
        public string DataString
        {
            get
            {
                if (Data == null)
                    return "";
                // Empty separators fall back to a space, so the later != "" checks always pass and
                // the trailing separator is always trimmed.
                string zhsplit = CoreApp.Current.CurrentClient.ZHSplit;
                if (zhsplit == "")
                    zhsplit = " ";
                string zfhsplit = CoreApp.Current.CurrentClient.ZFHSplit;
                if (zfhsplit == "")
                    zfhsplit = " ";
                string splitChar = CoreApp.Current.CurrentClient.FHSplit;
                if (splitChar == "")
                    splitChar = " ";
                var sb = new StringBuilder();
                // Any group count other than one or two yields an empty string.
                if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 1)
                {
                    foreach (var item in Data)
                    {
                        // Pads whatever DataVector.ToString returns with leading zeros to
                        // NumberStringLen; the two-group branches instead cast Value to int and
                        // format with "D" plus that length.
                        sb.Append(item.ToString().PadLeft(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, '0'));
                        sb.Append(zhsplit);
                    }
                    if (zhsplit != "")
                        sb.Remove(sb.Length - zhsplit.Length, zhsplit.Length);
                }
                else if (CoreApp.Current.CurrentLotteryInfo.NumberGroups.Count == 2)
                {
                    var groups = CoreApp.Current.CurrentLotteryInfo.NumberGroups.Values.ToList();
                    // Groups are taken in dictionary order and the second one decides the layout.
                    // Example with NumberStringLen 2, groups {0..4} and {5,6}, ZHSplit ",",
                    // ZFHSplit "+", FHSplit " ": values 3,11,20,25,33,4,9 give "03,11,20,25,33+04
                    // 09"; with one index in the second group only that number follows the "+".
                    if (CoreApp.Current.CurrentLotteryInfo.NumberGroups[CoreApp.Current.CurrentLotteryInfo.NumberGroups.Keys.ToList()[1]].Count <= 1)
                    {
                        foreach (var eg0 in groups[0])
                        {
                            sb.Append(((int)Data[eg0].Value).ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
                            sb.Append(zhsplit);
                        }
                        if (zhsplit != "")
                            sb.Remove(sb.Length - zhsplit.Length, zhsplit.Length);
                        sb.Append(zfhsplit);
                        sb.Append(((int)Data[groups[1][0]].Value).ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
                    }
                    else
                    {
                        foreach (var eg0 in groups[0])
                        {
                            sb.Append(((int)Data[eg0].Value).ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
                            sb.Append(zhsplit);
                        }
                        if (zhsplit != "")
                            sb.Remove(sb.Length - zhsplit.Length, zhsplit.Length);
                        sb.Append(zfhsplit);
                        foreach (var eg0 in groups[1])
                        {
                            sb.Append(((int)Data[eg0].Value).ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
                            sb.Append(splitChar);
                        }
                        if (splitChar != "")
                            sb.Remove(sb.Length - splitChar.Length, splitChar.Length);
                    }
                }
                return sb.ToString();
            }
        }
        public LotteryData(int dataNum, LotteryData prevData)
        {
            Data = new DataVector[dataNum];
            for (int i = 0; i < dataNum; i++)
            {
                Data[i] = new DataVector();
            }
            // Goes through the setter so the new vectors are linked to prevData's vectors;
            // prevData may be null.
            PrevData = prevData;
        }
        public override string ToString()
        {
            // For example "15 | 03,11,20".
            return Term + " | " + DataString;
        }
    }
}
