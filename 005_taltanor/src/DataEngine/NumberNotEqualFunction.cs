namespace taltanor.DataEngine
{
    //////<summary>
    /////// 不等于函数
    ////// 接收多个参数
    /////// x1 != x2 != x3 != x4 != ... != xn 返回 1
    /////// x1 = x2 = x3 = x4 = ... = xn 返回 0
    ////// </summary>
    internal class NumberNotEqualFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "不等于"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberNotEqualFunction()
        {
        }

        protected NumberNotEqualFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberNotEqualFunction(args);
        }

        protected override float ComputeData()
        {
            float last = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                // A NaN first argument never compares equal, so the result is then 1.
                if (last == _functions[i].GetData())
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
