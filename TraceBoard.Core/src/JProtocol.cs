namespace TraceBoard.Core
{
    /// <summary>
    /// Push ids (ppid) the lesson controller sends. Where TraceBoard.Models's ResponseCommandType names the same
    /// push, the value is the same; the others are listed in the README.
    /// </summary>
    public static class JProtocol
    {
        public const int MSG_SHOW_BEGIN_CLASS_STATUS = 210001;
        public const int MSG_CUT_SCREEN = 210002;
        public const int MSG_CLOSING_MULTI_DISPLAY = 210003;
        public const int MSG_WATCH_SCREEN = 210004;
        public const int MSG_PRAISE = 210005;
        public const int MSG_LOCKSCREEN = 210006;
        public const int MSG_UNLOCKSCREEN = 210007;
        public const int MSG_PRO_TIMELY_SYNC = 210015;
        public const int MSG_PAD_EXAMINATION_SYNC = 210020;
        public const int RepeatTask = 210023;
        public const int MSG_PRO_SELFPROBE_SYNC = 210025;
        public const int MSG_PRO_GROUPPROBE_SYNC = 210030;
        public const int MSG_BROADCAST_RESULT = 210041;
        public const int MSG_CLOSING_BORADCAST = 210042;
        public const int MSG_TEACHER_TURNPAGECLOCK = 210043;
        public const int MSG_H5GAME_TASK_SYNC = 210120;
        public const int MSG_STUDENTCOMMIT = 110102;
        public const int MSG_STUDENTCOMMIT_END = 110103;
        public const int SetStudentOperating = 110383;
        public const int StudentOperating = 210384;
        public const int MSG_SET_SCORE = 310020;
        public const int MSG_FOLLOW_TEACHER = 210501;
        public const int MSG_CLOSING_MULTIPREVIEW = 210502;
        public const int MSG_EVALUATION = 210503;
        public const int MSG_EVALUATIONRESULT = 110504;
        public const int MSG_SHOW_STUDENTLEARNINGNOTE = 210505;
        public const int MSG_PRO_FINISH_EXAM = 210506;
    }
}
