/*
 * Starts a background HTTP download of one URL into a directory and exposes its progress. The
 * constructor only stores the URL and directory. MyFileDownload derives the file name from the
 * URL, publishes the full target path through file, starts DownloadFileAsync and returns before
 * the transfer ends. Progress events write the percentage into oc, which callers read afterwards.
 */
using System;
using System.Net;

namespace myDataTypeDefi
{
    public class FileDownload
    {
        //当前下载文件名

        public string file { get;  private set; }
        //下载的地址
        private string url = "";
        //保存的目录
        private string path = "";
        //完成比例
        public long oc = 0;
        public FileDownload(string HttpUrl, string filepath)
        {
            url = HttpUrl;
            path = filepath;
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        public void MyFileDownload()
        {
            DateTime dtn1 = System.DateTime.Now;

            // Built outside the try block, so an invalid or relative URL raises UriFormatException
            // directly instead of the wrapped exception.
            Uri u = new Uri(url); //创建要下载文件的URL途径
        
            string file = u.AbsolutePath.Substring(u.AbsolutePath.LastIndexOf("/") + 1); //获取只含文件名的URL

            try
            {
                WebClient myWebclient = new WebClient(); //创建WebClient实例myWebClient

                // Saves in the directory given to the constructor.
                string fileName = System.IO.Path.Combine(path, file);
              
                this.file = fileName;
              
                myWebclient.DownloadFileAsync(u, fileName);    //下载文件到保存的目录

                //这是一个事件，当下载的比例改变时返回对应的在ProgressChangedEventArgs e加入一个百分比对象

                myWebclient.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(mywebcl_DownloadProgressChanged);
            }
            catch (Exception e)
            {
                // Only the inner message text is carried over; the caught exception is not
                // attached as InnerException.
                throw new Exception("下载失败！！！" + e.Message);
            }
        }

        private void mywebcl_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Holds the latest percentage, 0 to 100, as reported by WebClient.
            oc = e.ProgressPercentage;
        }
    }
}
