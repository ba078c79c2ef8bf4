/*
 * Extends the paging pair from ResourceParam with a keyword string and a ResourceType filter;
 * neither carries Required, so a null keyword and the enum's zero value both pass validation.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using TraceBoard.Models.CloudProxy.Enums;
    public class SharedResourceParam:ResourceParam
    {
        private string _keyword;
        private ResourceType _restype;
        public string rkeyword
        {
            get { return this._keyword; }
            set { this._keyword = value; }
        }

        public ResourceType restype
        {
            get { return this._restype; }
            set { this._restype = value; }
        }
    }
}
