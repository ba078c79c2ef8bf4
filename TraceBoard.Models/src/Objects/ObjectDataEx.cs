/*
 * Extension methods that turn any object into a typed value by parsing its ToString text, falling
 * back to a default when the object is null or the text does not parse, plus a formatter for byte
 * counts. The conversions do not throw on unparsable text.
 */
using System;

namespace TraceBoard.Models.Objects
{
    public static class ObjectDataEx
    {
        /// <summary>
        /// Null gives defaultValue; a non-null object gives its ToString result, even an empty one.
        /// </summary>
        public static string ToStringEx(this object self, string defaultValue = null)
        {
            string r = defaultValue;
            if (self != null) r = self.ToString();
            return r;
        }

        public static byte ToByteEx(this object self, byte defaultValue = 0)
        {
            byte r = defaultValue;
            if (self != null)
            {
                try
                {
                    // Convert.ToByte throws on text that is out of range or not an integer, e.g.
                    // "300" or "1.5", and the catch then keeps defaultValue.
                    r = Convert.ToByte(self.ToString());
                }
                catch { }
            }
            return r;
        }
        public static int ToIntEx(this object self, int defaultValue = 0)
        {
            int r = defaultValue;
            if (self != null)
            {
                // TryParse writes 0 into r when it fails, so the default must be restored; without
                // this a failed parse of "abc" with default 5 would return 0.
                if (!int.TryParse(self.ToString(), out r)) r = defaultValue;
            }
            return r;
        }
        public static long ToLongEx(this object self, long defaultValue = 0)
        {
            long r = defaultValue;
            if (self != null)
            {
                if (!long.TryParse(self.ToString(), out r)) r = defaultValue;
            }
            return r;
        }
        public static float ToFloatEx(this object self, float defaultValue = 0)
        {
            float r = defaultValue;
            if (self != null)
            {
                // Float, double and decimal parsing use the current culture, so "1.5" can fail or
                // read differently where the decimal separator is a comma.
                if (!float.TryParse(self.ToString(), out r)) r = defaultValue;
            }
            return r;
        }
        public static double ToDoubleEx(this object self, double defaultValue = 0)
        {
            double r = defaultValue;
            if (self != null)
            {
                if (!double.TryParse(self.ToString(), out r)) r = defaultValue;
            }
            return r;
        }
        public static decimal ToDecimalEx(this object self, decimal defaultValue = 0)
        {
            decimal r = defaultValue;
            if (self != null)
            {
                if (!decimal.TryParse(self.ToString(), out r)) r = defaultValue;
            }
            return r;
        }
        public static bool ToBoolEx(this object self, bool defaultValue = false)
        {
            bool r = defaultValue;
            if (self != null)
            {
                // Upper-casing makes the check case-insensitive: "", "0" and "false" in any case
                // give false, any other text, including "no" or "off", gives true, and only null
                // yields defaultValue.
                string s = self.ToString().ToUpper();
                switch (s)
                {
                    case "":
                    case "0":
                    case "FALSE":
                        r = false;
                        break;
                    default:
                        r = true;
                        break;
                }
            }
            return r;
        }
        public static DateTime ToDateTimeEx(this object self)
        {
            DateTime r = DateTime.MinValue;
            if (self != null)
            {
                // A failed TryParse leaves MinValue in r, so null and unparsable text both return
                // DateTime.MinValue.
                DateTime.TryParse(self.ToString(), out r);
            }
            return r;
        }

        /// <summary>
        /// 转换文件大小
        /// </summary>
        /// <param name="fileLength">文件大小</param>
        /// <returns></returns>
        public static string ConvertFileSize(long fileLength, int digits = 1, string spltChar = "")
        {
            string r = string.Empty;
            // Thresholds are powers of 1024, e.g. 1536 → 1.5 → "1.5KB", or "1.5 KB" with spltChar
            // " "; values below 1024, negatives included, print as whole bytes.
            if (fileLength < 1024) r = string.Format("{0}{1}B", fileLength, spltChar);
            else if (fileLength < 1048576) r = string.Format("{0}{1}KB", Math.Round(fileLength * 1.0 / 1024, digits), spltChar);
            else if (fileLength < 1073741824) r = string.Format("{0}{1}MB", Math.Round((fileLength * 1.0 / 1024 / 1024), digits), spltChar);
            else if (fileLength < Math.Pow(1024, 4)) r = string.Format("{0}{1}GB", Math.Round((fileLength * 1.0 / 1024 / 1024 / 1024), digits), spltChar);
            else r = string.Format("{0}{1}TB", Math.Round((fileLength * 1.0 / 1024 / 1024 / 1024 / 1024), digits), spltChar);
            return r;
        }
    }
}
