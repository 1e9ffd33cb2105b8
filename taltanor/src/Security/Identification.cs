/*
 * Produces short alphanumeric check codes and draws them onto a noisy bitmap. A caller usually
 * creates a code with CreateCheckCode, keeps it for comparison, and renders it with
 * CreateCheckCodeImage.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Text;

namespace taltanor.Security
{
    /// <summary>
    /// 验证方面的辅助类
    /// </summary>
    public static class Identification
    {
        /// <summary>
        /// 生成随机验证码。验证码由数字和字母组成，默认4个字符。
        /// </summary>
        public static string CreateCheckCode(int count = 4)
        {
            string strResult = string.Empty;
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                // A count of zero or less skips the loop and returns an empty string.
                for (int i = 0; i < count; i++)
                {
                    rng.GetBytes(buffer);
                    // Masking with int.MaxValue clears the sign bit, so n is non-negative and the
                    // modulo results stay in range.
                    int n = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
                    char c;
                    // The parity of n chooses digit or letter. For example, n = 14 gives '0' + 4 =
                    // '4', and n = 27 gives 'A' + 27 % 26 = 'B'.
                    if (n % 2 == 0)
                    {
                        c =(char)('0' + (ushort)(n % 10));
                    }
                    else
                    {
                        c =(char)('A' + (ushort)(n % 26));
                    }
                    strResult += ((char)c).ToString();
                }
            }
            return strResult;
        }

        /// <summary>
        /// 根据待显示的验证码生成显示图片
        /// </summary>
        public static Bitmap CreateCheckCodeImage(string checkCode)
        {
            if (checkCode == null || checkCode.Trim() == string.Empty)
            {
                return null;
            }
            // Width grows by 12.5 pixels per character, rounded up. A 4-character code gives a
            // 50x22 image.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)Math.Ceiling(checkCode.Length * 12.5), 22);
            Graphics g = Graphics.FromImage(image);
            try
            {
                //生成随机生成器
                Random random = new Random();
                //清空图片背景色
                g.Clear(Color.White);
                //画图片的背景噪音线
                for (int i = 0; i < 25; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);
                    // A new Pen is created for each of the 25 lines and is not disposed.
                    g.DrawLine(new Pen(Color.Silver), x1, y1, x2, y2);
                }

                Font font = new System.Drawing.Font("Arial", 12, (FontStyle.Bold | FontStyle.Italic));
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height), Color.Blue, Color.DarkRed, 1.2f, true);
                // The text is drawn after the background lines and before the noise pixels, so the
                // pixels overlay the characters.
                g.DrawString(checkCode, font, brush, 2, 2);
                //画图片的前景噪音点
                for (int i = 0; i < 100; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);

                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                //画图片的边框线
                g.DrawRectangle(new Pen(Color.Silver), 0, 0, image.Width - 1, image.Height - 1);
                g.Dispose();
                // The caller owns and must dispose the returned Bitmap. The Graphics object was
                // already disposed above.
                return image;
            }
            catch
            {
                g.Dispose();
                image.Dispose();
                // On any drawing failure, both objects are disposed and null is returned, the same
                // result as for blank input.
                return null;
            }
        }
    }
}
