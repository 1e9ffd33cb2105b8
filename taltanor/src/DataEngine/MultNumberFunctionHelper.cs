/*
 * Evaluates several parsed expressions over rows of data. The constructor stores the variables and
 * rows and builds one NumberFunction per expression. GetData then works row by row: it binds the
 * row's cells to the variables by position, evaluates every function into a float array, and
 * resets all functions before the next row. After the last row the variables are unbound.
 * GetActualMetadatas reports each function's Metadata in expression order.
 */
using System;
using System.Collections.Generic;

namespace taltanor.DataEngine
{
    /// <summary>
    /// Multiple NumberFunctionHelper
    /// </summary>
    public class MultNumberFunctionHelper
    {
        private NumberFunction[] _dataEngineFunctions;
        private IEnumerable<DataVariable> _variables;

        public List<DataVector[]> DataSource { get; set; }

        public MultNumberFunctionHelper(string[] expressions, DataVariable[] variables, List<DataVector[]> dataSource,Dictionary<string,string> existingNorms)
        {
            this.DataSource = dataSource;
            this._variables = variables;
            this._dataEngineFunctions = CreateDataEngineFunctions(expressions, variables,existingNorms);
        }

        /// <summary>
        /// One existingFunctions dictionary is created per build and passed to every CreateFunction
        /// call, so all expressions of this helper share it.
        /// </summary>
        protected virtual NumberFunction[] CreateDataEngineFunctions(string[] expressions, DataVariable[] variables, Dictionary<string, string> existingNorms)
        {
            Dictionary<string, NumberFunction> existingFunctions = new Dictionary<string, NumberFunction>();
            NumberFunction[] result = new NumberFunction[expressions.Length];

            for (int i = 0; i < expressions.Length; i++)
            {
                result[i] = NumberFunction.CreateFunction(expressions[i], variables, existingNorms,existingFunctions);
            }
            return result;
        }

        public List<float[]> GetData()
        {
            List<float[]> result = new List<float[]>(DataSource.Count);

            for (int i = 0; i < DataSource.Count; i++)
            {
                DataVector[] datas = DataSource[i];
                float[] itemResult = new float[_dataEngineFunctions.Length];

                int index = 0;
                // Cell k of the row goes to the k-th variable, so each row needs at least as many
                // cells as there are variables.
                foreach (DataVariable variable in _variables)
                {
                    variable.Data = datas[index];
                    index++;
                }

                for (int fIndex = 0; fIndex < _dataEngineFunctions.Length; fIndex++)
                {
                    // For a function named "振幅", TopNum comes from the previous row, and the first
                    // row gets 0. The column is the single character three places from the end of
                    // its Metadata, read as an integer; a Metadata ending "3xy" reads column 3. A
                    // non-digit there makes Convert.ToInt32 throw.
                    if (_dataEngineFunctions[fIndex].Name == "振幅")
                    {                     
                        int vlenth =Convert.ToInt32(_dataEngineFunctions[fIndex].Metadata.Substring(_dataEngineFunctions[fIndex].Metadata.Length - 3, 1));
                        // The previous cell's value is turned into text through
                        // DataVector.ToString and parsed back with float.Parse.
                        _dataEngineFunctions[fIndex].TopNum =
                            i == 0 ? 0 : float.Parse(DataSource[i-1][vlenth].ToString());
                    }
                    itemResult[fIndex] = _dataEngineFunctions[fIndex].GetData();
                }
                result.Add(itemResult);
                // Every function is reset after its row is stored and before the next row's
                // variables are bound.
                foreach (NumberFunction  _dataEngineFunction in _dataEngineFunctions)
                {
                    _dataEngineFunction.ResetData();
                }
            }

            // After all rows, each variable's Data is set back to null.
            foreach (DataVariable variable in _variables)
            {
                variable.Data = null;
            }
            return result;
        }

        public string[] GetActualMetadatas()
        {
            string[] result = new string[_dataEngineFunctions.Length];
            for (int i = 0; i < _dataEngineFunctions.Length; i++)
            {
                result[i] = _dataEngineFunctions[i].Metadata;
            }
            return result;
        }
    }
}
