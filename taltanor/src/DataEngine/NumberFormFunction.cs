/*
 * Norm function 形态 over exactly three arguments: ComputeData counts the distinct argument values,
 * so the result is 1, 2 or 3, and InnerResteData passes the reset to every argument.
 */
using System.Collections.Generic;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 形态
    /// 三个号码的形态：1 豹子（三个相同），2 组三（两个相同），3 组六（各不相同）
    /// </summary>
    internal class NumberFormFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "形态"; }
        }

        public NumberFormFunction()
            : base()
        {

        }

        protected NumberFormFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 3)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberFormFunction(args);
        }

        protected override float ComputeData()
        {
            // The distinct count uses exact float equality: 5,5,5 gives 1, 5,2,5 gives 2, and
            // 1,2,3 gives 3.
            List<float> list = new List<float>();
            foreach (NumberFunction function in _functions)
            {
                var value = function.GetData();
                if (!list.Contains(value))
                    list.Add(value);
            }
            return list.Count;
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
            // There is no text form; requesting one throws NotSupportedException.
            throw new System.NotSupportedException();
        }
    }
}
