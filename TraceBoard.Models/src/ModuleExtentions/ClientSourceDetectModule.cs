/*
 * Tags each client with the kind of sender, judged from the request id it sends. ClientCreated
 * resets the client's Source to 0. BeginRequest, while Source is still 0, looks up the rpid header
 * in a fixed table, stores the mapped ClientSource as an int, and logs the result. An id that is
 * not in the table leaves Source at 0, so the lookup is tried again on the client's next request.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;

namespace TraceBoard.Models.ModuleExtentions
{
    public class ClientSourceDetectModule : IJModule
    {
        #region [private]
        private Dictionary<int, ClientSource> sourceTable = new Dictionary<int, ClientSource>
        {
            { 1, ClientSource.WatchingClient}, // CheckForUpdates
            { 400001, ClientSource.WelneZo},  //请求微课数据
            { 400002, ClientSource.WelneZo},  // 登陆地址
            { 400003, ClientSource.WelneZo},  // 笔迹测试
            { 300001, ClientSource.PadClient}, // 登陆
            { 300002, ClientSource.PadClient}, // 联系方式
            { 300004, ClientSource.PadClient}, // 上传打分
        };
        #endregion

        public void Init(JApplication application)
        {
            application.ClientCreated += new EventHandler<JClientCreatedEventArgs>(application_ClientCreated);
            application.BeginRequest += new EventHandler<JEventArgs>(application_BeginRequest);
        }

        private void application_ClientCreated(object sender, JClientCreatedEventArgs e)
        {
            e.Client.Source = 0;
        }

        private void application_BeginRequest(object sender, JEventArgs e)
        {
            JContext context = (JContext)sender; 
            int requestId = (int)context.Request.Header["rpid"];

            // Once a listed id has set a nonzero source, later requests never change it.
            if (context.Client.Source == 0)
            {
                context.Client.Source = GetSource(requestId);
                context.Logger.Debug("ClientSourceDetectModule::BeginRequest(ip={0}, source={1})", 
                    context.Client.IpAddress, (ClientSource)context.Client.Source);
            }
        }

        public void Dispose()
        {
        }


        /// <summary>
        /// For example, rpid 300004 returns PadClient, while an unlisted id such as 100016 returns
        /// 0.
        /// </summary>
        private int GetSource(int rpid)
        {
            if (sourceTable.ContainsKey(rpid))
                return (int)sourceTable[rpid];
            else
                return 0;
        }
    }
}
