/*
 * Norm function 中间 for four or five arguments: ComputeData starts from 44 or 55 and appends each
 * argument's value as a decimal digit in argument order, so the leading digits show how many
 * positions were used.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 中间
    /// 四星或五星的中间号：按参数顺序把号码写在 44（四个）或 55（五个）之后，
    /// 如 1,2,3,2 为 441232，由"在"判断某号码是否为中间号（在中间位置且不在首尾位置）
    /// </summary>
    internal class NumberMiddleFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "中间"; }
        }

        public NumberMiddleFunction()
            : base()
        {

        }

        protected NumberMiddleFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 4 && args.Length != 5)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberMiddleFunction(args);
        }

        protected override float ComputeData()
        {
            // Five arguments 1,2,3,4,5 trace as 55, 551, 5512, 55123, 551234, 5512345. That stays
            // below 2^24, so with single digits a float holds it exactly.
            float result = _functions.Length == 4 ? 44 : 55;
            foreach (NumberFunction function in _functions)
            {
                result = result * 10 + function.GetData();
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
