/*
 * Drives one HID voting receiver through SWHidApi.dll and turns its JSON callbacks into
 * card-number and answer pairs. InitDevice creates the callback delegate, opens the device at
 * index 0 and reads its system information. OpenDevice then rewrites two device parameters, starts
 * reading and the receive thread, and registers the delegate. CloseDevice stops reading and closes
 * the device. The native library calls ProcessDelegate, which closes the device on message 1 and,
 * on message 2, logs the payload, parses it and forwards the first key press to the handler given
 * to SetCallBackDelegate. InitDevice must run before OpenDevice, because the delegate that
 * OpenDevice registers is created there.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using RFID;
using TraceBoard.Vote.VoteType1;

namespace TraceBoard.Vote
{
    public class VoteType1Helper : IVoteBase
    {
        /// <summary>
        /// Device type byte filled by SWHid_ReadDeviceParam and passed back unchanged to
        /// SWHid_SetDeviceParam, so the parameter write targets the type the device reported.
        /// </summary>
        private byte m_bDevType;

        /// <summary>
        /// Holds the delegate handed to native code so it stays reachable for as long as this
        /// helper does; a delegate collected by the garbage collector while the library still calls
        /// its pointer fails at callback time. Null until InitDevice runs.
        /// </summary>
        SWHidApi.CallbackDelegate callFun;
        /// <summary>
        /// Single handler slot: SetCallBackDelegate assigns rather than adds, so a later call
        /// replaces the earlier handler.
        /// </summary>
        private event VoteCallbackDelegate VoteCallbackFun;

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitDevice()
        {
            // Created here rather than in OpenDevice, so calling OpenDevice without InitDevice
            // first registers a null delegate.
            callFun = new SWHidApi.CallbackDelegate(ProcessDelegate);

            // One 256-byte buffer is reused for each device-info query and afterwards for the
            // system-info query.
            byte[] byUsbInfo = new byte[256];
            int usbCount = 0;
            ushort i = 0;

            usbCount = SWHidApi.SWHid_GetUsbCount();
            for (i = 0; i < usbCount; i++)
            {
                SWHidApi.SWHid_GetUsbInfo(i, byUsbInfo);

                string szUsbInfo = Encoding.Default.GetString(byUsbInfo);
            }

            // Always opens index 0, whatever count was found above. A failed open returns with no
            // device open; the method returns void and throws nothing here, so the caller gets no
            // result either way.
            if (!(SWHidApi.SWHid_OpenDevice(0)))
            {
                return;
            }

            // A device that will not report its system information is closed again, so InitDevice
            // leaves either an open device that answered or none.
            if (!(SWHidApi.SWHid_GetDeviceSystemInfo(byUsbInfo)))
            {
                SWHidApi.SWHid_CloseDevice();
                return;
            }
        }

        /// <summary>
        /// 开启设备
        /// </summary>
        public void OpenDevice()
        {
            // 64-byte buffer, of which only the first 32 bytes are read and written; the length
            // argument is a byte, so at most 255 could be requested.
            byte[] byDevParam = new byte[64];

            // Reads the current parameter block so that the write below changes only bytes 1 and 6
            // and keeps every other byte as the device had it. A failed read returns before
            // anything is started.
            if (!(SWHidApi.SWHid_ReadDeviceParam(out m_bDevType, byDevParam, 32)))
            {
                return;
            }

            byDevParam[1] = 0;//答题
            byDevParam[6] = 1;//自动

            // If the write fails, the device keeps its previous mode and reading is never started.
            if (!(SWHidApi.SWHid_SetDeviceParam(m_bDevType, byDevParam, 32)))
            {
                return;
            }

            // Fixed 100 ms pauses separate the parameter write, the start of reading and the
            // callback setup, blocking the calling thread for about 200 ms in all.
            System.Threading.Thread.Sleep(100);


            SWHidApi.SWHid_StartRead();

            System.Threading.Thread.Sleep(100);

            // The callback machinery is initialised and the receive thread started before the
            // delegate address is registered; OpenDevice returns normally whatever these four
            // calls report.
            SWHidApi.SWHid_InitCallBack();

            SWHidApi.SWHid_StartRecvThread();

            SWHidApi.SWHid_SetCallbackAddrWithJsonNoSort(callFun);
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        public void CloseDevice()
        {
            // Stops reading before closing the device. Reached both through the interface and from
            // ProcessDelegate when message 1 arrives.
            SWHidApi.SWHid_StopRead();
            SWHidApi.SWHid_CloseDevice();
        }


        #region 回调

        /// <summary>
        /// May be called before or after OpenDevice; presses that arrive while no handler is set
        /// are parsed and then dropped.
        /// </summary>
        public void SetCallBackDelegate(VoteCallbackDelegate VoteCallbackFun)
        {
            this.VoteCallbackFun = VoteCallbackFun;
        }


        /// <summary>
        /// Entry point for the native library, matching the cdecl CallbackDelegate shape: msg
        /// selects the event, param1 is not read, and param2 carries the JSON text.
        /// </summary>
        public void ProcessDelegate(Int32 msg, Int32 param1, string param2)
        {
            // Message 1 closes the device and ignores any payload.
            if (msg == 1)
            {
                this.CloseDevice();
                return;
            }
            if (msg == 2)
            {
                // Every message-2 payload is logged at error level before parsing, so the raw JSON
                // is kept even if the parsing below throws.
                TRACEBoard.Logger.Logger.Instance.Error("投票器回调:" + param2, new object[] { });
            }
            if (msg == 2)
            {
                // Newtonsoft.Json matches property names case-insensitively by default, and absent
                // keys leave DevSN or AnswerKey null. A null AnswerKey, an empty list or an ID
                // that is not hexadecimal throws here; it is caught below, logged, and the press is dropped.
                string cardId;
                string key;
                try
                {
                    VoteData1 vote = Newtonsoft.Json.JsonConvert.DeserializeObject<VoteData1>(param2);
                    // Only the first key press in the list is used. Its ID is read as hexadecimal and
                    // written as a decimal padded with zeros to at least ten digits: ID "7A120" is
                    // 500000 and becomes "0000500000", while values above 9999999999 come out with
                    // eleven or more digits.
                    cardId = long.Parse(vote.AnswerKey[0].ID, System.Globalization.NumberStyles.HexNumber).ToString("D10");
                    // The key text is passed on unchanged as the answer, or as null if the entry has
                    // no Key.
                    key = vote.AnswerKey[0].Key;
                }
                catch (Exception ex)
                {
                    TRACEBoard.Logger.Logger.Instance.Error("投票器回调解析失败:" + ex.Message, new object[] { });
                    return;
                }

                // Without a handler the parsed press is discarded.
                if (VoteCallbackFun != null)
                {
                    VoteCallbackFun(cardId, key);
                }
            }
        }
        #endregion
    }



    /// <summary>
    /// 回调方法签名
    /// </summary>
    /// <param name="cardid"></param>
    /// <param name="answer"></param>
    public delegate void VoteCallbackDelegate(string cardid, string answer);
}

namespace RFID
{
    /// <summary>
    /// Static Platform Invoke declarations for VoteType1\SWHidApi.dll, loaded on the first call to
    /// any of them. Imports with no calling convention use the platform default, which is standard
    /// call on Windows, while those marked Cdecl use cdecl. Methods declared to return bool are
    /// marshalled from a four-byte Win32 BOOL by default. Byte-array arguments are passed as
    /// buffers that the caller allocates, so each array must be at least as long as the length
    /// argument or the data the library writes.
    /// </summary>
    public class SWHidApi
    {

        /// <summary>
        /// 对DLL的初始化
        /// </summary>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern void SWHid_DllInt();

        /// <summary>
        /// 获得系统上HID设备的数量
        /// </summary>
        /// <returns>返回系统上HID设备的数量</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern int SWHid_GetUsbCount();

        /// <summary>
        /// 获得特定索引位置的SWHid设备的信息
        /// </summary>
        /// <param name="iIndex">SWHid设备的位置索引</param>
        /// <param name="pucDeviceInfo">索引位置的SWHID设备的信息回填</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_GetUsbInfo(UInt16 iIndex, byte[] pucDeviceInfo);

        /// <summary>
        /// 打开特定索引位置的SWHid设备
        /// </summary>
        /// <param name="iIndex">SWHid设备的位置索引</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_OpenDevice(UInt16 iIndex);

        /// <summary>
        /// 关闭已经打开的SWHid设备
        /// </summary>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern void SWHid_CloseDevice();

        /// <summary>
        /// SWHid设备重启
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_RebootDevice();

        /// <summary>
        /// 开始发送问题信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StartRead();

        /// <summary>
        /// 停止发送问题信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StopRead();

        /// <summary>
        /// 停止发送答案信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StopAnswerRead();

        /// <summary>
        /// 开始发送答案信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StartAnswerRead();

        /// <summary>
        /// 停止发送考勤信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StopAttenceRead();

        /// <summary>
        /// 开始发送考勤信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StartAttenceRead();

        /// <summary>
        /// 停止发送应到/未到信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StopInOutRead();

        /// <summary>
        /// 开始发送应到/未到信息
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StartInOutRead();

        /// <summary>
        /// 获取SWHid设备的系统信息
        /// </summary>
        /// <param name="pucSystemInfo">接收SWHid设备的系统信息</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_GetDeviceSystemInfo(byte[] pucSystemInfo);

        /// <summary>
        /// 读取SWHid设备公共信息
        /// </summary>
        /// <param name="pucDeviceType">接收SWHid设备类型</param>
        /// <param name="pucDeviceParam">接收SWHid设备参数</param>
        /// <param name="ucParamLength">接收SWHid设备参数长度</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_ReadDeviceParam(out byte pucDeviceType, byte[] pucDeviceParam, byte ucParamLength);

        /// <summary>
        /// 设置SWHid设备公共信息
        /// </summary>
        /// <param name="pucDeviceType">输入SWHid设备类型(默认为0)</param>
        /// <param name="pucDeviceParam">输入SWHid设备参数</param>
        /// <param name="ucParamLength">输入SWHid设备参数长度</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_SetDeviceParam(byte pucDeviceType, byte[] pucDeviceParam, byte ucParamLength);

        /// <summary>
        /// 设置SWHid设备公共信息为默认值
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_DefaultDeviceParam();

        /// <summary>
        /// 开启SWHid设备网络参数
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_EnableDeviceNetParam();

        /// <summary>
        /// 读取SWHid设备网络配置参数
        /// </summary>
        /// <param name="pucDeviceType">接收SWHid设备类型</param>
        /// <param name="pucDeviceNetParam">接收SWHid设备网络参数</param>
        /// <param name="ucParamLength">接收SWHid设备网络参数长度</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_ReadDeviceNetParam(out byte pucDeviceType, byte[] pucDeviceNetParam, byte ucParamLength);

        /// <summary>
        /// 设置SWHid设备网络配置参数
        /// </summary>
        /// <param name="pucDeviceType">输入SWHid设备类型(默认为0)</param>
        /// <param name="pucDeviceNetParam">输入SWHid设备网络参数</param>
        /// <param name="ucParamLength">输入SWHid设备网络参数长度</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_SetDeviceNetParam(byte pucDeviceType, byte[] pucDeviceNetParam, byte ucParamLength);

        /// <summary>
        /// 设置SWHid设备网络参数为默认值
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_DefaultDeviceNetParam();

        /// <summary>
        /// 读取SWHid设备MAC
        /// </summary>
        /// <param name="pucDeviceNetMac">接收SWHid设备MAC</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_ReadDeviceNetMac(byte[] pucDeviceNetMac);

        /// <summary>
        /// 设置SWHid设备MAC
        /// </summary>
        /// <param name="pucDeviceNetMac">输入SWHid设备MAC</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_SetDeviceNetMac(byte[] pucDeviceNetMac);

        /// <summary>
        /// 升级设备固件数据
        /// </summary>
        /// <param name="iUpgradeDataLength">升级数据长度</param>
        /// <param name="iDataPackNumber">数据包序号</param>
        /// <param name="pucUpgradeData">包中升级数据</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_UpgradeDevData(UInt32 iUpgradeDataLength, UInt32 iDataPackNumber, byte[] pucUpgradeData);

        /// <summary>
        /// 设备固件升级结束
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_UpgradeDevEnd();

        ////////////////////////////////////////////////
        /// 投票器参数
        ////////////////////////////////////////////////
        /// <summary>
        /// 读取设备中的时间
        /// </summary>
        /// <param name="pucDeviceTime">返回格式为年月日时分秒,7字节,前6个字节分别表示年月日时分秒，使用BCD码,最高位可以为符号(0:+,1:-),最后一个字节为UnixTime的高8位</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_ReadDeviceTime(byte[] pucDeviceTime);

        /// <summary>
        /// 调整设备中的时间
        /// </summary>
        /// <param name="pucDeviceTime">设置的格式为年月日时分秒,7字节,前6个字节分别表示年月日时分秒，使用BCD码,最高位符号(0不处理,1:+,2:-),最后一个字节为UnixTime的高8位,如果0xFF则不处理。</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_SetDeviceTime(byte[] pucDeviceTime);

        /// <summary>
        /// 读取设备中的考勤白名单
        /// </summary>
        /// <param name="pucWhiteList">返回考勤白名单中的卡号</param>
        /// <param name="piWhiteListNum">返回白名单中记录数</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_ReadWhiteList(byte[] pucWhiteList, out UInt16 piWhiteListNum);

        /// <summary>
        /// 写入考勤白名单到设备
        /// </summary>
        /// <param name="pucWhiteList">设置的考勤白名单中的卡号 HEX</param>
        /// <param name="iWhiteListNum">设置白名单中记录数</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_WriteWhiteList(byte[] pucWhiteList, UInt16 iWhiteListNum);

        /// <summary>
        /// 删除设备中的考勤白名单
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_DeleteAllWhiteList();

        /// <summary>
        /// 删除设备中的考勤白名单指定的某一卡号
        /// </summary>
        /// <param name="pucWhiteList">需要删除的卡号，所有置0表示删除所有白名单</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_DeleteOneWhiteList(byte[] pucWhiteList);

        /// <summary>
        /// 获取设备离线缓存JSON记录条数
        /// </summary>
        /// <param name="piDevCacheCount">离线缓存中记录条数 10进制 回填</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWCom_GetDevCacheCount(out UInt16 piDevCacheCount);

        /// <summary>
        /// 读取设备离线缓存JSON记录
        /// </summary>
        /// <param name="pucDevJsonCache">离线缓存中的Json数据记录  out</param>
        /// <param name="piDevCacheLength">回填pucDevJsonCache有效长度</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHID_GetDevCache(byte[] pucDevJsonCache, out UInt16 piDevCacheLength);

        /// <summary>
        /// 删除设备离线缓存JSON记录
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHID_DelDevCacheCount();

        ////////////////////////////////////////////////
        /// 集成了回调的独立接口
        ////////////////////////////////////////////////
        /// <summary>
        /// 初始化回调
        /// </summary>
        /// <returns>是否注册成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_InitCallBack();

        /// <summary>
        /// 释放回调
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_ReleaseCallBack();

        /// <summary>
        /// 启动接收线程
        /// </summary>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll")]
        public static extern bool SWHid_StartRecvThread();
        ////////////////////////////////////////////////


        /// <summary>
        /// 设置收到HID的JSON数据后回调的方式
        /// 1. 特点：消息中的键值对按双引号内的字符串由小到大排序,并且没有[]包围
        /// 2. 格式范例：{"ANSWER":"1","APPVER":"0.0.0.0","ASSID":"17","CARDID":"0008010231","DEVSN":"2.4G000079","SENDID":"A","SWVER":"3.8.2.7","TIME":"2017-04-25 15:40:48.931"}
        /// </summary>
        /// <param name="pfAddr">回调执行指针</param>
        /// <returns>是否成功</returns>
        [DllImport("VoteType1\\SWHidApi.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SWHid_SetCallbackAddrWithJsonNoSort(CallbackDelegate pfAddr);

        /// <summary>
        /// 回调方法签名
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDelegate(Int32 msg, Int32 param1, string param2);
    }
}
