/*
 * Conversion extensions on object that fall back to a default when the value is null. Each method
 * turns the value into text with ToString() and parses that text, so a boxed int 5 and the string
 * "5" convert the same way. The class sits in namespace System, so the methods are in scope in any
 * file of this assembly that imports System.
 */
using System;


namespace System
{
    /// <summary>
    /// Object 扩展
    /// </summary>
    internal static class ObjectDataEx
    {
        /// <summary>
        /// ToStringEx 带默认值转换字符
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static string ToStringEx(this object self, string defaultValue = null)
        {
            string ret = defaultValue;

            // Only null maps to defaultValue; an empty string is returned unchanged.
            if (null != self)
            {
                ret = self.ToString();
            }

            return ret;
        }

        /// <summary>
        /// ToByteEx 带默认值转换byte
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static byte ToByteEx(this object self, byte defaultValue = default(byte))
        {
            byte ret = defaultValue;

            if (null != self)
            {
                try
                {
                    // Convert.ToByte throws on text that is not numeric or lies outside 0 to 255,
                    // e.g. "300"; the catch then keeps defaultValue.
                    ret = Convert.ToByte(self.ToString());
                }
                catch { }
            }

            return ret;
        }

        /// <summary>
        /// ToIntEx 带默认值转换Int
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static int ToIntEx(this object self, int defaultValue = default(int))
        {
            int ret = defaultValue;

            if (null != self)
            {
                // For non-null input the result is whatever TryParse produces from the text;
                // defaultValue applies only to null.
                int.TryParse(self.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>
        /// ToLongEx 带默认值转换Long
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static Int64 ToLongEx(this object self, Int64 defaultValue = default(Int64))
        {
            Int64 ret = defaultValue;

            if (null != self)
            {
                // Same pattern with the Int64 range, so text such as "3000000000", which overflows
                // int, still converts here.
                Int64.TryParse(self.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>
        /// ToFloatEx 带默认值转换Float
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static float ToFloatEx(this object self, float defaultValue = default(float))
        {
            float ret = defaultValue;

            if (null != self)
            {
                // This and the two parsers below read the text with the current culture's number
                // format, so the decimal separator in the text must match that culture.
                float.TryParse(self.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>
        /// ToDoubleEx 带默认值转换Double
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static double ToDoubleEx(this object self, double defaultValue = default(double))
        {
            double ret = defaultValue;

            if (null != self)
            {
                double.TryParse(self.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>
        /// ToDecimalEx 带默认值转换Decimal
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static decimal ToDecimalEx(this object self, decimal defaultValue = default(decimal))
        {
            decimal ret = defaultValue;

            if (null != self)
            {
                // decimal keeps exact base-10 digits, e.g. "0.1" stays exactly 0.1, unlike float
                // and double.
                decimal.TryParse(self.ToString(), out ret);
            }

            return ret;
        }

        /// <summary>
        /// ToBoolEx 带默认值转换Boolean
        /// </summary>
        /// <param name="self"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static bool ToBoolEx(this object self, bool defaultValue = default(bool))
        {
            bool ret = defaultValue;

            if (null != self)
            {
                // Upper-casing makes the match case-insensitive: "", "0" and "false" in any case
                // give false, and any other text gives true, e.g. "no" or "2".
                string srcString = self.ToString().ToUpper();

                switch (srcString)
                {
                    case "":
                    case "0":
                    case "FALSE":
                        ret = false;
                        break;
                    default:
                        ret = true;
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// ToDateTimeEx 转换DateTime
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        internal static DateTime ToDateTimeEx(this object self)
        {
            // DateTime.MinValue stands for both null input and unreadable text, because a failed
            // TryParse also yields MinValue.
            DateTime ret = DateTime.MinValue;

            if (null != self)
            {
                DateTime.TryParse(self.ToString(), out ret);
            }

            return ret;
        }

    }
}
