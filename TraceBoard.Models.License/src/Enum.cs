using System;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 网卡类型
    /// </summary>
    public enum NetworkCardMediaTypeTypes
    {
        PCI,
        Wireless,
        Virtual
    }

    /// <summary>
    /// 网卡信息
    /// </summary>
    public class NetworkCard
    {
        public System.Net.NetworkInformation.PhysicalAddress MacAddress;
        public string IpAddress;
        public NetworkCardMediaTypeTypes MediaType;
    }



    /// <summary>
    /// 网络环境
    /// </summary>
    [Flags]
    public enum NetworkResult
    {
        NoNetwork = 0,
        UseWireNetworkCard = 1,
        UseWireless = 2,
        VirtualMachine = 4,
        MultiWireNetworkCard = 8       
    }

    /// <summary>
    /// 证书文件中各数据项
    /// </summary>
    public enum LicenseDataType : byte
    {
        Mac = 0x01,
        StartDate = 0x02,
        CurrentDate = 0x03,
        EndDate = 0x04,  
        Users = 0x05,
        Module = 0x06,
        Service = 0x07,
        Func = 0x08
    }

    /// <summary>
    /// 验证结果
    /// </summary>
    public enum ValidationResult
    {
        Unknown = 0,
        Unauthorized = 1,
        NoLicenseFile = 2,
        Expired = 3,
        Succeed = 4
    }


    /// <summary>
    /// 认证状态
    /// </summary>
    public enum AuthorizationType
    {
        FreeVersion = 0,
        TrialVersion = 1,
        ExpiredVersion = 2,
        OfficialVersion = 3
    }

    /// <summary>
    /// 功能标志
    /// </summary>
    [Flags]
    public enum FunctionType:long
    {
        None = 0,
        /// <summary>
        /// 多屏
        /// </summary>
        MultiScreens = 1,
        /// <summary>
        /// 重复课
        /// </summary>
        RepeatClass = 1 << 1
    }

    /// <summary>
    /// 模块标志
    /// </summary>
    [Flags]
    public enum ModuleType : long
    {
        None = 0,
        /// <summary>
        /// 测试管理
        /// </summary>
        Testing = 1,
        /// <summary>
        /// 随堂问题
        /// </summary>
        Question = 1 << 1,
        /// <summary>
        /// 自主探究
        /// </summary>
        SelfProbe = 1 << 2,
        /// <summary>
        /// 小组探究
        /// </summary>
        GroupProbe = 1 << 3,
        /// <summary>
        /// 课外拓展
        /// </summary>
        Homework = 1 << 4,
        /// <summary>
        /// 个别辅导
        /// </summary>
        Guidance = 1 << 5,
        /// <summary>
        /// 考试判卷
        /// </summary>
        Examination = 1 << 6,
        /// <summary>
        /// 课外活动
        /// </summary>
        Activity = 1 << 7,
        /// <summary>
        /// 课堂分组训练
        /// </summary>
        Exercise = 1 << 8
    }

    /// <summary>
    /// 服务标志
    /// </summary>
    [Flags]
    public enum ServiceType : long
    {
        None = 0,
        /// <summary>
        /// 统计分析
        /// </summary>
        Statistics = 1,
        /// <summary>
        /// 资源管理
        /// </summary>
        CloudSpace = 1 << 1
    }

}
