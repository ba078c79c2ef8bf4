/*
 * Declares Platform Invoke entry points into AnswersCollectionSDK.dll, the callback message codes
 * and the delegate shape that library calls back through. The open call takes a port name string
 * and returns an int device value, which the start, stop, close, firmware-version and work-mode
 * calls take as their first argument.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace TraceBoard.Vote.HSJC
{
    public class AnswersCollection
    {
        private const string DLL_NAME = "AnswersCollectionSDK.dll";
        /// <summary>
        /// Codes arrive as the msg argument of CallbackDelegate; the int underlying type keeps them
        /// the same size as the native int.
        /// </summary>
        public enum CALLBACK_MSG : int
        {
            MSG_PULLEDOUT = 1,
            MSG_TEST_DATA = 2,
            MSG_ANSWER_DATA = 3,
            MSG_ATTENCE_DATA = 4,
            MSG_ERROR = 5,
            MSG_VRITIME = 6
        }
        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_Init();

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_Release();

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_EnumDevices(StringBuilder sComs);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_OpenDevice(string com);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_CloseDevice(int device);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_SetCallbackAddr(CallbackDelegate callback_addr);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_Start(int device);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_Stop(int device);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_GetFirmwareVer(int device, out byte major, out byte minor);

        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_GetMiddlewareVer(out byte major, out byte minor);


        [DllImport("AnswersCollectionSDK.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static int TB_SetWorkMode(int device, TBModeDef mode, string param, int timeout);

        /// <summary>
        /// Declared cdecl with four arguments, so a method registered through TB_SetCallbackAddr
        /// must take a device value, a message code, an int and a string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDelegate(int device, CALLBACK_MSG msg, int param1, string param2);

    }
}
