/*
 * Request body giving a platform, an integer width and height, and the statistics page type
 * wanted.
 */
using Newtonsoft.Json;

namespace ExamStatisServer.Request.RequestData
{
    public class StatisticsUrlRequest
    {
        public string platform { set; get; }
        public int width { set; get; }
        public int height { set; get; }
        public StatisticsServicePageType pagetype { set; get; }
    }
}
