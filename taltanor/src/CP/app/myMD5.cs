/*
 * Hashes a string with MD5 and returns the 16-byte digest as 32 uppercase hexadecimal characters.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace taltanor.CP.app
{
    public class myMD5
    {
        public static String getMD5(string mc)
        {
            MD5 md5 = MD5.Create();
            // Encoding.ASCII turns each non-ASCII character into '?', so such inputs can share a
            // hash.
            byte[] source = Encoding.ASCII.GetBytes(mc);
            byte[] md5Data = md5.ComputeHash(source);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < md5Data.Length; i++)
            {
                sb.Append(md5Data[i].ToString("X2"));
            }
            return sb.ToString();
        }

    }
}
