/*
 * Measures how the results of exactly four or five children repeat and returns a pattern code. Any
 * other number of children gives 0. Reset reaches every child, and text output is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 多类型
    /// </summary>
    internal class NumberTypeFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "多类型"; }
        }

        public NumberTypeFunction()
            : base()
        {

        }

        protected NumberTypeFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberTypeFunction(args);
        }

        protected override float ComputeData()
        {
            // targetdata keeps every value in order, while list keeps each distinct value once in
            // first-seen order. So list.Count is the number of distinct values and the Where
            // counts give how often each occurs.
            List<float> list = new List<float>();
            List<float> targetdata = new List<float>();

            foreach (NumberFunction function in _functions)
            {
                var value = function.GetData();
                targetdata.Add(value);
                if (!list.Contains(value))
                    list.Add(value);
            }
            // Codes for five values: all equal gives 1, four of one value 2, three plus two 3,
            // three plus two singles 4, two pairs plus a single 5, four distinct values 6, and
            // five distinct values 7. For example, 1, 1, 1, 2, 2 gives list [1, 2] with counts 3
            // and 2, and so 3.
            if (targetdata.Count == 5)
            {
                if (list.Count == 1)
                    return 1;
                // && binds tighter than ||, so this reads as either two distinct values with
                // list[0] occurring four times, or list[1] occurring four times.
                if (list.Count == 2&& targetdata.Where(t=>t==list[0]).Count() == 4 || targetdata.Where(t => t == list[1]).Count() == 4)
                    return 2;

                if (list.Count == 2 && (targetdata.Where(t => t == list[0]).Count() == 3 && targetdata.Where(t => t == list[1]).Count() == 2
                    || targetdata.Where(t => t == list[1]).Count() == 3 && targetdata.Where(t => t == list[0]).Count() == 2))
                    return 3;

                // Each of the three distinct values is tried as the one that occurs three times.
                // For example, 7, 7, 2, 7, 5 gives three 7s, one 2 and one 5, and so 4.
                if (list.Count == 3 && (targetdata.Where(t => t == list[0]).Count() == 3 && targetdata.Where(t => t == list[1]).Count() == 1 && targetdata.Where(t => t == list[2]).Count() == 1
                    || targetdata.Where(t => t == list[1]).Count() == 3 && targetdata.Where(t => t == list[0]).Count() == 1 && targetdata.Where(t => t == list[2]).Count() == 1
                    || targetdata.Where(t => t == list[2]).Count() == 3 && targetdata.Where(t => t == list[0]).Count() == 1 && targetdata.Where(t => t == list[1]).Count() == 1
                    ))
                    return 4;

                // Each of the three values is tried as the single, with the other two forming
                // pairs. For example, 1, 1, 2, 2, 3 gives 5.
                if (list.Count == 3 && (targetdata.Where(t => t == list[0]).Count() == 2 && targetdata.Where(t => t == list[1]).Count() == 2 && targetdata.Where(t => t == list[2]).Count() == 1
                    ||
                    targetdata.Where(t => t == list[1]).Count() == 2 && targetdata.Where(t => t == list[2]).Count() == 2 && targetdata.Where(t => t == list[0]).Count() == 1
                    ||
                    targetdata.Where(t => t == list[2]).Count() == 2 && targetdata.Where(t => t == list[0]).Count() == 2 && targetdata.Where(t => t == list[1]).Count() == 1
                    ))
                    return 5;
                 // Four distinct values among five means exactly one value repeats, once.
                 if (list.Count == 4)
                    return 6;
                 if (list.Count == 5)
                    return 7;

            }
            else if(targetdata.Count == 4)
            {
                // Codes for four values: all equal gives 1, three plus one 2, two pairs 3, three
                // distinct values 4, and four distinct values 5. For example, 4, 4, 9, 9 gives 3.
                if (list.Count == 1)
                    return 1;
                if (list.Count == 2 
                    && (targetdata.Where(t => t == list[0]).Count() == 3 && targetdata.Where(t => t == list[1]).Count() == 1
                    || targetdata.Where(t => t == list[1]).Count() == 3 && targetdata.Where(t => t == list[0]).Count() == 1))
                    return 2;
                if (list.Count == 2 && targetdata.Where(t => t == list[0]).Count() == 2 && targetdata.Where(t => t == list[1]).Count() == 2)
                    return 3;
                if (list.Count == 3)
                    return 4;
                if (list.Count == 4)
                    return 5;
            }
            // Reached for any other number of children and for four- or five-value cases that
            // match none of the checks above.
            return 0;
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
