/*
 * Counts like an odometer through every value sequence in a shared byte array, with one linked
 * unit per position. The unit called steps up; at MaxValue it falls back to MinValue and carries
 * to Prev.
 */
using taltanor.CP.app;

namespace taltanor.CP.core
{
    /// <summary>
    /// 可重复排列单元
    /// 各层之间无排序关系要求，可按任意高低位组合
    /// 例：从1.2.3.4中选两个数可重复排列：其组合为：1.1   1.2   1.3   1.4   2.1   2.2   2.3   2.4   3.1   3.2   3.3   3.4   4.1   4.2   4.3   4.4   共16组
    /// </summary>
    public class GroupDataUnit_RepeatPermutation
    {
        byte[] _data;
        int _index;
        NumberDuring _dataDuring;
        bool _isGroupFirst;

        public GroupDataUnit_RepeatPermutation Prev { get; set; }
        public GroupDataUnit_RepeatPermutation Next { get; set; }

        public GroupDataUnit_RepeatPermutation(byte[] data, int index, NumberDuring dataDuring, bool isGroupFirst)
        {
            _data = data;
            _index = index;
            _dataDuring = dataDuring;
            _isGroupFirst = isGroupFirst;
        }

        // 初始化并清零
        public void InitData()
        {
            _data[_index] = _dataDuring.MinValue;
            if (Prev != null) { Prev.InitData(); }
        }
        
        public bool GoNextData()
        {
            if (_data[_index] < _dataDuring.MaxValue) { _data[_index]++; return true; }
            
            // The head unit at MaxValue returns false and keeps its value, which ends the
            // sequence; inner units reset before they carry.
            if (Prev == null) { return false; }
            _data[_index] = _dataDuring.MinValue; return Prev.GoNextData();
        }
    }
}
