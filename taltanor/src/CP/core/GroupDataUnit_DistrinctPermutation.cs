/*
 * Steps through arrangements of distinct values held in a shared byte array, with one linked unit
 * per position. Units of one group share their first unit's mark table, so no value repeats inside
 * a group. A unit moves to its next free higher value and refills the units after it. When no such
 * value is left, it carries to Prev.
 */
using System;
using taltanor.CP.app;

namespace taltanor.CP.core
{
    /// <summary>
    /// 不可重复排列单元
    /// 各层之间无排序关系要求，可按任意高低位组合
    /// 例：从1.2.3.4中选两个数无重复排列：其组合为：1.2   1.3   1.4   2.1   2.3   2.4   3.1   3.2   3.4   4.1   4.2   4.3 共12组
    /// </summary>
    public class GroupDataUnit_DistrinctPermutation
    {
        byte[] _data;
        /// <summary>
        /// The table is indexed by value minus MinValue. A slot holds its own value while free and
        /// 255 while a unit holds it.
        /// </summary>
        byte[] _dataMark;
        int _index;
        NumberDuring _dataDuring;
        bool _isGroupFirst;

        public GroupDataUnit_DistrinctPermutation Prev { get; set; }
        public GroupDataUnit_DistrinctPermutation Next { get; set; }

        public GroupDataUnit_DistrinctPermutation(byte[] data, int index, NumberDuring dataDuring, bool isGroupFirst)
        {
            _data = data;
            _index = index;
            _dataDuring = dataDuring;
            _isGroupFirst = isGroupFirst;
        }

        public void InitData()
        {
            // Prev units run first, so each group's table exists before that group's later units
            // take values from it.
            if (Prev != null) { Prev.InitData(); }

            if (_isGroupFirst)
            {
                _dataMark = new byte[_dataDuring.MaxValue - _dataDuring.MinValue + 1];
                for (int i = 0; i < _dataMark.Length; i++) { _dataMark[i] = (byte)(_dataDuring.MinValue + i); }
                _data[_index] = _dataDuring.MinValue;
                _dataMark[0] = 255;
                if (Next != null) { Next.InitData(_dataMark); }
            }
        }

        private void InitData(byte[] dataMark)
        {
            if (!_isGroupFirst)
            {
                _dataMark = dataMark;
                _data[_index] = Convert.ToByte(_data[_index - 1] + 1);
                _dataMark[_data[_index] - _dataDuring.MinValue] = 255;
                if (Next != null) { Next.InitData(dataMark); }
            }
        }

        /// <summary>
        /// Example with values 1..4 and two positions: from 1.4 the last unit frees 4, finds no
        /// higher free value and carries. The first unit frees 1 and takes 2, and the last unit
        /// then takes the lowest free value, 1, giving 2.1.
        /// </summary>
        public bool GoNextData()
        {
            byte curVal = _data[_index];
            _dataMark[curVal - _dataDuring.MinValue] = curVal;
            for (int i = (curVal - _dataDuring.MinValue + 1); i < _dataMark.Length; i++)
            {
                if (_dataMark[i] != 255)
                {
                    _data[_index] = _dataMark[i];
                    _dataMark[i] = 255;
                    return (Next == null) ? true : Next.GoNextData_B();
                }
            }
            
            return (Prev == null) ? false : Prev.GoNextData();
        }

        private bool GoNextData_B()
        {
            if (_isGroupFirst)
            {
                _data[_index] = _dataDuring.MinValue;
                _dataMark[0] = 255;
                return (Next == null) ? true : Next.GoNextData_B();
            }
            else
            {
                for (int i = 0; i < _dataMark.Length; i++)
                {
                    if (_dataMark[i] != 255)
                    {
                        _data[_index] = _dataMark[i];
                        _dataMark[i] = 255;
                        return (Next == null) ? true : Next.GoNextData_B();
                    }
                }
            }

            return false;
        }
    }
}
