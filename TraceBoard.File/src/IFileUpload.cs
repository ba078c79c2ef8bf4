/*
 * Declares the service's HTTP routes for WCF's web programming model, each replying in JSON.
 * Chunked uploads go GET upload/begin/{lessonId} for an id, POST
 * upload/data/{lessonId}/{id}/{offset} per chunk, then GET upload/end/{lessonId}/{filetype}/{id}.
 * POST upload/{lessonId}/{filetype} takes a whole file at once.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;

namespace TraceBoard.File 
{
    [ServiceContract]
    public interface IFileUpload
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "upload/ping", Method = "GET",
            BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        Result Ping();

        [OperationContract]
        [WebInvoke(UriTemplate = "upload/getqrcode", Method = "GET",
            BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        ClassInfo GetQRCode();

        /// <summary>
        /// With a Bare body style the Stream parameter receives the raw request body, here a
        /// multipart form.
        /// </summary>
        [WebInvoke(UriTemplate = "upload/{lessonId}/{filetype}", Method = "POST",
                BodyStyle = WebMessageBodyStyle.Bare,
                RequestFormat = WebMessageFormat.Json,
                ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Result Upload(string lessonId, string filetype, Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "upload/begin/{lessonId}", Method = "GET",
            BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        FileId BenginUpload(string lessonId);


        /// <summary>
        /// {offset} arrives as text for the implementation to parse; the Stream holds the chunk's
        /// raw bytes.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "upload/data/{lessonId}/{id}/{offset}", Method = "POST", 
                BodyStyle = WebMessageBodyStyle.Bare, 
                RequestFormat = WebMessageFormat.Json, 
                ResponseFormat = WebMessageFormat.Json)]
        FileBlockUpladResult UploadData(string lessonId,string id, string offset, Stream stream);

        [WebInvoke(UriTemplate = "upload/end/{lessonId}/{filetype}/{id}", Method = "GET",
                BodyStyle = WebMessageBodyStyle.Bare,
                RequestFormat = WebMessageFormat.Json,
                ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        Result EndUpload(string lessonId, string filetype,string id);

    }
}
