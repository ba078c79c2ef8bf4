/*
 * Wraps one lesson id marked Required, so DataAnnotations validation fails when it is null, empty
 * or whitespace.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using System.ComponentModel.DataAnnotations;
    public class LessionParam
    {
        private string _lessonid;

        [Required]
        public string rlessonid
        {
            get { return this._lessonid; }
            set { this._lessonid = value; }
        }
    }
}
