/*
 * Declares how a host tracks user activity and screen state. It records last-active time per user
 * and connection, and pings the pad, either broadcast or to one connection. It resets status by
 * user type, recovers one user, starts and stops monitoring, and updates cut-screen and
 * lock-screen flags.
 */
using TraceBoard.Models.Plugins;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Activities
{
    public interface IUsersStatusActivity : IHost
    {
        void UpdateLastActiveTime(string userid, long connectionid);

        void SendPingToPad();

        void SendPingToPad(long connectionId);

        void UserStatusReset(UserType type);

        void UserStatusRecover(string userid);

        void StartUserStatusMonitor();

        void StopUserStatusMonitor();

        //教师总控台发送遥控命令之后就会更新遥控状态 不要看重客户端的回传数据
        //因为这时候学生端未必一定在线啊
        bool UpdateCutScreenStatus(string userid, bool isCutScreen, int rscreenindex);

        //锁屏是单播命令 必须学生客户端在线才能接收到命令
        //所以要等学生客户端反馈了命令 才能更新其锁屏状态
        bool UpdateLockScreenStatus(string userid, bool isLockScreen);
    }
}
