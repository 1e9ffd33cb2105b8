/*
 * Hashes a file's bytes with MD5 and returns the digest as lowercase hex. Any failure while
 * opening or reading the file is rethrown as a plain Exception that carries the original message.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace myDataTypeDefi
{
    public static class FileMD5
    {

        /// <summary>
        /// 对文件进行md5运算
        /// </summary>

        static private string GetMD5HashFromFile(string fileName)       //创建GetMD5HashFromFile方法
        {
            try
            {
                // FileMode.Open requires the file to already exist.
                FileStream file = new FileStream(fileName, FileMode.Open); //定义FileStream对象并打开fileName文件
                MD5 md5 = new MD5CryptoServiceProvider();                     //创建MD5CryptoService对象

                byte[] retVal = md5.ComputeHash(file); //创建包含文件哈希值的byte类型对象
                file.Close();           //关闭文件流操作

                StringBuilder sb = new StringBuilder();             //创建StringBuilder对象
                for (int i = 0; i < retVal.Length; i++)         //查询文件哈希值
                {
                    // "x2" writes two lowercase hex digits per byte, so the 16-byte digest gives a
                    // 32-character string.
                    sb.Append(retVal[i].ToString("x2"));        //保存当前文件的哈希值
                }

                return sb.ToString();         //返回文件的哈希值
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }

        }
    }
}
