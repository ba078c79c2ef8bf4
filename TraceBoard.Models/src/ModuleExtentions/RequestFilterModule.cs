/*
 * Watches requests whose rpid is in a fixed id set, which the comment below marks as causing heavy
 * disk IO. Init stores the application, subscribes to BeginRequest and fills the set. Dispose
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;
using System.Diagnostics;
using System.Reactive.Linq;

namespace TraceBoard.Models.ModuleExtentions
{
    internal class RequestFilterModule : IJModule
    {
        int EndId = 100150;
        JApplication app;
        private Stopwatch _stopwatcher;
        /// <summary>
        /// 以下请求会产生文件磁盘io过高导致课堂卡顿
        /// </summary>
        private HashSet<int> PidFilters = new HashSet<int>();

        public void Init(JApplication application)
        {
            app = application;
            application.BeginRequest += application_BeginRequest;
            AddPid();

            _stopwatcher = new Stopwatch();
        }

        private void AddPid()
        {
            PidFilters.Add(100006);//故障自动上报 
            PidFilters.Add(100060);//设备状态上传 
            PidFilters.Add(100052);//获取文稿最终分析结果 
            PidFilters.Add(100057);//通知文稿分析任务已完成 
            PidFilters.Add(100005); //配置信息下载 
            PidFilters.Add(100003);//检测升级 
        }

        void application_BeginRequest(object sender, EventArgs e)
        {
            var context = (JContext)sender;

            // Observable.Start runs this work on the default scheduler, so BeginRequest returns
            // without waiting. The rpid header is read inside that work, on another thread. For a
            // listed id such as 100003, the work reads the teacher address from the classroom
            // facade.
            Observable.Start(() =>
            {
                var requestId = (int)context.Request.Header["rpid"];
                if (PidFilters.Contains(requestId))
                {
                    var addr = ClassroomFacade.Instance.ClassRoom.TeacherAddress;
                }
            });
        }

        public void Dispose()
        {
            // After this, no request id matches the filter.
            PidFilters.Clear();
        }
    }
}
