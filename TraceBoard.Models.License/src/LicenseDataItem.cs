/*
 * Represents one typed license value, with its serialization and its check. GetBytes writes a
 * one-byte type tag followed by the value in the layout LicenseData.ReadData reads back, replacing
 * MAC strings with their MD5. Valid checks the stored value against current conditions: the
 * machine code against codes built from CPU ID, disk ID and MAC, the user limit and bit masks
 * against a supplied value, and the dates against the UTC clock. Each date check and the
 * machine-code check write a line through LogerHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 授权文件数据对象
    /// </summary>
    public class LicenseDataItem
    {
        private const string const_ignore_mac = "000000000000";
        /// <summary>
        /// Stands in for the disk ID in a second computed code, so a license built with this text
        /// instead of the real disk ID still matches.
        /// </summary>
        private const string const_ignore_diskid = "TRACECLASSLICENSE";

        /// <summary>
        /// 获取数据类型
        /// </summary>
        public LicenseDataType DataType { get; set; }

        /// <summary>
        /// 获取数据
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 对象转换为字节数组
        /// </summary>
        /// <returns>转换结果</returns>
        public Byte[] GetBytes()
        {
            List<byte> buffer = new List<byte>();

            // The enum value is truncated to one byte, matching ReadType.
            buffer.Add((byte)DataType);

            switch (DataType)
            {
                case LicenseDataType.Mac:
                    // Data must be a string[] for Mac and an Int32 or Int64 for the other types;
                    // any other boxed type throws InvalidCastException.
                    buffer.AddRange(GenerateBytesFromMacList((String[])Data));
                    break;
                case LicenseDataType.Users:
                    buffer.AddRange(BitConverter.GetBytes((Int32)Data));
                    break;
                case LicenseDataType.Module:
                case LicenseDataType.Service:
                case LicenseDataType.Func:
                    buffer.AddRange(BitConverter.GetBytes((Int64)Data));
                    break;
                case LicenseDataType.StartDate:
                case LicenseDataType.CurrentDate:
                case LicenseDataType.EndDate:
                    buffer.AddRange(BitConverter.GetBytes((Int64)Data));
                    break;
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// 验证数据
        /// </summary>
        /// <param name="data">授权文件中的数据</param>
        /// <returns>是否通过验证</returns>
        public bool Valid(object data)
        {
            bool result = false;

            switch (DataType)
            {
                case LicenseDataType.Mac:
                    {
                       // Compares against the Mac item held by the shared Instance rather than
                       // this item's Data, using only its first entry.
                       var licenses = (string[])LicenseData.Instance.GetData(LicenseDataType.Mac);
                        string encCode = string.Empty;
                        if (licenses != null && licenses.Length > 0)
                            encCode = licenses[0];

                        var currentMac = string.Empty;
                        var authNetworkCard = Util.GetAuthNetworkCard();

                        if(authNetworkCard!=null && authNetworkCard .MacAddress !=null)
                            currentMac = authNetworkCard.MacAddress.ToString();

                        var cpuID = HardWareInfo.Instance.CpuID;
                        var diskID = HardWareInfo.Instance.DiskID;
                        // The expected code is the MD5 of the uppercase hex DES ciphertext of CPU
                        // ID + disk ID + MAC, passed through Util.BytesToString; without a network
                        // card the MAC part is empty.
                        string enStr = Encoder.DESEncrypt(cpuID + diskID + currentMac);
                        var code = Util.BytesToString(CoreAlgorithm.CreateMD5(enStr));

                        string enIneDisk = Encoder.DESEncrypt(cpuID + const_ignore_diskid + currentMac);
                        var codeIgnoreDisk = Util.BytesToString(CoreAlgorithm.CreateMD5(enIneDisk));

                        // A match with either the full code or the disk-independent code counts as
                        // a pass.
                        if (encCode == code || encCode == codeIgnoreDisk)
                        {
                            var msg=string.Format("授权通过::cpuid={0},diskid={1},mac={2}",cpuID,diskID,currentMac);
                            LogerHelper.WriteLog(msg);
                            result = true;
                        }else
                        {
                            string msg = string.Format("授权失败::授权码校验失败,cpuid={0},diskid={1},mac={2}", cpuID, diskID, currentMac);
                            LogerHelper.WriteLog(msg);
                            result = false;
                        }

                        #region 多节点模式机器码验证
                        //多节点模式机器码验证
                        
                        string  strMachineCode = TraceBoard.Service.Tools.Common.MachineCodeManage.MachineCode;
                        // The stored code is split on '.', and its first part is stripped of
                        // square brackets before comparison, so "[ABC].x" yields "ABC".
                        string[] machines = encCode.Split('.');
                        string  strLicenseMachineCode = machines[0].Replace("[", "").Replace("]", "");
                        bool isMultiLicenseSucceed = strMachineCode == strLicenseMachineCode ? true : false;

                        // A hashed-code match returns true even when the machine code differs;
                        // otherwise the result is whether the machine code matched.
                        if (!result)
                            return isMultiLicenseSucceed;
                        #endregion
                    }
                    result = true;
                    break;
                case LicenseDataType.Users:
                    // The comparison is strictly greater: a limit of 10 accepts 9 users but
                    // rejects 10.
                    result = (Int32)Data > (Int32)data;
                    break;
                case LicenseDataType.Module:
                case LicenseDataType.Service:
                    {
                        Int64 num = (Int64)data;
                        // Passes when every bit in the requested mask is set in the licensed mask.
                        // Licensed 0b1011 accepts a request of 0b0011 but rejects 0b0100, and a
                        // request of 0 always passes.
                        result = (num & ((Int64)Data)) == num;
                    }
                    break;
                case LicenseDataType.EndDate:
                    // Compares against midnight of today's UTC date, so an end date of today at
                    // 00:00 still passes for the rest of the day.
                    result = (Int64)Data >= DateTime.UtcNow.Date.Ticks;
                    LogerHelper.WriteLog("授权时间验证::EndDate="+new DateTime((Int64)Data).ToString()+",CurrDate="+DateTime.UtcNow.ToString());
                    break;
                case LicenseDataType.StartDate:
                    // A start date later than today's UTC midnight fails, so a start at 10:00
                    // today only passes from tomorrow.
                    result = (Int64)Data <= DateTime.UtcNow.Date.Ticks;
                    LogerHelper.WriteLog("授权时间验证::StartDate=" + new DateTime((Int64)Data).ToString() + ",CurrDate=" + DateTime.UtcNow.ToString());
                    break;
                case LicenseDataType.CurrentDate:
                    DateTime timer = DateTime.UtcNow;
                    // Passes only when the clock is not earlier than the stored time that Update
                    // refreshes, so a clock set back before the last recorded moment fails.
                    result = timer.Ticks >= (Int64)Data;
                    LogerHelper.WriteLog("授权时间验证::CurrentDate=" + new DateTime((Int64)Data).ToString() + ",CurrDate=" + DateTime.UtcNow.ToString());
                    break;
            }

            return result;
        }

        #region 4.private function

        /// <summary>
        /// mac列表生成字节列表,MD5
        /// </summary>
        /// <param name="data">mac列表</param>
        /// <returns>字节列表</returns>
        private byte[] GenerateBytesFromMacList(string[] data)
        {
            List<byte> buffer = new List<byte>();

            // Writes a count prefix and then one 16-byte MD5 per string, so n strings produce 4 +
            // 16n bytes.
            buffer.AddRange(BitConverter.GetBytes(data.Length));

            foreach (var str in data)
            {
                buffer.AddRange(CoreAlgorithm.CreateMD5(str));
            }

            return buffer.ToArray();
        }

        #endregion
    }
}
