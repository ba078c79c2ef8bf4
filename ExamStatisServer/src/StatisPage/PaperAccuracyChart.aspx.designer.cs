namespace ExamStatisServer.StatisPage
{
    public partial class PaperAccuracyChart
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;
    }
}
