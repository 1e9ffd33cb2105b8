/*
 * Rounds the value of one child number function to the nearest whole number, with halves going up;
 * NewInstance requires exactly one argument.
 */
using System;

namespace taltanor.DataEngine
{
    class NumberRoundFunction : NumberFunction
    {
        NumberFunction _function;

        public override string Name
        {
            get { return "舍入"; }
        }

        public NumberRoundFunction() { }

        protected NumberRoundFunction(NumberFunction[] args)
        {
            _function = args[0];
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 1)
            {
                throw new DataEngineException(Name + " 参数错误");
            }

            return new NumberRoundFunction(args);
        }


        protected override float ComputeData()
        {
            float data = _function.GetData();

            // NaN is passed through unchanged instead of being rounded.
            if (float.IsNaN(data))
            {
                return data;
            }
            else
            {
                // Halves round toward positive infinity. 2.5 has floor 2 and is not below 2.5, so
                // Ceiling gives 3; -2.5 has floor -3 and gives -2; 2.4 stays at 2; a whole 3 stays
                // 3.
                float bottom = (float)Math.Floor(data);
                if (data < bottom + 0.5)
                {
                    return bottom;
                }
                else
                {
                    return (float)Math.Ceiling(data);
                }
            }
        }

        protected override void InnerResteData()
        {
            _function.ResetData();
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
