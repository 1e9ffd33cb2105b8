/*
 * Turns expression text into a tree of NumberFunction nodes and evaluates that tree. A static
 * registry, filled once by the static constructor, maps each function name to a prototype
 * instance. CreateFunction trims the text and tries, in order, a numeric constant, a variable
 * reference, a named norm and finally a call of the form name(args), recursing into each argument.
 * Every variable and call node built during one parse is recorded in a shared map under a
 * canonical key, so a repeated subexpression becomes a NumberMapFunction that reads the first node
 * rather than a second copy. Evaluation stores each node's result in _data until ResetData sets it
 * back to NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 数值型函数
    /// 函数的基类，所有自定义元数据函数的父类。
    /// </summary>
    public abstract class NumberFunction
    {
        #region 函数注册

        /// <summary>
        /// Registry keyed by Name. It is written by the static constructor and RegisterFunction,
        /// and TryGetCommonNumberFunction reads it to find the prototype for a call.
        /// </summary>
        private static Dictionary<string, NumberFunction> _functions;

        /// <summary>
        /// Runs once before the first use of the type. Each instance registered here is a prototype
        /// built with the parameterless constructor, so its argument fields stay null; it is only
        /// used to call NewInstance, which builds configured nodes. If two prototypes share a Name,
        /// Dictionary.Add throws and type initialization fails.
        /// </summary>
        static NumberFunction()
        {
            _functions = new Dictionary<string, NumberFunction>();

            //注册自定义的函数
            RegisterFunction(new NumberAdditionFunction());
            RegisterFunction(new NumberSubtractionFunction());
            RegisterFunction(new NumberMultiplicationFunction());
            RegisterFunction(new NumberDivisionFunction());


            RegisterFunction(new NumberModularFunction());

            RegisterFunction(new NumberIntFunction());
            RegisterFunction(new NumberRoundFunction());
            RegisterFunction(new NumberAbsFunction());



            RegisterFunction(new NumberMaxFunction());
            RegisterFunction(new NumberMinFunction());

            RegisterFunction(new NumberNoRepeateCountFunction());

            RegisterFunction(new NumberSpanFunction());
            RegisterFunction(new NumberZhiHeFunction());
            RegisterFunction(new NumberHSFunction());
            RegisterFunction(new NumberLianhaoFunction());
            RegisterFunction(new NumberShunziFunction());
            RegisterFunction(new NumberDaoshunFunction());
            RegisterFunction(new NumberDuringFunction());


            RegisterFunction(new NumberAndFunction());
            RegisterFunction(new NumberEqualFunction());
            RegisterFunction(new NumberGreaterEqualFunction());
            RegisterFunction(new NumberGreaterFunction());
            RegisterFunction(new NumberInFunction());
            RegisterFunction(new NumberLessEqualFunction());
            RegisterFunction(new NumberLessFunction());
            RegisterFunction(new NumberNotEqualFunction());
            RegisterFunction(new NumberNotFunction());
            RegisterFunction(new NumberNotInFunction());
            RegisterFunction(new NumberOrFunction());

            RegisterFunction(new NumberAmplitudeFunction());
            RegisterFunction(new NumberSizeFunction());
            RegisterFunction(new NumberParityFunction());
            RegisterFunction(new NumberQualitativelyFunction());

            RegisterFunction(new NumberSizeRatioFunction());
            RegisterFunction(new NumberQualityRatioFunction());
            RegisterFunction(new NumberParityRatioFunciton());

            RegisterFunction(new NumberValueFunction());
            RegisterFunction(new NumberGroupFunction());
            RegisterFunction(new NumberTwo012Function());


            RegisterFunction(new NumberSizeMoreFunction());
            RegisterFunction(new NumberFormFunction());

            RegisterFunction(new NumberTypeFunction());

            RegisterFunction(new NumberMiddleFunction());

        }

        /// <summary>
        /// 注册函数
        /// </summary>
        /// <param name="function"></param>
        public static void RegisterFunction(NumberFunction function)
        {
            // Name is the lookup key, so a second function with an existing Name makes Add throw.
            // The registry is static, so a function added here can be used by every later parse.
            _functions.Add(function.Name, function);
        }

        /// <summary>
        /// 获取所有已注册的函数
        /// </summary>
        /// <returns></returns>
        public static List<NumberFunction> GetFunctions()
        {
            // The caller gets a new list, so changing it leaves the registry alone, but the
            // prototype objects in it are the registered ones.
            return new List<NumberFunction>(_functions.Values);
        }

        #endregion

        #region 工厂

        /// <summary>
        /// 创建一个函数计算实例（以下类似）
        /// </summary>
        /// <param name="metadata">元数据</param>
        /// <param name="variables">数据变量</param>
        /// <param name="existingNorms">已定义的指标</param>
        /// <param name="existingFunctions">已创建的函数</param>
        /// <returns></returns>
        public static NumberFunction CreateFunction(string metadata, DataVariable[] variables, Dictionary<string, string> existingNorms, Dictionary<string, NumberFunction> existingFunctions = null)
        {
            // Builds a name-to-variable lookup for the parsers. A duplicate variable Name makes
            // Add throw.
            Dictionary<string, DataVariable> dic = new Dictionary<string, DataVariable>(variables.Length);
            for (int i = 0; i < variables.Length; i++)
            {
                DataVariable item = variables[i];
                dic.Add(item.Name, item);
            }
            // Passing existingFunctions lets several parses share nodes. With null, the private
            // overload starts an empty map, so sharing covers only this one tree.
            return CreateFunction(metadata, dic, existingNorms, existingFunctions);
        }

        private static NumberFunction CreateFunction(string metadata, Dictionary<string, DataVariable> variables, Dictionary<string, string> existingNorms, Dictionary<string, NumberFunction> existingFunctions = null)
        {
            // A fresh map here limits node sharing to the tree being built. Recursive calls pass
            // the same map down.
            if (existingFunctions == null)
            {
                existingFunctions = new Dictionary<string, NumberFunction>();
            }
            // Trimming at every level makes " a " and "a" resolve the same way, including
            // arguments that ParseParameters leaves untrimmed.
            metadata = metadata.Trim();

            // Order decides meaning: text that parses as a float is always a constant, even if a
            // variable or norm has that name, and a variable name wins over a norm name. Only the
            // last step throws; the others return null to pass the text on.
            NumberFunction function = TryGetNumberConstFunction(metadata);
            if (function != null) return function;

            function = TryGetNumberVariableFunction(metadata, variables, existingFunctions);
            if (function != null) return function;

            function = TryGetNormVariableFunction(metadata, variables, existingNorms, existingFunctions);
            if (function != null) return function;

            function = TryGetCommonNumberFunction(metadata, variables, existingNorms, existingFunctions);
            return function;
        }

        private static NumberFunction TryGetNumberConstFunction(string metadata)
        {
            float value;
            // Constants are not recorded in existingFunctions, so each occurrence gets its own
            // node. Metadata comes from value.ToString(), so "3.50" is keyed as "3.5".
            if (float.TryParse(metadata, out value))
            {
                return new NumberConstFunction(value) { Metadata = value.ToString() };
            }
            return null;
        }

        private static NumberFunction TryGetNumberVariableFunction(string metadata, Dictionary<string, DataVariable> variables, Dictionary<string, NumberFunction> existingFunctions)
        {
            // Accepts a bare variable name, name[n] or name[m,n]. A bare name is treated like
            // name[0,0].
            int ibegin = metadata.IndexOf("[");
            if (ibegin == -1)
            {
                if (variables.ContainsKey(metadata))
                {
                    string key = metadata + "[0,0]";
                    NumberFunction function;
                    // The first occurrence of a key becomes the real variable node and is stored.
                    // Later occurrences are wrapped in NumberMapFunction, so the value is computed
                    // once per row and then read.
                    if (existingFunctions.ContainsKey(key))
                    {
                        function = new NumberMapFunction(existingFunctions[key]);
                    }
                    else
                    {
                        function = new NumberVariableFunction(variables[metadata], 0, 0);
                        existingFunctions.Add(key, function);
                    }
                    function.Metadata = key;
                    return function;
                }
            }
            else
            {
                // Uses the first "]". If it is missing, the method throws. If it is not the last
                // character, the method returns null so the norm and call parsers get the text.
                int iEnd = metadata.IndexOf("]");
                if (iEnd == -1)
                {
                    throw new DataEngineException("错误元数据，缺少右中括号 \"]\" ：" + metadata);
                }
                if (iEnd != metadata.Length - 1)
                {
                    return null;
                }

                // Trace for "a[3]": there is no comma, so cond1 = 0 and comma is moved to the "["
                // position, which makes cond2 parse "3" and gives key "a[0,3]". For "a[1,2]",
                // cond1 = 1 and cond2 = 2. Text that is not an integer returns null.
                int comma = metadata.IndexOf(",");
                int cond1;
                if (comma == -1)
                {
                    cond1 = 0;
                    comma = ibegin;
                }
                else
                {
                    if (!int.TryParse(metadata.Substring(ibegin + 1, comma - ibegin - 1), out cond1))
                    {
                        return null;
                    }
                }
                int cond2;
                if (!int.TryParse(metadata.Substring(comma + 1, iEnd - comma - 1), out cond2))
                {
                    return null;
                }

                // The name is the text before "[" and is not trimmed, so "a [1]" looks up "a ",
                // which does not match "a".
                string varname = metadata.Substring(0, ibegin);
                if (variables.ContainsKey(varname))
                {
                    // The canonical key is rebuilt from the parsed integers. int.TryParse accepts
                    // surrounding spaces, so "a[ 1, 2 ]" and "a[1,2]" share the key "a[1,2]" and
                    // therefore share a node.
                    string key = new StringBuilder().Append(varname).Append("[").Append(cond1).Append(",").Append(cond2).Append("]").ToString();
                    NumberFunction function;
                    if (existingFunctions.ContainsKey(key))
                    {
                        function = new NumberMapFunction(existingFunctions[key]);
                    }
                    else
                    {
                        function = new NumberVariableFunction(variables[varname], cond1, cond2);
                        existingFunctions.Add(key, function);
                    }
                    function.Metadata = key;
                    return function;
                }

            }
            // Text that looks like a variable but names no known variable falls through to the
            // norm and call parsers.
            return null;
        }

        private static NumberFunction TryGetNormVariableFunction(string metadata, Dictionary<string, DataVariable> variables, Dictionary<string, string> existingNorms, Dictionary<string, NumberFunction> existingFunctions)
        {
            if (existingNorms == null)
            {
                return null;
            }
            else
            {
                // A norm matches only by exact name. Its stored expression is parsed with the same
                // variables, norms and node map, so a norm used twice shares nodes through the
                // map. The resulting Metadata is the expanded expression, not the norm name.
                foreach (KeyValuePair<string, string> item in existingNorms)
                {
                    if (item.Key == metadata)
                    {
                        return NumberFunction.CreateFunction(item.Value, variables, existingNorms, existingFunctions);
                    }
                }
                return null;
            }

        }

        private static NumberFunction TryGetCommonNumberFunction(string metadata, Dictionary<string, DataVariable> variables, Dictionary<string, string> existingNorms, Dictionary<string, NumberFunction> existingFunctions)
        {
            // Reaching this step means the text was not a constant, variable or norm, so text
            // without "(" is rejected as unknown.
            int pbegin = metadata.IndexOf("(");
            if (pbegin == -1)
            {
                throw new DataEngineException("未知元数据：" + metadata);
            }
            else
            {
                if (!metadata.EndsWith(")"))
                {
                    throw new DataEngineException("错误元数据，缺少右括号 \")\" ：" + metadata);
                }
                // The function name is everything before the first "(", untrimmed, and must equal
                // a registered Name exactly.
                string functionName = metadata.Substring(0, pbegin);
                if (!_functions.ContainsKey(functionName))
                {
                    throw new DataEngineException("未知函数\"" + functionName + "\"：" + metadata);
                }

                // Takes the text between the first "(" and the final ")". For "最大值(a, 3)" this is
                // "a, 3".
                string pstring = metadata.Substring(pbegin + 1, metadata.Length - pbegin - 2).Trim();
                try
                {
                    // An empty argument list such as "最大值()" yields one empty parameter. Parsing
                    // that parameter throws an unknown-metadata error, which the catch below adds
                    // context to.
                    string[] parameters = ParseParameters(pstring);
                    NumberFunction[] pfunctions = new NumberFunction[parameters.Length];
                    StringBuilder pstringBuilder = new StringBuilder();
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // Arguments are parsed with the same node map, so a repeat nested anywhere
                        // in the call becomes a mapping node.
                        pfunctions[i] = NumberFunction.CreateFunction(parameters[i], variables, existingNorms, existingFunctions);
                        pstringBuilder.Append(pfunctions[i].Metadata);
                        pstringBuilder.Append(" , ");
                    }
                    if (pstringBuilder.Length != 0)
                    {
                        // Removes the trailing " , " added after the last argument.
                        pstringBuilder.Remove(pstringBuilder.Length - 3, 3);
                    }
                    // Arguments contribute their canonical Metadata, so "最大值(a,3)" and "最大值(
                    // a[0,0] , 3.0 )" both give the key "最大值( a[0,0] , 3 )" and share one node.
                    string key = functionName + "( " + pstringBuilder.ToString() + " )";
                    NumberFunction function;
                    if (existingFunctions.ContainsKey(key))
                    {
                        function = new NumberMapFunction(existingFunctions[key]);
                    }
                    else
                    {
                        // NewInstance on the prototype checks the argument count and throws
                        // DataEngineException if it is wrong, which the catch below also handles.
                        function = _functions[functionName].NewInstance(pfunctions);
                        existingFunctions.Add(key, function);
                    }
                    function.Metadata = key;

                    return function;
                }
                catch (DataEngineException e)
                {
                    // Each enclosing call adds its own message before rethrowing, so an error in a
                    // nested argument reports every surrounding call.
                    e.PushErrorInfo("\"" + functionName + "\"函数的参数错误：" + metadata);
                    throw e;
                }
            }
        }

        /// <summary>
        /// 解析函数参数字符串
        /// </summary>
        /// <param name="ParameterString"></param>
        /// <returns></returns>
        private static string[] ParseParameters(string ParameterString)
        {
            ParameterString = ParameterString.Trim();

            // Commas split parameters only at nesting depth 0. Both "(" and "[" raise the depth,
            // so commas inside calls and inside a[m,n] stay within one parameter.
            int blanketStackCount = 0;
            int beginIndex = 0;
            int currentIndex = -1;
            int lastIndex = 0;
            List<string> result = new List<string>();
            string packParameterString = ParameterString;
            for (int i = 0; i < packParameterString.Length; i++)
            {
                char c = packParameterString[i];
                // currentIndex always equals i. lastIndex counts the characters of the current
                // parameter, including the character just read.
                currentIndex++;
                lastIndex++;
                if (c == '(' || c == '[')
                {
                    blanketStackCount++;
                }
                else if (c == ')' || c == ']')
                {
                    blanketStackCount--;
                }
                else if (c == ',' && blanketStackCount == 0)
                {
                    // Length lastIndex - 1 leaves out the comma itself. Trace "a,b": at index 1
                    // this adds "a" and moves beginIndex to 2; at index 2 the final-character
                    // check adds "b".
                    result.Add(ParameterString.Substring(beginIndex, lastIndex - 1));
                    lastIndex = 0;
                    beginIndex = currentIndex + 1;
                }
                // The last character flushes the remaining parameter. A trailing comma, as in
                // "a,", therefore yields a final empty parameter.
                if (currentIndex == ParameterString.Length - 1)
                {
                    result.Add(ParameterString.Substring(beginIndex, lastIndex));
                    lastIndex = 0;
                    beginIndex = 0;
                }
            }
            // This happens only for an empty string, because any non-empty string is flushed at
            // its last character.
            if (result.Count == 0)
            {
                result.Add(ParameterString);
            }

            return result.ToArray();
        }

        #endregion 

        /// <summary>
        /// 此对象的数据值
        /// </summary>
        private float _data = float.NaN;

        /// <summary>
        /// 此对象的字符串数据值
        /// </summary>
        private string _dataStr = "";


        /// <summary>
        /// 此函数的名称
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// 元数据，即这个函数的描述
        /// </summary>
        public string Metadata { get; private set; }

        /// <summary>
        /// 排序序号 排序时赋值
        /// </summary>
        public float TopNum { get; set; }

        /// <summary>
        /// 获取此对象的数据值
        /// </summary>
        public float Data { get { return _data; } }

        /// <summary>
        /// 计算此对象的数据值
        /// </summary>
        /// <returns></returns>
        protected abstract float ComputeData();

        /// <summary>
        /// 计算此对象的字符串数据值
        /// </summary>
        /// <returns></returns>
        protected abstract string ComputeDataStr();


        /// <summary>
        /// Builds a configured node from parsed argument nodes and checks the argument count. It is
        /// called only on registry prototypes.
        /// </summary>
        protected abstract NumberFunction NewInstance(NumberFunction[] args);

        /// <summary>
        /// 获取此对象的数据值
        /// </summary>
        /// <returns></returns>
        public float GetData()
        {
            // Always recomputes, even if _data is already set, and stores the result so Data can
            // return it. NumberMapFunction uses Data to reuse a shared node's value.
            _data = this.ComputeData();
            return _data;
        }
        /// <summary>
        /// 获取此对象的字符串数据值
        /// </summary>
        /// <returns></returns>
        public string GetDataStr()
        {
            _dataStr = this.ComputeDataStr();
            return _dataStr;
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        /// <returns></returns>
        public void ResetData()
        {
            // NaN marks the node as not yet computed for the current row. InnerResteData passes
            // the reset down to child nodes.
            _data = float.NaN;
            this.InnerResteData();
        }

        protected abstract void InnerResteData();


        public override string ToString()
        {
            // Shows the function name, not the parsed Metadata.
            return this.Name;
        }
    }
}
