// Stand-in for the updater Update.exe that SelectMainVModel starts as `Update.exe "<VersionCode>/<VersionName>"`
// after it wrote the download address into Update.exe.config (key Path).
// It downloads nothing: it records the version it was given in Update.exe.config (VersionCode, version),
// clears Path, and starts taltanor again from the same folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Update
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dir = AppContext.BaseDirectory;
            string configPath = Path.Combine(dir, "Update.exe.config");
            XDocument config = XDocument.Load(configPath);
            var settings = config.Root.Element("appSettings").Elements("add").ToDictionary(e => e.Attribute("key").Value, e => e.Attribute("value"));
            string[] version = args.Length > 0 ? args[0].Split('/') : new string[0];
            if (version.Length != 2 || string.IsNullOrEmpty(settings["Path"].Value))
            {
                Console.WriteLine("Update: 没有待安装的更新。");
                return 1;
            }
            Console.WriteLine("Update: " + settings["Path"].Value + " → " + args[0]);
            settings["VersionCode"].Value = version[0];
            settings["version"].Value = version[1];
            settings["Path"].Value = "";
            config.Save(configPath);
            string exe = Path.Combine(dir, OperatingSystem.IsWindows() ? "taltanor.exe" : "taltanor");
            if (File.Exists(exe))
            {
                Process.Start(new ProcessStartInfo(exe) { WorkingDirectory = dir, UseShellExecute = false });
            }
            return 0;
        }
    }
}
