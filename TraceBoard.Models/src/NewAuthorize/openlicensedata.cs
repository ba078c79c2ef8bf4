/*
 * Request payload for opening a licence: user licence, machine code, name, user IP, configuration,
 * and a software string of feature flags.
 */
namespace TraceBoard.Models.NewAuthorize
{
    public class openlicensedata
    {
        public string userlicense { get; set; }

        public string machinecode { get; set; }

        public string name { get; set; }

        public string userIp { get; set; }

        public string configuration { get; set; }
        /// <summary>
        /// 底层字段：1 远程答题和快速抢答，2 游戏功能，4 课前预习和导学，8 上课功能
        /// </summary>
        public string software { get; set; }
    }
}
