/*
 * Extends ResourceParam's paging with six filters: teacher id, QuestionType, keyword, grade,
 * course id and point name. Each added member is a plain get/set pair with no Required attribute
 * or check, so any combination of them may stay unset.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using TraceBoard.Models.CloudProxy.Enums;

    public class SharedTeacherResourceParam : ResourceParam
    {
        private string _teachid;
        /// <summary>
        /// Unlike the string filters, rqatype cannot be null; left unset it holds QuestionType's
        /// zero value.
        /// </summary>
        private QuestionType _qatype;
        private string _keyword;
        private string _grade;
        private string _courseid;
        private string _pointname;

        public string rteachid
        {
            get { return this._teachid; }
            set { this._teachid = value; }
        }

        public QuestionType rqatype
        {
            get { return this._qatype; }
            set { this._qatype = value; }
        }

        public string rkeyword
        {
            get { return this._keyword; }
            set { this._keyword = value; }
        }

        public string rgrade
        {
            get { return this._grade; }
            set { this._grade = value; }
        }

        public string rcourseid
        {
            get { return this._courseid; }
            set { this._courseid = value; }
        }

        public string rpointname
        {
            get { return this._pointname; }
            set { this._pointname = value; }
        }
    }
}
