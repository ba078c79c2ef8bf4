/*
 * Holds a ResourceType, a required respoint string and its own paging pair. It does not derive
 * from ResourceParam, so code written against that base cannot take it.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using System.ComponentModel.DataAnnotations;
    using TraceBoard.Models.CloudProxy.Enums;
    public class PushSharedResourceParam
    {
        private ResourceType _restype;
        private string _respoint;
        private int _currentpage;
        private int _everypagerows;

        public ResourceType restype
        {
            get { return this._restype; }
            set { this._restype = value; }
        }

        /// <summary>
        /// DataAnnotations validation rejects a null, empty or whitespace respoint; the other three
        /// members are never checked.
        /// </summary>
        [Required]
        public string respoint
        {
            get { return this._respoint; }
            set { this._respoint = value; }
        }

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
