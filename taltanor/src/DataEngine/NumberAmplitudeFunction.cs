/*
 * Norm function 振幅: after NewInstance checks for exactly two arguments, ComputeData returns the
 * absolute difference between the first argument's value and TopNum. For example, 7 against a
 * TopNum of 3 gives 4.
 */
using System;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 振幅
    /// 两个参数：振幅(数值, 列号)，列号为一位数字常量，
    /// 返回数值与上一期同列号码（TopNum，由 MultNumberFunctionHelper 赋值）之差的绝对值
    /// </summary>
    internal class NumberAmplitudeFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "振幅"; }
        }

        public NumberAmplitudeFunction()
            : base()
        {

        }

        protected NumberAmplitudeFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberAmplitudeFunction(args);
        }

        protected override float ComputeData()
        {
            // Only the first argument is read here; the second is held and reset but not
            // evaluated.
            return Math.Abs(_functions[0].GetData() - TopNum);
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
            // This function has no text form, and asking for one throws NotSupportedException.
            throw new System.NotSupportedException();
        }
    }
}
