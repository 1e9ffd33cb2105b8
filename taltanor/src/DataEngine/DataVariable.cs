/*
 * Binds a name to the DataVector it currently reads. MultNumberFunctionHelper sets Data for each
 * row before evaluation and clears it afterwards.
 */
using System;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 表示一个数据变量
    /// </summary>
    public class DataVariable
    {
        /// <summary>
        /// 变量的名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 变量当前的数据
        /// </summary>
        public DataVector Data { get; set; }

        /// <summary>
        /// 变量的数据
        /// </summary>
        /// <param name="name">变量的名称</param>
        public DataVariable(string name)
        {
            this.Name = name;
            // A null or empty name throws, so every constructed variable has a usable Name.
            if (string.IsNullOrEmpty(this.Name))
            {
                throw new NullReferenceException("name不可为空字符串或者null");
            }
        }

        public override string ToString()
        {
            string result;
            // With no Data the text is just the name, e.g. "a"; otherwise the value follows a
            // full-width colon, as in "a：3".
            if (Data!=null)
            {
                result = Name + "：" + Data.ToString();
            }
            else
            {
                result = Name;
            }
            return result;
        }
    }
}
