namespace TraceBoard.Models.Data
{
    /// <summary>
    /// Package status trace
    /// NotReady ->
    /// </summary>
    public class PackageStatusType
    {
        /// <summary>
        /// 0 - package is still unready(downloading or extracting)
        /// </summary>
        public const string NotReady = "NotReady";
        /// <summary>
        /// 1 - package is ready (after downloading and extracting)
        /// </summary>
        public const string Ready = "Ready";
        /// <summary>
        /// 4 - package is not exists (file not found on server)
        /// </summary>
        public const string NotExists = "NotExists";
        /// <summary>
        /// 5 - package is error, or can not be downloaded
        /// </summary>
        public const string Error = "Error";
        /// <summary>
        /// 2 - package is sended to device
        /// </summary>
        public const string Sent = "Sent";
        /// <summary>
        /// 3 - receiving process is completed(package is unpacked)
        /// </summary>
        public const string Completed = "Completed";
    }
}
