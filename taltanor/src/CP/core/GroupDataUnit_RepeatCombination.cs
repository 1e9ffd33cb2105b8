/*
 * Steps through non-decreasing value sequences in a shared byte array, with one linked unit per
 * position. A unit raises its value and resets each later unit to its left neighbour's value, or
 * carries to Prev at MaxValue; a group's first unit restarts at MinValue.
 */
using taltanor.CP.app;

namespace taltanor.CP.core
{
    /// <summary>
    /// 可重复组合单元
    /// 排在高位的数字，数值必然小于或等于排在低位的数字
    /// 组间，排在低位组的所有数字必然大于或等于高位组的所有数字
    /// </summary>
    public class GroupDataUnit_RepeatCombination
    {
        byte[] _data;
        int _index;
        NumberDuring _dataDuring;
        bool _isGroupFirst;

        public GroupDataUnit_RepeatCombination Prev { get; set; }
        public GroupDataUnit_RepeatCombination Next { get; set; }

        public GroupDataUnit_RepeatCombination(byte[] data, int index, NumberDuring dataDuring, bool isGroupFirst)
        {
            _data = data;
            _index = index;
            _dataDuring = dataDuring;
            _isGroupFirst = isGroupFirst;
        }

        public void InitData()
        {
            if (Prev != null) { Prev.InitData(); return; }

            GoNextData_B();
        }

        public bool GoNextData()
        {
            if (_data[_index] < _dataDuring.MaxValue)
            {
                _data[_index]++;
                // Example with values 1..3 and two positions: 1.3 carries, the first unit becomes
                // 2, and the second is reset to 2, giving 2.2.
                return (Next == null) ? true : Next.GoNextData_B();
            }

            return (Prev == null) ? false : Prev.GoNextData();
        }

        private bool GoNextData_B()
        {
            if (_isGroupFirst) { _data[_index] = _dataDuring.MinValue; }
            else { _data[_index] = _data[_index-1]; }

            return (Next == null) ? true : Next.GoNextData_B();
        }
    }
}
