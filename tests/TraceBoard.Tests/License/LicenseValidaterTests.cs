using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using TraceBoard.Models.License;
using Xunit;

namespace TraceBoard.Tests.License
{
    /// <summary>
    /// Licence files that must be refused. No test makes a valid licence: every file or licence data
    /// below lacks a valid signature, is bound to another machine, or fails a date.
    /// </summary>
    [Collection("TraceClass data")]
    public class LicenseValidaterTests : IDisposable
    {
        private static readonly string LicenseFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass", "license.lic");

        private readonly MachineWideLock machineWideLock = new MachineWideLock("TraceClass");

        public LicenseValidaterTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LicenseFile));
            File.Delete(LicenseFile);
            SetLicenseData(null);
        }

        public void Dispose()
        {
            File.Delete(LicenseFile);
            SetLicenseData(null);
            machineWideLock.Dispose();
        }

        [Fact]
        public void MissingFileIsRefused()
        {
            Assert.Equal(ValidationResult.NoLicenseFile, LicenseValidater.ValidateLicense());
            Assert.Equal(AuthorizationType.FreeVersion, LicenseValidater.AuthType);
            AssertTheClassServerDoesNotStart();
        }

        [Fact]
        public void FileForThisMachineWithABadSignatureIsRefused()
        {
            var data = new LicenseData();
            data.AddData(LicenseDataType.Mac, new[] { ThisMachineCode() });
            data.AddData(LicenseDataType.StartDate, DateTime.UtcNow.Date.AddDays(-1).Ticks);
            data.AddData(LicenseDataType.EndDate, DateTime.UtcNow.Date.AddYears(1).Ticks);
            data.AddData(LicenseDataType.CurrentDate, DateTime.UtcNow.AddDays(-1).Ticks);
            File.WriteAllBytes(LicenseFile, LicenseFileBytes(data.GetStillData(null, null, false), data.GetDynamicData()));

            Assert.Equal(ValidationResult.Unauthorized, LicenseValidater.ValidateLicense());
            Assert.Equal(AuthorizationType.FreeVersion, LicenseValidater.AuthType);
            AssertTheClassServerDoesNotStart();
        }

        public static IEnumerable<object[]> RefusedLicenseData()
        {
            DateTime today = DateTime.UtcNow.Date;
            // another machine: the machine item is bound to other CPU, disk and card ids
            yield return new object[] { Encoder.DESEncrypt("BFEBFBFF000906EA" + "WD-0000" + "001122334455"), today.AddDays(-1), today.AddYears(1), today.AddDays(-1), ValidationResult.Unauthorized };
            // machine item removed
            yield return new object[] { null, today.AddDays(-1), today.AddYears(1), today.AddDays(-1), ValidationResult.Unauthorized };
            // expired
            yield return new object[] { "this machine", today.AddYears(-1), today.AddDays(-1), today.AddDays(-2), ValidationResult.Expired };
            // the clock set back behind the date stamped at the last start
            yield return new object[] { "this machine", today.AddDays(-1), today.AddYears(1), DateTime.UtcNow.AddDays(1), ValidationResult.Expired };
            // end date removed
            yield return new object[] { "this machine", today.AddDays(-1), null, today.AddDays(-1), ValidationResult.Expired };
        }

        [Theory]
        [MemberData(nameof(RefusedLicenseData))]
        public void LicenseDataIsRefused(string machine, DateTime? startDate, DateTime? endDate, DateTime currentDate, ValidationResult expected)
        {
            File.WriteAllBytes(LicenseFile, new byte[1]);
            var data = new LicenseData();
            if (machine != null)
            {
                // as read from a file: the MD5 of the machine code
                data.AddData(LicenseDataType.Mac, new[] { CoreAlgorithm.CreateMD5String(machine == "this machine" ? ThisMachineCode() : machine) });
            }
            if (startDate.HasValue)
            {
                data.AddData(LicenseDataType.StartDate, startDate.Value.Ticks);
            }
            if (endDate.HasValue)
            {
                data.AddData(LicenseDataType.EndDate, endDate.Value.Ticks);
            }
            data.AddData(LicenseDataType.CurrentDate, currentDate.Ticks);
            SetLicenseData(data);

            Assert.Equal(expected, LicenseValidater.ValidateLicense());
            Assert.NotEqual(AuthorizationType.OfficialVersion, LicenseValidater.AuthType);
            AssertTheClassServerDoesNotStart();
        }

        [Fact]
        public void UpdateStampsTheDateWithoutTouchingTheMachineAndDateItems()
        {
            var data = new LicenseData();
            data.AddData(LicenseDataType.Mac, new[] { "another machine" });
            data.AddData(LicenseDataType.StartDate, DateTime.UtcNow.Date.AddDays(-1).Ticks);
            data.AddData(LicenseDataType.EndDate, DateTime.UtcNow.Date.AddYears(1).Ticks);
            data.AddData(LicenseDataType.CurrentDate, DateTime.UtcNow.AddDays(-1).Ticks);
            byte[] before = LicenseFileBytes(data.GetStillData(null, null, false), data.GetDynamicData());
            File.WriteAllBytes(LicenseFile, before);

            data.Update();

            byte[] after = File.ReadAllBytes(LicenseFile);
            Assert.Equal(before.Length, after.Length);
            Assert.Equal(Slice(before, 0, 100), Slice(after, 0, 100));
            Assert.Equal(Slice(before, 113, before.Length - 113), Slice(after, 113, after.Length - 113));
            Assert.Equal(1, BitConverter.ToInt32(after, 100));
            Assert.Equal((byte)LicenseDataType.CurrentDate, after[104]);
            Assert.InRange(BitConverter.ToInt64(after, 105), DateTime.UtcNow.AddMinutes(-1).Ticks, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// The class server's start (JApplication.Start) validates each module it creates; a module
        /// that carries TraceBoard.Models.License's provider, as TraceBoard.Models's AuthenticationModule does, needs the whole licence.
        /// </summary>
        private static void AssertTheClassServerDoesNotStart()
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(LicensedModule), new LicensedModule()));
        }

        [LicenseProvider(typeof(TraceBoardLicenseProvider))]
        private class LicensedModule
        {
        }

        /// <summary>
        /// The machine item the code computes for this machine: its CPU, disk and authorised card.
        /// </summary>
        private static string ThisMachineCode()
        {
            return Encoder.DESEncrypt(HardWareInfo.Instance.CpuID + HardWareInfo.Instance.DiskID + Util.GetAuthNetworkCard()?.MacAddress);
        }

        /// <summary>
        /// The layout LicenseData reads: static items from 0, dynamic items from 100, then a
        /// 128-byte signature (here a wrong one).
        /// </summary>
        private static byte[] LicenseFileBytes(byte[] stillData, byte[] dynamicData)
        {
            var file = new byte[100 + dynamicData.Length + 128];
            Buffer.BlockCopy(stillData, 0, file, 0, stillData.Length);
            Buffer.BlockCopy(dynamicData, 0, file, 100, dynamicData.Length);
            for (int i = 100 + dynamicData.Length; i < file.Length; i++)
            {
                file[i] = (byte)i;
            }
            return file;
        }

        private static byte[] Slice(byte[] bytes, int start, int length)
        {
            var slice = new byte[length];
            Buffer.BlockCopy(bytes, start, slice, 0, length);
            return slice;
        }

        private static void SetLicenseData(LicenseData data)
        {
            typeof(LicenseData).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, data);
        }
    }
}
