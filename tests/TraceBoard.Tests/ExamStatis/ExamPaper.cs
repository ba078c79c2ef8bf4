using Newtonsoft.Json;

namespace TraceBoard.Tests.ExamStatis
{
    /// <summary>
    /// A paper of one section worth 10: 1.1 (cloud number q1) a single choice, key B, 5 points;
    /// 2.1 (q2) a multiple choice (group type 60), key A;C, 5 points.
    /// </summary>
    internal static class ExamPaper
    {
        public static object Paper()
        {
            return new
            {
                pauuid = "P1",
                paname = "随堂测验",
                palevel = new[] { new { pacont = new[] { new
                {
                    pamaincode = 1, pamaincont = "一、选择题", pamaincocount = "2", pamainallscore = "10",
                    paqacont = new[]
                    {
                        Group(1, 10, Question("q1", "1+1=?", "B", new[] { "A", "B", "C" }, 10)),
                        Group(2, 60, Question("q2", "偶数有", "A;C", new[] { "A", "B", "C", "D" }, 20)),
                    },
                } } } },
            };
        }

        public static string Json()
        {
            return JsonConvert.SerializeObject(Paper());
        }

        private static object Group(int number, int type, object question)
        {
            return new { paqamainnum = number, paqamaintype = type, paqamaincont = new[] { question } };
        }

        private static object Question(string cloudNumber, string text, string key, string[] options, int questionType)
        {
            return new
            {
                paqanum = 1,
                paqacloudnum = cloudNumber,
                paqaitem = new
                {
                    qatype = questionType,
                    qamain = new[] { new { qaflag = 1, qamaincont = text } },
                    qans = new[] { new { qaflag = 1, qaitemcont = key } },
                    qaitemlist = System.Array.ConvertAll(options, option => new { qachoose = option, qaitem = new[] { new { qaflag = 1, qaitemcont = option } } }),
                    qascore = "5",
                },
            };
        }

        /// <summary>A student's answer sheet for the paper, as status 4/5 carry it.</summary>
        public static object Sheet(string studentId, string name, string first, string second)
        {
            return new
            {
                anuuid = "P1",
                anstuid = studentId,
                aname = name,
                ans = new[] { new { anmaincode = 1, anmainitem = new object[]
                {
                    new { anpaqamainnum = 1, anpaqamaintype = 10, anpaqamainitem = new[] { new { anpaqanum = 1, anpaqacloudnum = "q1", ancont = first } } },
                    new { anpaqamainnum = 2, anpaqamaintype = 60, anpaqamainitem = new[] { new { anpaqanum = 1, anpaqacloudnum = "q2", ancont = second } } },
                } } },
            };
        }
    }
}
