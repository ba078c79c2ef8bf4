/*
 * Converts a 16-, 32- or 64-bit integer into a big-endian byte array, most significant byte first,
 * and throws InvalidOperationException for any other type argument.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// .NET ProtocolBuf 因为没有BitConverter.GetBytes(Object)，必须自己实现
    /// </summary>
    public class CloudConvertor
    {
        /// <summary>
        /// 自定义实现只允许Int16, Int32, Int64
        /// 也可以使用扩展方法实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="v"></param>
        /// <returns></returns>
        public static byte[] ToBytes<T>(T v)
        {
            TypeCode typeCode = Type.GetTypeCode(typeof (T));
            int byteCount = 0;
            // Going through dynamic lets the right shift below apply to the generic value, which
            // the compiler cannot do on an unconstrained T.
            dynamic value = v;
            switch (typeCode)
            {
                case TypeCode.Int16:
                    byteCount = 2;
                    break;
                case TypeCode.Int32:
                    byteCount = 4;
                    break;
                case TypeCode.Int64:
                    byteCount = 8;
                    break;
                default:
                    throw new InvalidOperationException("Unsupported423：You could .Expand this Method");
            }
            var arr = new byte[byteCount];
            for (int i = 0; i < byteCount; i++)
            {
                // The byte cast keeps the low 8 bits of each shift; for Int32 0x01020304, i=0
                // shifts by 24 giving 0x01, then 0x02, 0x03, 0x04.
                arr[i] = (byte) (value >> ((byteCount - i - 1)*8));
            }
            return arr;
        }
    }
}
