/*
 * Makes a five-character code, stores its hash in a cookie, and writes the code as a noisy BMP
 * image in the response body. The cookie holds `Text.ToMD5` of the lowercased code plus
 * `WebConfig.PasswordKey`. Code that checks a submitted code has to lowercase the input and hash
 * it the same way, so the check ignores letter case.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BeldeRia.Core.Utils;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Security.Cryptography;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 验证码ActionResult
    /// </summary>
    public class CheckCodeResult : ActionResult
    {
        public override void ExecuteResult(ControllerContext context)
        {
            // The cookie is added before the image is written. `ClearContent` in
            // `CreateCheckCodeImage` discards only the body output, so the cookie stays in the
            // response.
            var checkCode = GenerateCheckCode().ToLower();

            var cookie = new HttpCookie(WebConfig.PrefixKey + "CheckCode");
            cookie.Value = Text.ToMD5(checkCode + WebConfig.PasswordKey);
            context.HttpContext.Response.Cookies.Add(cookie);

            CreateCheckCodeImage(checkCode.ToUpper(), context.HttpContext.Response);
        }

        private string GenerateCheckCode()
        {
            int number;
            char code;
            string checkCode = string.Empty;

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];

                for (int i = 0; i < 5; i++)
                {
                    random.GetBytes(bytes);
                    // Each character uses four fresh random bytes. Masking with `int.MaxValue`
                    // clears the sign bit, so `number` is never negative.
                    number = BitConverter.ToInt32(bytes, 0) & int.MaxValue;

                    // Even numbers give the digits '1' to '9', so '0' never appears, and odd
                    // numbers give 'A' to 'Z'. For example, 10 is even and 10 % 9 = 1, giving '2'.
                    // 7 is odd, and 7 / 2 = 3 gives 'D'.
                    if (number % 2 == 0)
                        code = (char)(49 + (ushort)(number % 9));
                    else
                        code = (char)(65 + (ushort)((number / 2) % 26));

                    checkCode += code.ToString();
                }
            }
            return checkCode;
        }

        private void CreateCheckCodeImage(string checkCode, HttpResponseBase response)
        {
            if (checkCode == null || checkCode.Trim() == String.Empty)
                return;

            // The width is 12.5 pixels per character, rounded up. Five characters give ceil(62.5)
            // = 63, and the height is 22.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)Math.Ceiling((checkCode.Length * 12.5)), 22);
            Graphics g = Graphics.FromImage(image);

            try
            {
                //生成随机生成器
                Random random = new Random();

                //清空图片背景色
                g.Clear(Color.White);

                //画图片的背景噪音线
                Pen pen = new Pen(Color.Silver);
                for (int i = 0; i < 10; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);

                    g.DrawLine(pen, x1, y1, x2, y2);
                }
                pen.Dispose();

                System.Drawing.Font font = new System.Drawing.Font("Arial", 13, FontStyle.Bold); ;
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height), Color.Black, Color.Gray, 1.2f, true);
                g.DrawString(checkCode, font, brush, 2, 1);
                font.Dispose();
                brush.Dispose();
                //画图片的前景噪音点
                for (int i = 0; i < 20; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);

                    image.SetPixel(x, y, System.Drawing.Color.FromArgb(139, 139, 139));
                }

                //画图片的边框线
                pen = new Pen(Color.Silver);
                g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);
                pen.Dispose();

                MemoryStream stream = new MemoryStream();
                image.Save(stream, ImageFormat.Bmp);

                byte[] buffer = stream.ToArray();
                stream.Dispose();

                // The image replaces any buffered body output and is sent as `image/bmp`.
                response.ClearContent();
                response.ContentType = "image/bmp";
                response.BinaryWrite(buffer);
            }
            finally
            {
                g.Dispose();
                image.Dispose();
            }
        }
    }
}
