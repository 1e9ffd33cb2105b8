namespace taltanor.DataEngine
{
    //////<summary>
    /////// 不在函数
    ////// 接收多个参数
    /////// x1 != x2 并 x1 != x3 并 x1 != x4 并 ... 并 x1 != xn 返回 1
    /////// x1 = x2 或者 x1 = x3 或者 x1 = x4 或 ... 或者 x1 = xn 返回 0
    ////// </summary>
    internal class NumberNotInFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "不在"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberNotInFunction()
        {
        }

        protected NumberNotInFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberNotInFunction(args);
        }

        protected override float ComputeData()
        {
            float left = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                // NaN never compares equal, so a NaN first argument always yields 1.
                if (left == _functions[i].GetData())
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
