/*
 * Abstract base holding the page number and rows-per-page pair shared by SharedResourceParam,
 * SharedTeacherResourceParam and PrivateTeacherResourceParam; both default to 0 and accept any
 * int, negatives included.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using TraceBoard.Models.CloudProxy.Enums;
    public abstract class ResourceParam
    {
        private int _currentpage;
        private int _everypagerows;
        public int rcurrentpage
        {
            get { return this._currentpage; }
            set { this._currentpage = value; }
        }

        public int reverypagerows
        {
            get { return this._everypagerows; }
            set { this._everypagerows = value; }
        }
    }
}
