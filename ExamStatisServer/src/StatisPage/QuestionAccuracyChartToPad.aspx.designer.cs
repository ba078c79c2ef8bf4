namespace ExamStatisServer.StatisPage
{
    public partial class QuestionAccuracyChartToPad
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divitem;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divsubject;

        protected global::System.Web.UI.WebControls.Button btnShowAnswer;

        protected global::System.Web.UI.WebControls.Label lblAnswer;

        protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
    }
}
