/*
 * Picks and drives the configured keypad implementation. OpenDevice builds it through
 * CreateVoteFactory from the numeric votetype app setting, initializes it, pauses 600 ms and opens
 * it. The result is stored in the shared static voteInstance, which CloseDevice and
 * SetCallBackDelegate then use.
 */
using System.Configuration;

namespace TraceBoard.Vote
{
    /// <summary>
    /// 表决器操作类，用于开启和关闭表决器设备
    /// </summary>
    public class VoteOperator
    {
        public static IVoteBase voteInstance;
        private static VoteOperator _instance;

        /// <summary>
        /// 单例构造函数
        /// </summary>
        private VoteOperator() { }

        // 表决器实例，如果为空进行实例化
        public static VoteOperator Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new VoteOperator();
                return _instance;
            }
        }

        // 开启表决器设备
        public void OpenDevice()
        {
            // int.Parse throws if the votetype setting is missing or not a whole number, before
            // any device is touched.
            int iType = int.Parse(ConfigurationManager.AppSettings["votetype"]);
            // 创建对应的表决器类型
            voteInstance = CreateVoteFactory.CreateVote(iType);
            voteInstance.InitDevice();
            System.Threading.Thread.Sleep(600);
            voteInstance.OpenDevice(); // 打开表决器设备
        }

        // 关闭打开的表决器设备
        public void CloseDevice()
        {
            if (voteInstance != null)
            {
                voteInstance.CloseDevice();
            }
        }

        // 设置表决器回调委托
        public void SetCallBackDelegate(VoteCallbackDelegate CallbackDelegateEvent)
        {
            // OpenDevice must run first, since voteInstance is null until then; CloseDevice
            // instead does nothing in that case.
            voteInstance.SetCallBackDelegate(CallbackDelegateEvent);
        }
    }
}
