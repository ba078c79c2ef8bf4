/*
 * Numeric error codes for service checks, numbered consecutively from 40001 to 40010, covering
 * network, license, SQLite and service failures.
 */
namespace TraceBoard.ServiceCheck
{
    public enum ErrorCode
    {
        NoNetwork = 40001,
        NoWireNetworkCard = 40002,
        LicenseError = 40003,
        NotFoundSQLite = 40004,
        ServiceNotRun = 40005,
        LicenseFial = 40006,
        UseWireless = 40007,
        IeLowversion = 40008, 
        SSCERuntimeError =40009,
        /// <summary>
        /// 服务启动失败
        /// </summary>
        ServiceStartError=40010
    }
}
