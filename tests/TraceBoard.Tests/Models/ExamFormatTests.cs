using Newtonsoft.Json;
using TraceBoard.Internationality;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.Objects.NewExamFormat;
using Xunit;

namespace TraceBoard.Tests.Models
{
    [Collection("ResourceCulture")]
    public class ExamFormatTests
    {
        // Two big questions of 3 and 2 items; the second holds a judgement (40A2), a fill-in (40B1),
        // a fill-in answered 1 (40B2) and a subjective question without answers (40B3).
        private const string Paper = @"{
  ""pauuid"": ""P1"", ""paname"": ""Unit 3"",
  ""palevel"": [ { ""paleveltitle"": ""A"", ""pacont"": [
    { ""pamaincode"": 1, ""pamaincocount"": ""3"", ""paqacont"": [
      { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""10A1"", ""paqaitem"": {
        ""qatype"": 10, ""qans"": [ { ""qaitemcont"": ""B"" } ],
        ""qamain"": [ { ""qaflag"": 1, ""qamaincont"": ""What&nbsp;is\n"" }, { ""qaflag"": 2, ""qamaincont"": ""img.png"" }, { ""qaflag"": 1, ""qamaincont"": "" 2+2?"" } ] } } ] } ] },
    { ""pamaincode"": 2, ""pamaincocount"": ""2"", ""paqacont"": [
      { ""paqamaincont"": [ { ""paqanum"": 2, ""paqacloudnum"": ""40A2"", ""paqaitem"": {
        ""qatype"": 30, ""qadesc"": ""picture question"", ""qans"": [ { ""qaitemcont"": ""1"" } ],
        ""qamain"": [ { ""qaflag"": 2, ""qamaincont"": ""sky.png"" } ],
        ""qaitemlist"": [ { ""qachoose"": ""1"", ""qaitem"": [ { ""qaflag"": 1, ""qaitemcont"": ""True"" } ] },
                         { ""qachoose"": ""0"", ""qaitem"": [ { ""qaflag"": 1, ""qaitemcont"": ""False"" } ] } ] } } ] },
      { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""40B1"", ""paqaitem"": {
        ""qatype"": 40, ""qans"": [ { ""qaitemcont"": ""x#GAP#y"" } ], ""qamain"": [ { ""qaflag"": 1, ""qamaincont"": ""fill"" } ] } } ] },
      { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""40B2"", ""paqaitem"": { ""qatype"": 40, ""qans"": [ { ""qaitemcont"": ""1"" } ] } } ] },
      { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""40B3"", ""paqaitem"": { ""qatype"": 61, ""qans"": [ ] } } ] } ] } ] } ]
}";

        private static StudentExamintionContentNew Load()
        {
            return JsonConvert.DeserializeObject<StudentExamintionContentNew>(Paper);
        }

        [Fact]
        public void QuestionTextAndNumberComeFromThePaper()
        {
            var paper = Load();

            Assert.Equal("Whatis 2+2?", paper.GetQuestion("10A1").paqamaincont[0].paqaitem.GetContent());
            Assert.Equal("picture question", paper.GetQuestion("40A2").paqamaincont[0].paqaitem.GetContent());
            // The number runs on across big questions: 3 items before, then item 2.
            Assert.Equal(5, paper.GetContentSequence("40A2"));
            Assert.Equal(1, paper.GetContentSequence("10A1"));
            Assert.Null(paper.GetQuestion("none"));
            Assert.Equal("40B3", paper.GetQuestion("40B3").paqamaincont[0].paqacloudnum);
        }

        [Fact]
        public void AQuestionsNumberCountsOnlyTheBigQuestionsBeforeItInItsOwnLevel()
        {
            // Level A: big questions of 2 and 1 items; level B after it: one of 5 items.
            var paper = JsonConvert.DeserializeObject<StudentExamintionContentNew>(@"{ ""palevel"": [
  { ""paleveltitle"": ""A"", ""pacont"": [
    { ""pamaincode"": 1, ""pamaincocount"": ""2"", ""paqacont"": [ { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""A1"", ""paqaitem"": { ""qatype"": 10, ""qans"": [ { ""qaitemcont"": ""A"" } ] } } ] } ] },
    { ""pamaincode"": 2, ""pamaincocount"": ""1"", ""paqacont"": [ { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""A2"", ""paqaitem"": { ""qatype"": 10, ""qans"": [ { ""qaitemcont"": ""B"" } ] } } ] } ] } ] },
  { ""paleveltitle"": ""B"", ""pacont"": [
    { ""pamaincode"": 1, ""pamaincocount"": ""5"", ""paqacont"": [ { ""paqamaincont"": [ { ""paqanum"": 1, ""paqacloudnum"": ""B1"", ""paqaitem"": { ""qatype"": 10, ""qans"": [ { ""qaitemcont"": ""C"" } ] } } ] } ] } ] } ] }");

            // 2 items before it in level A, then item 1; level B's 5 items come after it.
            Assert.Equal(3, paper.GetContentSequence("A2"));
        }

        [Fact]
        public void AnswersReadAsTheirQuestionType()
        {
            var paper = Load();
            var judgement = paper.GetQuestion("40A2").paqamaincont[0].paqaitem;
            var fillIn = paper.GetQuestion("40B1").paqamaincont[0].paqaitem;
            var choice = paper.GetQuestion("10A1").paqamaincont[0].paqaitem;

            // GetQuestion shows a judgement's right answer as a word, and only a judgement's.
            Assert.Equal("对", judgement.qans[0].qaitemcont);
            Assert.Equal("1", paper.GetQuestion("40B2").paqamaincont[0].paqaitem.qans[0].qaitemcont);
            Assert.Equal("True", judgement.GetChoiseContent("1"));
            Assert.Equal("False", judgement.GetChoiseContent("0"));
            Assert.Equal("B", choice.GetChoiseContent());
            Assert.Equal("AC", choice.GetChoiseContent("A&nbsp;C"));

            ResourceCulture.Instance.SetResourceCulture(0);
            Assert.Equal("(1).x,(2).y", fillIn.GetChoiseContent());
            Assert.Equal("(1).a,(2).空", fillIn.GetChoiseContent("a#GAP#^SPACE^"));
        }

        [Fact]
        public void AnswerSheetClonesDeep()
        {
            var sheet = JsonConvert.DeserializeObject<StudentExamintionAnswerNew>(
                @"{ ""anuuid"": ""P1"", ""anstuid"": ""s1"", ""angetscore"": ""8"",
                    ""ans"": [ { ""anmaincode"": 2, ""anmainitem"": [ { ""anpaqamainnum"": 2, ""anpaqamaincloudnum"": ""40A2"" } ] } ] }");

            var clone = sheet.Clone();
            clone.ans[0].anmainitem[0].anpaqamaincloudnum = "changed";

            Assert.Equal("s1", clone.anstuid);
            Assert.Equal("8", clone.angetscore);
            Assert.Equal(2, clone.ans[0].anmainitem[0].anpaqamainnum);
            Assert.Equal("40A2", sheet.ans[0].anmainitem[0].anpaqamaincloudnum);
        }
    }
}
