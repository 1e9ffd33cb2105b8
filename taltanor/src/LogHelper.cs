/*
 * Configures log4net on first use of LogHelper through the static field initializer, so setup
 * happens before any WriteLog. It sends errors to log\error.log under the base directory through a
 * rolling file appender.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace taltanor
{
    /// <summary>
    /// 错误日志，写入程序目录下的 log\error.log
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog _log = CreateLog();

        private static ILog CreateLog()
        {
            var repository = LogManager.GetRepository(Assembly.GetExecutingAssembly());
            var layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
            // log4net layouts and appenders apply their settings only after ActivateOptions.
            layout.ActivateOptions();
            var appender = new RollingFileAppender()
            {
                File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "error.log"),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                Layout = layout
            };
            // Without this call the file and rolling settings above are not applied.
            appender.ActivateOptions();
            // Attaches the appender to this assembly's repository.
            BasicConfigurator.Configure(repository, appender);
            return LogManager.GetLogger(typeof(LogHelper));
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="info">说明，可为null</param>
        /// <param name="ex">异常</param>
        public static void WriteLog(string info, Exception ex)
        {
            // A null info is logged as an empty message. The exception goes to the %exception part
            // of the layout.
            _log.Error(info ?? "", ex);
        }
    }
}
