using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// Test helper standing in for WinForms' Application: only the start-up folder the client reads.
    /// </summary>
    public static class Application
    {
        public static string StartupPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
    }
}
