/*
 * Content kinds with sparse values: media use 3, 5, 6 and 7, file formats start at 100, and Others
 * is 999.
 */
namespace TraceBoard.Models.Enums
{
    public enum ContentType
    {
        None = 0,

        Text = 3,
        Video = 5,
        Picture = 6,
        Audio = 7,

        Html = 100,
        /// <summary>
        /// 课件类型
        /// </summary>
        Tbk = 101,
        Document = 102,

        Json = 103,
        Xml = 104,
        Zip = 105,
        Others = 999
    }
}
