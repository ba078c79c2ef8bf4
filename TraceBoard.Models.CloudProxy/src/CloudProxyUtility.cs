/*
 * Wraps the cloud server's web API: each request's command type is mapped to a relative path, the
 * path is appended to the configured base URL, and the request object carries out the call itself
 * through GetResult. Every reply is logged raw and then read as a ResponseMessage envelope, whose
 * pret flag decides between throwing CloudProxyException and returning the presp.pdata payload as
 * a typed object, a JObject or plain text. One shared instance is created when the class is first
 * used, and its constructor fails if no base URL is configured. The session-ID helpers sit on top
 * of QueryData and turn every failure into a false result. Two small factory methods return file
 * request and response objects, and two return classes hold upload outcomes.
 */
namespace TraceBoard.Models.CloudProxy
{
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.IO;
    using System.Net.Security;
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;
    using TRACEBoard.Logger;
    using TraceBoard.Models.CloudProxy.Data;
    using TraceBoard.Models.CloudProxy.Objects;
    using TraceBoard.Models.Objects.Cloud;

    /// <summary>
    /// 文件上传状态
    /// </summary>
    public class FileStreamUploadReturn
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        public UploadFileReturnType ReturnType { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// 文件上传请求返回类型
    /// </summary>
    public class FileUploadRequestReturn
    {
        /// <summary>
        /// 返回类型
        /// </summary>
        public UploadFileReturnType ReturnType { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件格式名称
        /// </summary>
        public string FileExtensionName { get; set; }

        /// <summary>
        /// 文件说明
        /// </summary>
        public string FileDescription { get; set; }
    }

    /// <summary>
    /// Cloud功能访问类
    /// </summary>
    public class CloudProxyUtility
    {
        #region 属性

        /// <summary>
        /// Xml指令集
        /// </summary>
        private Dictionary<CloudRequestCommandType, string> commandList;

        /// <summary>
        /// Cloud Server地址
        /// </summary>
        private readonly string cloudUrl;

        /// <summary>
        /// Cloud功能访问实例
        /// </summary>
        private static CloudProxyUtility instance = new CloudProxyUtility();

        /// <summary>
        /// Cloud功能访问实例
        /// </summary>
        public static CloudProxyUtility Instance
        {
            // Returns the instance built by the static field initializer, so the constructor runs
            // at most once unless the instance is replaced through the setter.
            get
            {
                return instance;
            }
            // Stores whatever value is given, null included, and every later caller of Instance
            // gets that object.
            set
            {
                instance = value;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CloudProxyUtility()
        {
            cloudUrl = String.Empty;
            // The base URL comes from configuration, and each request URL is this value joined by
            // plain string concatenation to a path that begins with "/". A base ending in "/"
            // would therefore give a double slash.
            cloudUrl = WelneZo.AppConfigAgent.CloudUrl;

            // A null, empty or whitespace-only URL is rejected here. Because the shared instance
            // is built by a static field initializer, this exception reaches the first user of the
            // class wrapped in a TypeInitializationException.
            if (string.IsNullOrWhiteSpace(cloudUrl))
            {
                throw new CloudProxyException("未获取到 cloudServerUrl");
            }

            // Only the command types listed here can be sent. QueryData checks for the key, but
            // UpdateData indexes the dictionary directly, so an unlisted command there raises
            // KeyNotFoundException instead of CloudProxyException.
            this.commandList = new Dictionary<CloudRequestCommandType, string>
            {
                {
                    CloudRequestCommandType.GetSid,
                    @"/webapi/api/Common/GetSidRest"
                },
                {
                    CloudRequestCommandType.UserLogOn,
                    @"/webapi/api/Common/UserLogOnRest"
                },
                {
                    CloudRequestCommandType.UserLogOnByRuserId,
                    @"/webapi/api/Common/UserLogOnByRuserIdRest"
                },
                {
                    CloudRequestCommandType.CurrentLessionResource,
                    @"/webapi/api/Resource/GetCurrentResource"
                },
                {
                    CloudRequestCommandType.GuidanceResource,
                    @"/webapi/api/Resource/GetFudaoResource"
                },
                {
                    CloudRequestCommandType.TestingResource,
                    @"/webapi/api/Resource/GetCeshiResource"
                },
                {
                    CloudRequestCommandType.DiscussResource,
                    @"/webapi/api/Resource/GetTaolunResource"
                },
                {
                    CloudRequestCommandType.CurrentHomeworkResource,
                    @"/webapi/api/Homework/GetCurrentlesson"
                },
                {
                    CloudRequestCommandType.PreviousHomeworkResource,
                    @"/webapi/api/Homework/GetPreviouslesson"
                },
                {
                    CloudRequestCommandType.StudentGuidanceResource,
                    @"/webapi/api/Resource/GetStudentFudao"
                },
                {
                    CloudRequestCommandType.ClassStudents,
                    @"/webapi/api/Student/GetStudentInfo"
                },
                {
                    CloudRequestCommandType.SharedResource,
                    @"/webapi/Api/Resource/GetchildResource"
                },
                {
                    CloudRequestCommandType.FileUploadStatus,
                    @"/webapi/Api/Resource/IsReconnect"
                },
                {
                    CloudRequestCommandType.PushSharedResource,
                    @"/webapi/Api/Resource/SharedResource"
                },
                {
                    CloudRequestCommandType.SetClassStatus,
                    @"/webapi/api/Student/UpdateClassSignalState/"
                },
                {
                    CloudRequestCommandType.GetCloudServer,
                    @"/webapi/api/Common/DoFileAction"
                },
                {
                    CloudRequestCommandType.PrisingStudent,
                    @"/webapi/api/Resource/UpStudentTakeNotice"
                },
                {
                    CloudRequestCommandType.GradeStudent,
                    @"/webapi/Api/Resource/DoStudentMarkStar"
                },
                {
                    CloudRequestCommandType.GradeTeacher,
                    @"/webapi/Api/Resource/DoTeacherMarkStar"
                },
                {
                    CloudRequestCommandType.TeacherPrivateResource,
                    @"/webapi/api/Resource/GetTeacherPrivateResource"
                },
                {
                    CloudRequestCommandType.TeacherPrivateQuestion,
                    @"/webapi/api/Resource/GetTeacherPrivateQuestion"
                },
                {
                    CloudRequestCommandType.TeacherCloudQuestion,
                    @"/webapi/api/Resource/GetTeacherCloudQuestion"
                },
                {
                    CloudRequestCommandType.StudentGuidanceHomework,
                    @"/webapi/api/Homework/GetStudentFudaoHomework"
                },
                {
                    CloudRequestCommandType.StudentHomeworkAnswering,
                    @"/webapi/api/Homework/GetStudentHomework"
                },
                {
                    CloudRequestCommandType.GetPointDic,
                    @"/webapi/api/Point/GetPointDictionary"
                },
                {
                    CloudRequestCommandType.UpdatePoint,
                    @"/webapi/api/Point/UpdatePoint"
                },
                {
                    CloudRequestCommandType.SchoolCloudQuestion,
                    @"/webapi/api/Resource/GetSchoolCloudQuestion"
                },
                {
                    CloudRequestCommandType.GetLessonidByKPid,
                    @"/webapi/api/Resource/GetLessonidByKPid"
                },
                {
                    CloudRequestCommandType.TeacherNewSubjectInfo,
                    @"/webapi/api/Project/GetTeacherProject"
                },
                {
                    CloudRequestCommandType.UpdateTeacherNewSubjectInfo,
                    @"/webapi/api/Project/UpdateProject"
                },
                {
                    CloudRequestCommandType.StudentHomeworkAnsweringDetails,
                    @"/webapi/api/Homework/GetStudentHomeworkDetail"
                },
                {
                    CloudRequestCommandType.TeacherGetClassGroupInfo,
                    @"/webapi/api/Student/GetClassGroupByClassId"
                },
                {
                    CloudRequestCommandType.TeacherGetLessonStatus,
                    @"/webapi/api/Student/BacthSetupClassState"
                },
                {
                    CloudRequestCommandType.TeacherPrivateResourceNew,
                    @"/webapi/api/Resource/GetTTeacherPrivateResource"
                }
            };
        }
        #endregion

        #region 方法

        /// <summary>
        /// 查询数据并转换为指定类型
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns>返回的数据</returns>
        public TResult QueryData<TResult>(IJsonRequestData request)
        {
            // Rejects an unmapped command type before any network work, with a CloudProxyException
            // rather than a dictionary lookup failure.
            if (!this.commandList.ContainsKey(request.rpid))
            {
                throw new CloudProxyException("此命令还没有定义");
            }

            // The full address is the base followed by the mapped path. For example, a base of B
            // with GetSid gives B/webapi/api/Common/GetSidRest.
            var result = request.GetResult(this.cloudUrl + this.commandList[request.rpid]);

            // The raw reply is logged before parsing, so it is recorded even when the parsing
            // below throws.
            TestLog.WriteLogAndRow(string.Format("Component:Cloud服务器返回的Json字符串如下：{0}", result), "CloudProxy", "Call", false, false);

            // The envelope is read first. On success the pdata token is turned back into JSON text
            // with ToString and deserialized a second time into TResult, so TResult must match the
            // shape of pdata only, not the whole reply.
            var response = JsonConvert.DeserializeObject<ResponseMessage>(result);

            //判断返回结果
            if (!Convert.ToBoolean(response.pret))
            {
                // When the server sent a presp block, it is attached to the exception along with
                // the raw text so callers can inspect the server's details. Otherwise only the raw
                // reply is passed on.
                if (response.presp != null)
                {
                    throw new CloudProxyException(result, response.presp);
                }
                throw new CloudProxyException(result);
            }

            //返回正确数据
            return JsonConvert.DeserializeObject<TResult>(response.presp.pdata.ToString());
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns>返回的数据</returns>
        public JObject QueryData(IJsonRequestData request)
        {
            // Same guard as the generic overload: an unmapped command fails here with
            // CloudProxyException.
            if (!this.commandList.ContainsKey(request.rpid))
            {
                throw new CloudProxyException("此命令还没有定义");
            }

            var result = request.GetResult(this.cloudUrl + this.commandList[request.rpid]);

            // Unlike the generic overload, this log line also records the full request URL next to
            // the reply.
            TestLog.WriteLogAndRow(string.Format("Component:Cloud服务器" + this.cloudUrl + this.commandList[request.rpid] + "返回的Json字符串如下：{0}", result), "CloudProxy", "Call", false, false);

            // Success and failure follow the same rules as the generic overload. The difference is
            // that pdata is parsed with JObject.Parse, which throws if pdata is a JSON array or a
            // scalar rather than an object.
            var response = JsonConvert.DeserializeObject<ResponseMessage>(result);

            //判断返回结果
            if (!Convert.ToBoolean(response.pret))
            {
                if (response.presp != null)
                {
                    throw new CloudProxyException(result, response.presp);
                }
                else
                {
                    throw new CloudProxyException(result);
                }
            }

            //返回正确数据
            var parsed = JObject.Parse(response.presp.pdata.ToString());

            return parsed;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns>返回的数据</returns>
        public string UpdateData(IJsonRequestData request)
        {
            // Has no ContainsKey check, so a command type missing from commandList throws
            // KeyNotFoundException at this lookup.
            var result = request.GetResult(this.cloudUrl + this.commandList[request.rpid]);

            TestLog.WriteLogAndRow(string.Format("Component:Cloud服务器返回的Json字符串如下：{0}", result), "CloudProxy", "Call", false, false);

            // Failures here throw with a message string and CloudErrorCode.FailureResult, instead
            // of passing the raw reply and presp the way QueryData does.
            var response = JsonConvert.DeserializeObject<ResponseMessage>(result);

            //判断返回结果
            if (!Convert.ToBoolean(response.pret))
            {
                // With a presp block, the server's business error text pbserrmsg becomes the
                // exception message. The raw reply is logged again under UpdateData first, because
                // the exception does not carry it.
                if (response.presp != null)
                {
                    TestLog.WriteLogAndRow(result, "TraceBoard.CloudProxy", "UpdateData", false, false);

                    throw new CloudProxyException(response.presp.pbserrmsg, CloudErrorCode.FailureResult);
                }
                else
                {
                    // Without presp, the top-level perrormessage is used as the exception message
                    // instead.
                    TestLog.WriteLogAndRow(result, "TraceBoard.CloudProxy", "UpdateData", false, false);

                    throw new CloudProxyException(response.perrormessage, CloudErrorCode.FailureResult);
                }
            }
            else
            {
                // On success, pdata is returned as JSON text for the caller to parse. A success
                // reply with no presp or no pdata falls through to return null, so null means
                // success without data, not failure.
                if (response != null && response.presp != null && response.presp.pdata != null)
                {
                    return response.presp.pdata.ToString();
                }
            }

            //返回正确数据
            return null;
        }

        /// <summary>
        /// 向云端申请会话ID
        /// </summary>
        /// <param name="sid">会话ID，失败时为空</param>
        /// <returns>云端是否给出了会话ID</returns>
        public bool GetCloudSid(out string sid)
        {
            // Set first so the out value is null whenever the query throws before assigning it.
            sid = null;
            // Any exception from the query, whether an unmapped command, a transport error or a
            // server failure, is caught and logged, so this method reports failure only through
            // its bool result.
            try
            {
                // The GetSid request carries the shared RequestData.KEY and fixed values for OS,
                // version and channel. The call takes no caller input.
                var requestData = new CloudRequestData<SidParam>()
                {
                    rkey = RequestData.KEY,
                    rpid = CloudRequestCommandType.GetSid,
                    rparams = new SidParam() { rosver = "windows", rpubver = "2.1", rchannel = "0" }
                };
                // Goes through the generic QueryData, so the pdata payload must deserialize into
                // Sid, whose psid field holds the session ID.
                sid = QueryData<Sid>(requestData).psid;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace and the exception type are
                // dropped.
                TestLog.WriteLogAndRow(ex.Message, "CloudProxy", "GetCloudSid", false, false);
            }
            // A reply that succeeds but carries an empty or null psid also counts as failure.
            return !string.IsNullOrEmpty(sid);
        }

        /// <summary>
        /// 云端是否可用（能否取得会话ID）
        /// </summary>
        public bool IsCloudAvaliable()
        {
            // The session ID is thrown away, so each availability check costs a full GetSid round
            // trip to the server.
            string sid;
            return GetCloudSid(out sid);
        }

        /// <summary>
        /// 创建文件请求
        /// </summary>
        /// <param name="serverIp">服务器地址</param>
        /// <param name="port">端口</param>
        /// <returns>文件请求</returns>
        public IFileRequest CreateFileRequest(string serverIp, int port)
        {
            // Returns a new FileRequest on every call. The serverIp and port given are passed
            // straight to its constructor.
            return new FileRequest(serverIp, port);
        }

        /// <summary>
        /// 创建文件响应
        /// </summary>
        /// <param name="url">地址</param>
        /// <returns>文件响应</returns>
        public IFileResponse CreateFileResponse(string url)
        {
            // Returns a new FileResponse on every call for the given url.
            return new FileResponse(url);
        }

        #endregion
    }
}
