/*
 * Generates a five-character verification code, stores an MD5 hash of it combined with a
 * configured key in a response cookie, and writes the code as a GIF image. ExecuteResult drives
 * the process: GenerateCheckCode picks the characters, then CreateCheckCodeImage draws them over
 * noise and streams the image bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;

using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using BeldeRia.Utility;
namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 输出验证码<br/>
    /// 例如:<br/>
    /// public ActionResult GetCheckCode()<br/>
    /// {<br/>
    ///     return new CheckCodeResult();<br/>
    /// }
    /// </summary>
    public class CheckCodeResult:ActionResult
    {
        public override void ExecuteResult(ControllerContext context)
        {
            // The hash covers the lowercase form while the image shows uppercase, so the drawn
            // text and the hashed text differ only in case.
            string checkCode = GenerateCheckCode().ToLower();//使用小写保证验证的不区分大小写
            HttpCookie responseCookie = new HttpCookie(@WebConfig.PrefixKey + "CheckCode");    //添加一个cookie保存验证码
            responseCookie.Value = Text.ToMD5(checkCode + WebConfig.PasswordKey);
            context.HttpContext.Response.Cookies.Add(responseCookie);
            CreateCheckCodeImage(checkCode.ToUpper(), context.HttpContext.Response);
        }

        #region 生成验证码
        private string GenerateCheckCode()
        {

            int number;
            char code;
            string checkCode = String.Empty;

            RandomNumberGenerator random = RandomNumberGenerator.Create();
            byte[] buffer = new byte[4];

            for (int i = 0; i < 5; i++)
            {
                random.GetBytes(buffer);
                // Masking with int.MaxValue clears the sign bit, so number is never negative and
                // both modulo results stay in range.
                number = BitConverter.ToInt32(buffer, 0) & int.MaxValue;

                // An even number gives a digit from '1' to '9' (number % 9 is 0–8), and an odd
                // number gives a letter from 'A' to 'Z'; e.g. 14 gives '1'+5 = '6', and 7 gives
                // 'A'+3 = 'D'. '0' is never produced.
                if (number % 2 == 0)
                    code = (char)('1' + (char)(number % 9));
                else
                    code = (char)('A' + (char)((number / 2) % 26));

                checkCode += code.ToString();
            }
            return checkCode;
        }

        /// <summary>
        /// 生成验证码
        /// </summary>
        /// <param name="checkCode"></param>
        private void CreateCheckCodeImage(string checkCode, HttpResponseBase response)
        {
            // For an empty or whitespace-only code no image is written, although ExecuteResult has
            // already set the cookie.
            if (checkCode == null || checkCode.Trim() == String.Empty)
                return;

            // The width allows 12.5 pixels per character, rounded up; five characters give
            // ceil(62.5) = 63 by 22 pixels.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)Math.Ceiling((checkCode.Length * 12.5)), 22);
            Graphics g = Graphics.FromImage(image);

            try
            {
                //生成随机生成器
                Random random = new Random();

                //清空图片背景色
                g.Clear(Color.White);

                //画图片的干扰线
                for (int i = 0; i < 10; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);

                    using (Pen pen = new Pen(Color.Silver))
                        g.DrawLine(pen, x1, y1, x2, y2);
                }

                using (Font font = new System.Drawing.Font("Arial", 13, (System.Drawing.FontStyle.Bold)))
                using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height), Color.Black, Color.Gray, 1.2f, true))
                    g.DrawString(checkCode, font, brush, 2, 1);

                //画图片的前景干扰点
                for (int i = 0; i < 20; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);

                    image.SetPixel(x, y, Color.FromArgb(139, 139, 139));
                }

                //画图片的边框线
                using (Pen pen = new Pen(Color.Silver))
                    g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);

                //保存图片数据
                MemoryStream stream = new MemoryStream();
                // The image is encoded into memory first, so the response content is cleared and
                // replaced only after encoding has succeeded.
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);

                //输出图片流
                response.ClearContent();
                response.ContentType = "image/Gif";
                response.BinaryWrite(stream.ToArray());
            }
            finally
            {
                // The finally block disposes the Graphics and the bitmap even when drawing or
                // saving throws.
                g.Dispose();
                image.Dispose();
            }
        }
        #endregion
    }
}
