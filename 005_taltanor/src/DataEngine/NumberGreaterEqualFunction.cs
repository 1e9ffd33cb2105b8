namespace taltanor.DataEngine
{
    //////<summary>
    /////// 大等于函数
    ////// 接收多个参数
    /////// x1 >= x2 >= x3 >= x4 >= ... >= xn 返回 1
    /////// x1 < x2 < x3 < x4 < ... < xn 返回 0
    ////// </summary>
    internal class NumberGreaterEqualFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "大等于"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberGreaterEqualFunction()
        {
        }

        protected NumberGreaterEqualFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberGreaterEqualFunction(args);
        }

        protected override float ComputeData()
        {
            // Never updated in the loop; every argument is compared with the first one.
            float last = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                if (last < _functions[i].GetData())
                {
                    return 0;
                }
            }
            return 1;
        }

        protected override void InnerResteData()
        {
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
