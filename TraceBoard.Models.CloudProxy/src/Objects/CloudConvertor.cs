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
            int num = 0;
            dynamic temp = v;
            switch (typeCode)
            {
                case TypeCode.Int16:
                    num = 2;
                    break;
                case TypeCode.Int32:
                    num = 4;
                    break;
                case TypeCode.Int64:
                    num = 8;
                    break;
                default:
                    throw new InvalidOperationException("Unsupported423：You could .Expand this Method");
            }
            var arr = new byte[num];
            for (int i = 0; i < num; i++)
            {
                arr[i] = (byte) (temp >> ((num - i - 1)*8));
            }
            return arr;
        }
    }
}
