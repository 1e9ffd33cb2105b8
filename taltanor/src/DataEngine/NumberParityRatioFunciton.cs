/*
 * Norm function 奇偶比 for two or more arguments: ComputeData counts how many argument values leave a
 * remainder of exactly 1 when divided by 2. The even count is therefore the argument count minus
 * the result.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 奇偶比
    /// 返回参数中奇数的个数，如 1,2,3 为 2（奇偶比 2:1）
    /// </summary>
    internal class NumberParityRatioFunciton : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get
            {
                return "奇偶比";
            }
        }


        public NumberParityRatioFunciton()
            : base()
        {

        }

        protected NumberParityRatioFunciton(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberParityRatioFunciton(args);
        }

        protected override float ComputeData()
        {
            float result = 0;
            foreach (NumberFunction item in _functions)
            {
                // For example, 1,2,3 gives 2 (ratio 2:1). NaN and fractional values such as 1.5
                // are not counted as odd.
                if (item.GetData() % 2 == 1)
                {
                    result++;
                }
            }
            return result;
        }

        protected override void InnerResteData()
        {
            foreach (NumberFunction function in _functions)
            {
                function.ResetData();
            }
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
