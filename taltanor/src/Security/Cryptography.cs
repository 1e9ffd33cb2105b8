/*
 * Provides static helpers for random codes, hashing and encryption. The hex-string hash methods
 * format bytes from their byte-array counterparts. The AES and Rijndael methods derive key
 * material from the same UTF-8 SHA-256 hash, so they depend on EncryptSHA256ToBytes. Each method
 * creates and disposes its own provider, so calls share no state.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace taltanor.Security
{
    /// <summary>
    /// 加密处理类。
    /// 加密算法：
    /// MD5
    /// SHA1
    /// SHA256
    /// AES
    /// RSA
    /// RNG:随机数获取类
    /// </summary>
    public static class Cryptography
    {
        /// <summary>
        /// 获取加密安全的有效的随机字符串。字符串为16进制
        /// </summary>
        public static string GetRandomCode(int len)
        {
            // A zero or negative length yields an empty string rather than an exception.
            if (len <= 0) return "";

            RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();
            Byte[] buffer = new Byte[len];
            RNG.GetBytes(buffer);
            StringBuilder Result = new StringBuilder();
            foreach (Byte b in buffer)
            {
                // Each random byte becomes one lowercase hex digit, so the result has len
                // characters, not 2*len. For example, byte 175 gives 175 % 16 = 15, which is "f".
                // Because 256 is a multiple of 16, every digit is equally likely.
                Result.Append((b % 16).ToString("x"));
            }

            return Result.ToString();
        }

        /// <summary>
        /// 获取加密安全的有效的随机数字字符串。
        /// </summary>
        public static string GetRandomNumCode(int len)
        {
            if (len <= 0) return "";

            RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();
            Byte[] buffer = new Byte[len];
            RNG.GetBytes(buffer);
            StringBuilder Result = new StringBuilder();
            foreach (Byte b in buffer)
            {
                // Each byte becomes one decimal digit via b % 10. For example, 255 gives "5", so
                // the string has exactly len digits.
                Result.Append((b % 10).ToString());
            }

            return Result.ToString();
        }

        /// <summary>
        /// 使用SHA256对字符串进行加密。返回十六进制的64字符长度字符串。
        /// 使用utf-8编码字节
        /// </summary>
        public static string EncryptSHA256(string instr)
        {
            return EncryptSHA256(instr, Encoding.UTF8);
        }

        /// <summary>
        /// 使用SHA256对字符串进行加密。返回十六进制的64字符长度字符串。
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="bytesEncoding">转换成字节的编码方式</param>
        public static string EncryptSHA256(string instr, Encoding bytesEncoding)
        {
            // BitConverter gives "AB-CD-..."; uppercasing and removing the dashes leaves 64
            // uppercase hex characters for the 32-byte hash. There is no try/catch here, so a null
            // string or encoding throws to the caller, unlike the SHA1 and MD5 string methods.
            return BitConverter.ToString(EncryptSHA256ToBytes(instr, bytesEncoding)).ToUpper().Replace("-", "");
        }

        /// <summary>
        /// 使用SHA256对字符串进行加密。返回32字节的字节数组
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="bytesEncoding">转换成字节的编码方式</param>
        public static byte[] EncryptSHA256ToBytes(string instr, Encoding bytesEncoding)
        {
            // The same text under different encodings gives different bytes and so a different
            // hash; callers must agree on the encoding.
            var bytes = bytesEncoding.GetBytes(instr);

            using (SHA256 sha = new SHA256Managed())
            {
                bytes = sha.ComputeHash(bytes);
                return bytes;
            }
        }

        /// <summary>
        /// 使用Sha1对字符串进行加密。返回的是40位的字符串。
        /// 使用utf-8编码字节
        /// </summary>
        public static string EncryptSHA(string instr)
        {
            return EncryptSHA(instr, Encoding.UTF8);
        }

        /// <summary>
        /// 使用Sha1对字符串进行加密。返回的是40位的字符串。
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="bytesEncoding">转换成字节的编码方式</param>
        public static string EncryptSHA(string instr, Encoding bytesEncoding)
        {
            try
            {
                // If EncryptSHAToBytes returns null, BitConverter.ToString throws, and the catch
                // turns that into an empty string. Any failure therefore surfaces as "" instead of
                // 40 hex characters.
                return BitConverter.ToString(EncryptSHAToBytes(instr, bytesEncoding)).ToUpper().Replace("-", "");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 使用Sha1对字符串进行加密。返回字节数组。
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="bytesEncoding">转换成字节的编码方式</param>
        public static byte[] EncryptSHAToBytes(string instr, Encoding bytesEncoding)
        {
            SHA1 sha1 = null;
            try
            {
                byte[] buffer = bytesEncoding.GetBytes(instr);
                sha1 = new SHA1Managed();
                buffer = sha1.ComputeHash(buffer);
                return buffer;
            }
            catch
            {
                // Any failure, such as a null input string, is reported as null instead of an
                // exception. The string overload depends on this.
                return null;
            }
            finally
            {
                if (sha1 != null)
                {
                    // Clear releases the hash object's resources on both the success and failure
                    // paths.
                    sha1.Clear();
                }
            }
        }

        /// <summary>
        /// 使用MD5对字符串进行加密。返回的是32位的字符串。
        /// 使用utf-8编码字节
        /// </summary>
        public static string EncryptMD5(string instr)
        {
            return EncryptMD5(instr, Encoding.UTF8);
        }

        /// <summary>
        /// 使用MD5对字符串进行加密。返回的是32位的字符串。
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="bytesEncoding">转换成字节的编码方式</param>
        public static string EncryptMD5(string instr, Encoding bytesEncoding)
        {
            try
            {
                // As with SHA1, a null from EncryptMD5ToBytes makes ToString throw, which becomes
                // an empty string. On success the 16-byte hash gives 32 uppercase hex characters.
                return BitConverter.ToString(EncryptMD5ToBytes(instr, bytesEncoding)).ToUpper().Replace("-", "");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 使用MD5对字符串进行加密。返回字节数组。
        /// </summary>
        /// <param name="instr"></param>
        /// <param name="bytesEncoding">转换成字节的编码方式</param>
        public static byte[] EncryptMD5ToBytes(string instr, Encoding bytesEncoding)
        {
            MD5CryptoServiceProvider md5 = null;
            try
            {
                byte[] buffer = bytesEncoding.GetBytes(instr);
                md5 = new MD5CryptoServiceProvider();
                buffer = md5.ComputeHash(buffer);
                return buffer;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (md5 != null)
                {
                    md5.Clear();
                }
            }
        }

        /// <summary>
        /// RSA加密处理。失败时返回null
        /// </summary>
        /// <param name="dataToEncrypt">待加密处理的数据</param>
        /// <param name="doOAEPPadding">在做加密是否采用OAEP填充。如果为false，则采用PKCS#1 1.5 版填充</param>
        public static byte[] RSAEncrypt(byte[] dataToEncrypt, RSAParameters rsaKeyInfo, bool doOAEPPadding = true)
        {
            try
            {
                byte[] encryptedData;
                // A fresh provider is built per call and loaded only with the supplied parameters,
                // so nothing carries over between calls.
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(rsaKeyInfo);
                    encryptedData = rsa.Encrypt(dataToEncrypt, doOAEPPadding);
                }
                return encryptedData;
            }
            catch
            {
                // Any failure returns null. This includes incomplete key parameters or data longer
                // than the key size and padding allow.
                return null;
            }
        }

        /// 注意：RSA加密和解密是在两个不同的RSA实例中进行的。“doOAEPPadding”参数应相同
        /// <param name="dataToDecrypt">待解密处理的数据</param>
        /// <param name="doOAEPPadding">在做解密是否采用OAEP填充。如果为false，则采用PKCS#1 1.5 版填充</param>
        public static byte[] RSADecrypt(byte[] dataToDecrypt, RSAParameters rsaKeyInfo, bool doOAEPPadding = true)
        {
            try
            {
                byte[] decryptedData;

                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    // Decryption needs the private parts of the parameters, and the padding mode
                    // must match the one used to encrypt. Otherwise Decrypt throws and null is
                    // returned.
                    rsa.ImportParameters(rsaKeyInfo);
                    decryptedData = rsa.Decrypt(dataToDecrypt, doOAEPPadding);
                }
                return decryptedData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// AES加密。密钥为key的SHA256值，向量为该值的前16个字节。
        /// </summary>
        /// <param name="data">要加密的数据</param>
        /// <param name="key">密码字符串</param>
        public static byte[] AesEncrypt(byte[] data, string key)
        {
            //密钥取32字节的SHA256值，向量取其前16个字节
            var tmp = EncryptSHA256ToBytes(key, Encoding.UTF8);
            // This 16-byte array is the IV passed to CreateEncryptor, copied from the first half
            // of the hash. The full 32-byte hash is the key, so AES-256 is used.
            var keyFinal = new byte[16];
            Array.Copy(tmp, keyFinal, keyFinal.Length);

            byte[] encryptedData;
            using (AesManaged Aes = new AesManaged())
            {
                // AesManaged defaults to CBC with PKCS7 padding, so the output is rounded up to
                // the next 16-byte multiple. For example, 20 bytes in gives 32 out. The same
                // password always yields the same key and IV.
                encryptedData = Aes.CreateEncryptor(tmp, keyFinal).TransformFinalBlock(data, 0, data.Length);
                return encryptedData;
            }
        }

        /// <summary>
        /// AES解密。密钥为key的SHA256值，向量为该值的前16个字节。
        /// </summary>
        /// <param name="data">要解密的数据</param>
        /// <param name="key">密码字符串</param>
        public static byte[] AesDecrypt(byte[] data, string key)
        {
            //密钥取32字节的SHA256值，向量取其前16个字节
            var tmp = EncryptSHA256ToBytes(key, Encoding.UTF8);
            var keyFinal = new byte[16];
            // The key and IV must be derived exactly as in AesEncrypt. With a different password,
            // the padding check in TransformFinalBlock can throw; this method has no catch.
            Array.Copy(tmp, keyFinal, keyFinal.Length);

            byte[] encryptedData;
            using (AesManaged Aes = new AesManaged())
            {
                encryptedData = Aes.CreateDecryptor(tmp, keyFinal).TransformFinalBlock(data, 0, data.Length);
                return encryptedData;
            }
        }

        /// <summary>
        /// Rijndael加密。密钥为key的SHA256值，向量为该值的前16个字节。
        /// </summary>
        /// <param name="data">要加密的数据</param>
        /// <param name="key">密码字符串</param>
        public static byte[] RijndaelEncrypt(byte[] data, string key)
        {
            //密钥取32字节的SHA256值，向量取其前16个字节
            var tmp = EncryptSHA256ToBytes(key, Encoding.UTF8);
            // The key and IV are derived as in the AES methods: the hash is the 256-bit key and
            // its first 16 bytes are the IV.
            var keyFinal = new byte[16];
            Array.Copy(tmp, keyFinal, keyFinal.Length);

            byte[] encryptedData;
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                // RijndaelManaged defaults to a 128-bit block, CBC and PKCS7 padding, so with this
                // 16-byte IV its output matches AesEncrypt for the same data and password.
                encryptedData = rijndael.CreateEncryptor(tmp, keyFinal).TransformFinalBlock(data, 0, data.Length);
                return encryptedData;
            }
        }

        /// <summary>
        /// Rijndael解密。密钥为key的SHA256值，向量为该值的前16个字节。
        /// </summary>
        /// <param name="data">要解密的数据</param>
        /// <param name="key">密码字符串</param>
        public static byte[] RijndaelDecrypt(byte[] data, string key)
        {
            //密钥取32字节的SHA256值，向量取其前16个字节
            var tmp = EncryptSHA256ToBytes(key, Encoding.UTF8);
            var keyFinal = new byte[16];
            Array.Copy(tmp, keyFinal, keyFinal.Length);

            byte[] encryptedData;
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                // Decryption must use the same password as RijndaelEncrypt. Errors from
                // TransformFinalBlock are not caught.
                encryptedData = rijndael.CreateDecryptor(tmp, keyFinal).TransformFinalBlock(data, 0, data.Length);
                return encryptedData;
            }
        }
    }
}
