/*
 * Checks request headers before a request is handled. Init subscribes to the application's
 * AuthenticateRequest event. The handler collects every header problem into one message and throws
 * InvalidInputParameterException if any problem was found. rpver must be non-blank, rpid must be
 * positive, and rsid is required for all request ids except 300001 and 400001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;
using System.ComponentModel;
using TraceBoard.Models.License;
using TraceBoard.Models.Exceptions;

namespace TraceBoard.Models.ModuleExtentions
{
    /// <summary>
    /// Authentication and logging on each operation
    /// </summary>
    [LicenseProvider(typeof(TraceBoardLicenseProvider))]
    public class AuthenticationModule : IJModule
    {
        private Dictionary<string, ModuleType> _modules = new Dictionary<string, ModuleType>(){
                {"TimelyTestController" , ModuleType.Testing},
                {"TimelyQuestionController" , ModuleType.Question},
                {"HomeworkController" , ModuleType.Homework},
                {"GuidanceController" , ModuleType.Guidance},
                {"ProbeController" , ModuleType.SelfProbe},
                {"GroupController" , ModuleType.GroupProbe},
                {"ExcerciseController" , ModuleType.Exercise},
                {"ClassAcitivityController" , ModuleType.Activity},
                {"ExamintionController" , ModuleType.Examination}
            };
        
        public void Init(JApplication application)
        {
            application.AuthenticateRequest += new EventHandler<JEventArgs>(application_AuthenticateRequest);
        }

        private void application_AuthenticateRequest(object sender, JEventArgs e)
        {
            JContext context = (JContext)sender;
            StringBuilder sb = new StringBuilder();
            // The rpver problem is appended, not thrown, so the rpid and rsid checks still run.
            var ver = (string)context.Request.Header["rpver"];
            if (string.IsNullOrWhiteSpace(ver))
                sb.Append("rpver不能为空");
            var rpid = (int)context.Request.Header["rpid"];
            if (rpid <= 0)
                sb.Append("rpid请求Id错误");
            // Only 300001 and 400001 skip the rsid check; ClientSourceDetectModule maps them to
            // the pad client and WelneZo. Any other id, including 0 or a negative one, falls to
            // default. For example, rpid 0 with a blank rpver and no rsid yields all three
            // messages joined.
            switch (rpid)
            {
                case 300001:    
                case 400001:        
                    break;
                default:                    
                    var id =(string) context.Request.Header["rsid"];
                    if (string.IsNullOrWhiteSpace(id))
                        sb.Append("rsid不能为空");
                    break;
            }
            // All failures are gathered first, so one exception reports every problem at once.
            if (sb.Length > 0)
                throw new InvalidInputParameterException(sb.ToString());
        }

        public void Dispose()
        {
        }
    }
}
