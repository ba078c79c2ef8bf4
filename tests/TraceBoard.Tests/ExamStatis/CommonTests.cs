using ExamStatisServer.Objects.Model;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using Xunit;

namespace TraceBoard.Tests.ExamStatis
{
    /// <summary>
    /// ExamStatisServer's grading rules (Common) on the test paper: 1.1 (q1) single choice key B, 2.1 (q2) a
    /// type-60 multiple choice key A;C, each worth 5.
    /// </summary>
    public class CommonTests
    {
        private readonly StudentExamintionContentNew paper = JsonConvert.DeserializeObject<StudentExamintionContentNew>(ExamPaper.Json());

        [Fact]
        public void ItemIsRight_TakesOnlyTheKey_AndAMultipleChoiceWithItsTrailingSemicolon()
        {
            Assert.True(Common.Instance.ItemIsRight(paper, "q1", "B"));
            Assert.False(Common.Instance.ItemIsRight(paper, "q1", "A"));
            Assert.True(Common.Instance.ItemIsRight(paper, "q2", "A;C;"));
            Assert.False(Common.Instance.ItemIsRight(paper, "q2", "A"));
            Assert.False(Common.Instance.ItemIsRight(paper, "q9", "B"));
        }

        [Fact]
        public void GetItemScore_GivesTheQuestionsScoreForTheKeyAndNothingElse()
        {
            Assert.Equal(5, Common.Instance.GetItemScore(paper, "q1", "B"));
            Assert.Equal(0, Common.Instance.GetItemScore(paper, "q1", "C"));
            Assert.Equal(5, Common.Instance.GetItemScore(paper, "q2", "A;C"));
            Assert.Equal(0, Common.Instance.GetItemScore(paper, "q9", "B"));
        }

        [Fact]
        public void GetItemScore_ScoresAMultipleChoiceWithItsTrailingSemicolonAsItsItemIsRight()
        {
            // The answer format ends a multiple choice with ';' (as 张三's sheet does).
            Assert.True(Common.Instance.ItemIsRight(paper, "q2", "A;C;"));
            Assert.Equal(5, Common.Instance.GetItemScore(paper, "q2", "A;C;"));
            Assert.Equal(0, Common.Instance.GetItemScore(paper, "q2", "A;"));
        }

        [Fact]
        public void Lookups_FindTheGroupTypeAndKeyByCloudNumberOrItemNumber()
        {
            Assert.Equal(60, Common.Instance.GetItemType(paper, "q2"));
            Assert.Equal(0, Common.Instance.GetItemType(paper, "q9"));
            Assert.Equal("A;C", Common.Instance.GetItemAns(paper, "q2"));
            Assert.Equal("B", Common.Instance.GetItemAnswer(paper, "1.1"));
            Assert.True(Common.Instance.ItemIsContains(paper, "q2", "C"));
            Assert.False(Common.Instance.ItemIsContains(paper, "q2", "B"));
        }
    }
}
