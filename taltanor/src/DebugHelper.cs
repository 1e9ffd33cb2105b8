/*
 * Appends a debug note through DevTools.WriteNote to debug.log in the log folder under the
 * application's base directory.
 */
using System;
using System.IO;
using myDataTypeDefi;

namespace taltanor
{
    /// <summary>
    /// 调试信息，追加到程序目录下的 log\debug.log
    /// </summary>
    public static class DebugHelper
    {
        /// <summary>
        /// 追加一条调试信息
        /// </summary>
        public static void AppendDebugInfo(string info)
        {
            DevTools.WriteNote(info, "debug.log", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"));
        }
    }
}
