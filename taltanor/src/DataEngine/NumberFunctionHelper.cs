/*
 * Evaluates one parsed expression against each row of a data source. The constructor builds the
 * node tree once. GetData then, for each row, assigns the row's vectors to the variables by
 * position, evaluates the tree and resets it. At the end it sets every variable's Data back to
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 数据引擎帮助类，用于实际计算数据引擎规则中的数据值
    /// </summary>
    public class NumberFunctionHelper
    {
        private NumberFunction _dataEngineFunction;
        private IEnumerable<DataVariable> _variables;

        /// <summary>
        /// Each row holds one DataVector per variable, in the same order as the variables array.
        /// </summary>
        private List<DataVector[]> _dataSource;


        /// <summary>
        /// 初始化数据引擎计算器
        /// </summary>
        /// <param name="expression">需要计算的检查的表达式串</param>
        /// <param name="variables">所有的数据变量</param>
        /// <param name="dataSource">数据源</param>
        /// <param name="existingNorms">已定义的指标（名称与表达式）</param>
        public NumberFunctionHelper(string expression, DataVariable[] variables, List<DataVector[]> dataSource, Dictionary<string, string> existingNorms)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource不能为null");
            }
            this._dataSource = dataSource;
            this._variables = variables;

            // This virtual call runs in the constructor, so an override executes before a derived
            // class's constructor body.
            this._dataEngineFunction = this.CreateDataEngineFunction(expression, variables, existingNorms);
        }

        protected virtual NumberFunction CreateDataEngineFunction(string expression, DataVariable[] variables, Dictionary<string, string> existingNorms)
        {
            return NumberFunction.CreateFunction(expression, variables, existingNorms);
        }

        /// <summary>
        /// 计算结果
        /// </summary>
        public List<float> GetData()
        {
            // An empty data source yields an empty list.
            List<float> result = new List<float>(_dataSource.Count);
            foreach (DataVector[] dvs in _dataSource)
            {
                int i = 0;
                foreach (var var in _variables)
                {
                    // Variables are paired with vectors by position, so a row shorter than the
                    // variable list throws IndexOutOfRangeException.
                    var.Data = dvs[i];
                    i++;
                }
                result.Add(this._dataEngineFunction.GetData());
                // Resetting after each row clears every cached _data value. Without it, mapping
                // nodes would see a non-NaN Data and reuse the previous row's value.
                this._dataEngineFunction.ResetData();
            }

            foreach (var var in _variables)
            {
                var.Data = null;
            }

            return result;
        }

        /// <summary>
        /// Returns the canonical form built by the parser, with variable shorthand expanded and
        /// constants reformatted.
        /// </summary>
        public string GetActualMetadata()
        {
            return _dataEngineFunction.Metadata;
        }
    }
}
