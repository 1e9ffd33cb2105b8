/*
 * Starts the WPF application. At startup it exits if another process with the same name is already
 * running. Otherwise it registers handlers that log unhandled exceptions and opens the SelectMain
 * window with its view model as the data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using taltanor.CP.app;
using taltanor.CP.core;
using System.Diagnostics;
using taltanor.myThemes;
using taltanor.Util;
using System.Threading;
using taltanor.ViewModels;
namespace taltanor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
            : base()
        {
            this.Startup += new StartupEventHandler(App_Startup);
        }
        #region private void BindExceptionHandler()
        /// <summary>
        /// 绑定异常处理程序
        /// </summary>
        private void BindExceptionHandler()
        {
            // The domain handler only logs, because the domain event cannot stop termination; the
            // dispatcher handler marks UI-thread exceptions as handled.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

        }
        #endregion

        #region private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogHelper.WriteLog(null, e.ExceptionObject as Exception);
        }
        #endregion

        #region private void App_Startup(object sender, StartupEventArgs e)
        private void App_Startup(object sender, StartupEventArgs e)
        {
            
            // This check runs before the exception handlers are bound, so a duplicate instance
            // exits without registering them.
            if(IsExist())
            {
                CSMessageBox.Show("程序已运行！", "信息提示");
                // Waits two seconds before Environment.Exit ends the process; the return after it
                // is never reached.
                Thread.Sleep(2000);
                Environment.Exit(0);
                return;
            }
            //处理异常。
            this.BindExceptionHandler();
            //启动主界面.
            this.StartMain();
            

        }
        #endregion

        #region 启动主窗体 StartMain()
        private void StartMain()
        {
            SelectMain selectMain = new SelectMain();
            SelectMainVModel selectVModel = new SelectMainVModel();
            // The view model gets a reference to the window as well as being set as its
            // DataContext.
            selectVModel.selectMain = selectMain;
            selectMain.DataContext = selectVModel;
            selectMain.Show();
        }
        #endregion



        /// <summary>
        /// Any other process with the same process name counts, so a separate program that happens
        /// to share the name also blocks startup.
        /// </summary>
        public bool IsExist()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (Process process in processes)
            {
                if (process.Id != currentProcess.Id)
                {
                    return true;
                }
            }
            return false;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.WriteLog("错误信息：", e.Exception);

            // Marking the exception as handled keeps the application running after it is logged,
            // instead of shutting it down.
            e.Handled = true;

        }
    }
}
