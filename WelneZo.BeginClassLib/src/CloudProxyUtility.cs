/*
 * Sends JSON commands to the cloud teaching platform and unwraps the replies. A shared instance
 * built on first use reads the base address and maps each CloudRequestCommandType to an endpoint
 * name. Each call joins that name to the address and passes the result to request.GetResult for
 * the reply text. It then logs the reply, binds it to ResponseMessage and checks pret. On success
 * it returns presp.pdata as a typed object, a JObject or raw text; on failure it throws
 * CloudProxyException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using TRACEBoard.Logger;
using Newtonsoft.Json.Linq;

namespace WelneZo
{
    public class CloudProxyUtility
    {
        private static CloudProxyUtility _instance;
        /// <summary>
        /// If the constructor throws, e.g. for a blank cloud address, the first access to the type
        /// fails with TypeInitializationException and the type stays unusable for the rest of the
        /// process.
        /// </summary>
        static CloudProxyUtility() { _instance = new CloudProxyUtility(); }
        public static CloudProxyUtility Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }


        /// <summary>
        /// Only the commands listed here can be sent; each value is the final path segment of its
        /// endpoint URL.
        /// </summary>
        private Dictionary<CloudRequestCommandType, String> _commandMapping = null;
        private readonly String _cloudAddress = String.Empty;

        public CloudProxyUtility()
        {
            this._cloudAddress = AppConfigAgent.CloudUrl;
            if (string.IsNullOrWhiteSpace(this._cloudAddress)) throw new CloudProxyException("cloudproxy_message_002");
            this._commandMapping = new Dictionary<CloudRequestCommandType, string>
            {
                {CloudRequestCommandType.GetSid,"getsid"},//请求SID
                {CloudRequestCommandType.UserLogOn,"userlgn"},//登陆
                {CloudRequestCommandType.CurrentLessionResource,"getlessondesign"},//当前教学资源
                {CloudRequestCommandType.GuidanceResource,"getcourse"},//课程引导资源
                {CloudRequestCommandType.TestingResource,"gettest"},//检测资源
                {CloudRequestCommandType.DiscussResource,"getdiscuss"},//阅读分享
                {CloudRequestCommandType.CurrentHomeworkResource,"getwork"},//当前作业
                {CloudRequestCommandType.PreviousHomeworkResource,"getstuwork"},//历史作业
                {CloudRequestCommandType.StudentGuidanceResource,"getstucourse"},//上课引导数据
                {CloudRequestCommandType.ClassStudents,"getstubycls"},//获取班级学生信息
                {CloudRequestCommandType.SharedResource,"shareressearchkeyword"},//个人分享资源搜素资源
                {CloudRequestCommandType.FileUploadStatus,"isfileupload"},//获取文件上传状态
                {CloudRequestCommandType.PushSharedResource,"shareressearchpull"},//分享资源推送
                {CloudRequestCommandType.SetClassStatus,"lessonstatus"},//设置课堂状态 
                {CloudRequestCommandType.GetCloudServer,"cloudserver"},//获取上云服务器地址
                {CloudRequestCommandType.PrisingStudent,"praise"},//表扬学生
                {CloudRequestCommandType.GradeStudent,"centforce"},//学生成长力
                {CloudRequestCommandType.GradeTeacher,"teachforce"},//老师成长力

                {CloudRequestCommandType.TeacherPrivateResource,"geteachres"},//教师私有资源
                {CloudRequestCommandType.TeacherPrivateQuestion,"geteachqa"},//教师私有试题
                {CloudRequestCommandType.TeacherCloudQuestion,"gecloudqa"},//教师云端试题
                
                {CloudRequestCommandType.StudentGuidanceHomework,"getstuguide"},//授课中学生作业指导
                {CloudRequestCommandType.StudentHomeworkAnswering,"getstuworklist"},//学生作业回答
                {CloudRequestCommandType.GetPointDic,"getpointdic"},//获取知识点词典
                {CloudRequestCommandType.UpdatePoint,"updatepoint"},//更新学生知识点
            };
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="request"></param>
        /// <returns></returns>
        public TResult QueryData<TResult>(IJsonRequestData request)
        {
            if (!this._commandMapping.ContainsKey(request.rpid)) throw new CloudProxyException("cloudproxy_message_003");

            //获取响应消息
            String responseJson = request.GetResult(Path.Combine(this._cloudAddress, this._commandMapping[request.rpid]));
            // The reply is logged before parsing, so replies that later fail to bind are still
            // recorded.
            TestLog.WriteLogAndRow(String.Format(" 查询接口-数据响应：{0}", responseJson), "public TResult QueryData<TResult>(IJsonRequestData request)", "389");

            //解析成响应数据实例对象
            ResponseMessage response = JsonConvert.DeserializeObject<ResponseMessage>(responseJson);

            //检验返回状态
            if (!Convert.ToBoolean(response.pret))
            {
                //抛出业务异常
                if (null != response.presp)
                {
                    // The service's pbserrmsg becomes the exception message.
                    throw new CloudProxyException(responseJson, response.presp);
                }

                //抛出系统异常
                throw new CloudProxyException(responseJson);

            }

            // pdata holds a JToken, so its ToString() text is deserialized a second time into
            // TResult.
            return JsonConvert.DeserializeObject<TResult>(response.presp.pdata.ToString());
        }


        public JObject QueryData(IJsonRequestData request)
        {
            if (!this._commandMapping.ContainsKey(request.rpid)) throw new CloudProxyException("cloudproxy_message_003");

            //获取响应消息
            String responseJson = request.GetResult(Path.Combine(this._cloudAddress, this._commandMapping[request.rpid]));
            TestLog.WriteLogAndRow(String.Format(" 查询接口{{"+Path.Combine(this._cloudAddress, this._commandMapping[request.rpid])+"}}-数据响应：{0}", responseJson), " public JObject QueryData(IJsonRequestData request)", "416");

            //解析成响应数据实例对象
            ResponseMessage response = JsonConvert.DeserializeObject<ResponseMessage>(responseJson);

            //检验返回状态
            if (!Convert.ToBoolean(response.pret))
            {
                //抛出业务异常
                if (null != response.presp)
                {
                    // Here the exception message is the service's pbserrmsg, and the raw JSON is
                    // kept as InnerException.
                    throw new CloudProxyException(responseJson, response.presp);
                }

                //抛出系统异常
                throw new CloudProxyException(responseJson);
            }

            // JObject.Parse accepts only a JSON object, so a payload that is an array or a plain
            // value throws JsonReaderException.
            return JObject.Parse(response.presp.pdata.ToString());

        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="request"></param>
        public string UpdateData(IJsonRequestData request)
        {
            //获取响应消息
            String responseJson = request.GetResult(Path.Combine(this._cloudAddress, this._commandMapping[request.rpid]));
            // No ContainsKey check runs before the lookup above, so an unmapped rpid throws
            // KeyNotFoundException from the dictionary indexer.
            TestLog.WriteLogAndRow(String.Format(" 查询接口-数据响应：{0}", responseJson), "   public string UpdateData(IJsonRequestData request)", "443");

            //解析成响应数据实例对象
            ResponseMessage response = JsonConvert.DeserializeObject<ResponseMessage>(responseJson);

            //检验返回状态
            if (!Convert.ToBoolean(response.pret))
            {
                //抛出业务异常
                if (null != response.presp)
                {
                    TestLog.WriteLogAndRow(responseJson, "public void UpdateData(IJsonRequestData request)", "435");
                    // A business failure reports pbserrmsg; the raw reply appears only in the log
                    // entry written just before.
                    throw new CloudProxyException(response.presp.pbserrmsg, CloudErrorCode.FailureResult);
                }

                //抛出系统异常
                TestLog.WriteLogAndRow(responseJson, "public void UpdateData(IJsonRequestData request)", "440");
                // Without presp, the envelope's perrormessage is used; both kinds of failure carry
                // CloudErrorCode.FailureResult.
                throw new CloudProxyException(response.perrormessage, CloudErrorCode.FailureResult);

            }
            // A successful reply with no payload returns null instead of throwing; otherwise the
            // payload's JSON text is returned for the caller to parse.
            if (null != response && null != response.presp && null!=response.presp.pdata)
            {
                return response.presp.pdata.ToString();
            }
            else
            {
                return null;
            }
        }
    }
}
