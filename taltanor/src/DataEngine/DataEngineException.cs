/*
 * Collects a chain of error messages in one exception. The constructor seeds the text, each
 * PushErrorInfo call appends another entry, and GetStackErrorInfo returns everything gathered so
 * far as one string.
 */
using System;
using System.Text;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 数据引擎计算异常
    /// </summary>
    public class DataEngineException  : Exception
    {
        /// <summary>
        /// 错误堆栈信息
        /// </summary>
        private StringBuilder errorStack = new StringBuilder();

        /// <summary>
        /// 创建一个异常
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        public DataEngineException(string errorInfo = null)
        {

            // Null or empty text leaves the buffer empty, so the first pushed entry then starts
            // the string with its newline.
            if (!string.IsNullOrEmpty(errorInfo))
            {
                this.errorStack.Append(errorInfo);
            }
        }


        /// <summary>
        /// 压入堆栈错误信息
        /// </summary>
        /// <param name="error">错误信息</param>
        public void PushErrorInfo(string error)
        {
            // Each entry goes on its own line behind an indented arrow, e.g. "a" then "b" reads
            // "a\n    ----->b".
            this.errorStack.Append("\n    ----->");
            this.errorStack.Append(error);
        }

        /// <summary>
        /// 获取错误堆栈信息
        /// </summary>
        /// <returns></returns>
        public string GetStackErrorInfo()
        {
            return this.errorStack.ToString();
        }
    }
}
