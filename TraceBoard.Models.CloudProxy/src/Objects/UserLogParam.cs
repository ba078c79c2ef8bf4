/*
 * Pairs a required rname and rpwd with an optional rlessoncount; validation rejects a null, empty
 * or whitespace name or password, while rlessoncount defaults to 0 and is never range-checked.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using System.ComponentModel.DataAnnotations;

    public class UserLogParam
    {
        private string _name;
        private string _pwd;
        private int _lessoncount;

        [Required]
        public string rname
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [Required]
        public string rpwd
        {
            get { return this._pwd; }
            set { this._pwd = value; }
        }

        public int rlessoncount
        {
            get { return this._lessoncount; }
            set { this._lessoncount = value; }
        }
    }
}
