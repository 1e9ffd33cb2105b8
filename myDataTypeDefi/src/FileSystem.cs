/*
 * File helpers that read an XML file without throwing, write text through a temporary file, create
 * a file's folder, and append timestamped lines to a note file. SaveSafeFileForString and
 * WriteNote both call CreateFileFolder first, so a missing folder is created before any write.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace myDataTypeDefi
{
    /// <summary>
    /// 文件读写辅助
    /// </summary>
    public static class FileSystem
    {
        /// <summary>
        /// 读取XML文件，文件不存在或内容损坏时返回null
        /// </summary>
        public static XElement ReadXElementWithSafe(string path)
        {
            try
            {
                // Any exception thrown by XElement.Load, such as for malformed XML, is caught
                // below and returns null, just as a missing file does.
                if (!File.Exists(path)) return null;
                return XElement.Load(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 先写入临时文件再替换目标文件，写入中断时原文件不受损
        /// </summary>
        public static void SaveSafeFileForString(string content, string path)
        {
            CreateFileFolder(path);
            // The temporary file sits beside the target, e.g. config.xml.tmp, and File.Move with
            // overwrite replaces the target only after the full text is written.
            string temp = path + ".tmp";
            File.WriteAllText(temp, content, Encoding.UTF8);
            File.Move(temp, path, true);
        }

        /// <summary>
        /// 创建文件所在的文件夹
        /// </summary>
        public static void CreateFileFolder(string filePath)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }
    }

    /// <summary>
    /// 开发调试辅助
    /// </summary>
    public static class DevTools
    {
        /// <summary>
        /// 追加一行带时间的记录到指定文件夹下的文件
        /// </summary>
        public static void WriteNote(string text, string fileName, string folder)
        {
            // A null folder makes the path just fileName, resolved against the current directory.
            string path = Path.Combine(folder ?? "", fileName);
            FileSystem.CreateFileFolder(path);
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine, Encoding.UTF8);
        }
    }
}
