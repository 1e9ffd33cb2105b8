/*
 * Wraps exactly one child expression and yields the absolute value of its result. Reset passes
 * through to that child, and text output is not supported.
 */
using System;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 绝对值
    /// </summary>
    internal class NumberAbsFunction : NumberFunction
    {
        private NumberFunction _function;

        public override string Name
        {
            get { return "绝对值"; }
        }

        public NumberAbsFunction()
            : base()
        {

        }

        protected NumberAbsFunction(NumberFunction[] args)
        {
            this._function = args[0];
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // Any count other than one throws a DataEngineException naming this function.
            if (args.Length != 1)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberAbsFunction(args);
        }

        protected override float ComputeData()
        {
            // For example, -2.5 gives 2.5, and NaN stays NaN.
            return Math.Abs(this._function.GetData());
        }

        protected override void InnerResteData()
        {
            this._function.ResetData();
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
