using System;
using taltanor.CP.app;

namespace taltanor.CP.core
{
    /// <summary>
    /// 不可重复组合单元
    /// 排在高位的数字，数值必然小于排在低位的数字
    /// 组间，排在低位组的所有数字必然大于高位组的所有数字
    /// </summary>
    public class GroupDataUnit_DistrinctCombination
    {
        byte[] _data;
        int _index;
        NumberDuring _dataDuring;
        bool _isGroupFirst;

        public GroupDataUnit_DistrinctCombination Prev { get; set; }
        public GroupDataUnit_DistrinctCombination Next { get; set; }

        public GroupDataUnit_DistrinctCombination(byte[] data, int index, NumberDuring dataDuring, bool isGroupFirst)
        {
            _data = data;
            _index = index;
            _dataDuring = dataDuring;
            _isGroupFirst = isGroupFirst;
        }

        /// <summary>
        /// Resets the whole chain from its head; only the head unit runs GoNextData_B, which then
        /// fills every later position in order.
        /// </summary>
        public void InitData()
        {
            if (Prev != null) { Prev.InitData(); return; }
            
            GoNextData_B();
        }

        /// <summary>
        /// Advances this position and resets all later ones to their lowest allowed value; when
        /// this position is at MaxValue it carries into Prev. Returns false only once the head is
        /// exhausted.
        /// </summary>
        public bool GoNextData()
        {
            if (_data[_index] < _dataDuring.MaxValue)
            {
                _data[_index]++;
                return (Next == null) ? true : Next.GoNextData_B() || GoNextData();
            }

            return (Prev == null) ? false : Prev.GoNextData();
        }

        private bool GoNextData_B()
        {
            // A group's first position restarts at MinValue; later positions start one above their
            // left neighbour, which keeps values strictly rising within a group. A start above
            // MaxValue returns false, so the caller advances again.
            if (_isGroupFirst) { _data[_index] = _dataDuring.MinValue; }
            else { _data[_index] = Convert.ToByte(_data[_index - 1] + 1); }
            if (_data[_index] > _dataDuring.MaxValue) { return false; }
            
            return (Next == null) ? true : Next.GoNextData_B();
        }
    }
}
