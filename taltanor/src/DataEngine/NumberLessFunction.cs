/*
 * Yields 1 only when its two or more arguments strictly increase from left to right, and 0
 * otherwise. Instances come from NewInstance on the registered prototype, and ComputeData reads
 * the children in order.
 */
namespace taltanor.DataEngine
{
    //////<summary>
    /////// 小于函数
    ////// 接收多个参数
    /////// x1 < x2 < x3 < x4 < ... < xn 返回 1
    /////// x1 >= x2 >= x3 >= x4 >= ... >= xn 返回 0
    ////// </summary>
    internal class NumberLessFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "小于"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberLessFunction()
        {
        }

        protected NumberLessFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                // Fewer than two arguments throws; the parser's catch then adds the call's text to
                // the error.
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberLessFunction(args);
        }

        protected override float ComputeData()
        {
            float last = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                // Each argument is compared with the one before it.
                float current = _functions[i].GetData();
                // Equal neighbours fail here: 小于(1,2,2) returns 0 at 2 >= 2, while (1,2,3) returns
                // 1. A NaN fails every comparison, so it never ends the chain.
                if (last >= current)
                {
                    return 0;
                }
                last = current;
            }
            return 1;
        }

        protected override void InnerResteData()
        {
            // Resets every child, including any not read after an early return.
            foreach (var item in _functions)
            {
                item.ResetData();
            }
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
