namespace ExamStatisServer.StatisPage
{
    public partial class SPChart
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
