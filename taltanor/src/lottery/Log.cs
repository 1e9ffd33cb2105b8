/*
 * Appends one timestamped line to a log file below the application base directory, using a folder
 * per year and month and a file per day of month, creating either one when it is absent.
 */
using System;

namespace taltanor.lottery
{
    public class Log
    {
        public static void WriteLog(string strLog)
        {

            string filepath = AppDomain.CurrentDomain.BaseDirectory + @DateTime.Now.ToString("yyyyMM");
            string fileName = "rizhi" + DateTime.Now.ToString("dd") + ".log";
            //判断文件是否存在
            string fullpath = filepath + "\\" + fileName;

            if (!System.IO.Directory.Exists(filepath))
            {
                System.IO.Directory.CreateDirectory(filepath);
            }
            System.IO.FileStream fs;
            // Each call opens and closes the file itself, so no handle is kept between calls, and
            // errors are not caught.
            if (!System.IO.File.Exists(fullpath))
            {
                //不存在文件，创建文件
                fs = new System.IO.FileStream(fullpath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            }
            else
            {
                fs = new System.IO.FileStream(fullpath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
            }
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);

            sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + "   ---   " + strLog);


            // Closing the writer flushes the buffered line to disk.
            sw.Close();
            fs.Close();
        }

    }
}
