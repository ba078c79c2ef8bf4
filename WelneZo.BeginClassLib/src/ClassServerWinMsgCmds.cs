/*
 * Holds EXITNOINFO, an Int32 command code for window messages.
 */
using System;

namespace WelneZo
{
    public class ClassServerWinMsgCmds
    {
        public const Int32 EXITNOINFO = 0x9030;
    }
}
