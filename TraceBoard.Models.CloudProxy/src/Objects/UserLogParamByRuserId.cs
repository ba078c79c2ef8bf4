/*
 * Keyed by a required ruserid instead of a name and password, with the same optional rlessoncount,
 * which defaults to 0 and accepts any int.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using System.ComponentModel.DataAnnotations;
    public class UserLogParamByRuserId
    {
        private string _ruserid;
        private int _lessoncount;

        [Required]
        public string ruserid
        {
            get { return this._ruserid; }
            set { this._ruserid = value; }
        }
        public int rlessoncount
        {
            get { return this._lessoncount; }
            set { this._lessoncount = value; }
        }
    }
}
