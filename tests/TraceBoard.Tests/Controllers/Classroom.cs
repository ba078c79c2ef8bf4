using System;
using System.Collections.Generic;
using TraceBoard.Models.Enums;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// The lesson "lesson-1" of ClassModelFixture's package on the tests' class server, begun over
    /// TCP as the begin-class client does (sid 400001, lesson state 400003, begin 400002: a lesson
    /// in progress is restarted), the whiteboard's connection kept open (Board), the teacher's pad
    /// logged on (Teacher).
    /// </summary>
    internal sealed class Classroom : IDisposable
    {
        private readonly int port;
        private readonly ClassMode online;
        private readonly List<Pad> pads = new List<Pad>();

        public Classroom(CoreServerFixture server, ClassModelFixture lesson, ClassMode online)
        {
            this.port = server.Port;
            this.online = online;
            Board = Connect("welnezo");
            Board.Ok(400001, new { rosver = "Unix", rpubver = "1.0", rchannel = "0" });
            var state = (LessionStatusType)(int)Board.Ok(400003, new { lessonid = "lesson-1" })["plessonstatue"];
            bool running = state == LessionStatusType.InEvaluation || state == LessionStatusType.CompletedEvaluation
                || state == LessionStatusType.InProcessing || state == LessionStatusType.ErrorLessionid;
            Board.Ok(400002, new { lessionid = "lesson-1", teacherid = "teacher-1", teachersid = "teacher-sid", workingdir = lesson.WorkingDir, bookhandle = 0, online = (int)online, mode = running ? 2 : 0 });

            Teacher = Connect("teacher-sid");
            if (online == ClassMode.Offline)
                Teacher.Ok(300007);
            else
                Teacher.Ok(300005, new { rname = "T001", rpwd = "" });
        }

        public Pad Board { get; private set; }

        public Pad Teacher { get; private set; }

        public Pad Connect(string rsid)
        {
            var pad = new Pad(this.port, rsid);
            this.pads.Add(pad);
            return pad;
        }

        /// <summary>
        /// A student's pad logged on: offline by name, online by the roster's login and password.
        /// </summary>
        public Pad Student(string name, string password = null)
        {
            Pad pad = Connect("pad-" + name);
            pad.UserId = (string)(this.online == ClassMode.Offline
                ? pad.Ok(300008, new { rname = name })
                : pad.Ok(300006, new { rname = name, rpwd = password }))["pstudentid"];
            return pad;
        }

        public void Dispose()
        {
            this.pads.ForEach(p => p.Dispose());
        }
    }
}
