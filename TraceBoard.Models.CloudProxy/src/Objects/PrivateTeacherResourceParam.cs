/*
 * Adds a teacher id and a ResourceType filter to the paging pair inherited from ResourceParam;
 * neither added member is Required, so both may stay null or at the enum's zero value.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using TraceBoard.Models.CloudProxy.Enums;
    public class PrivateTeacherResourceParam : ResourceParam
    {
        private string _teachid;
        private ResourceType _restype;
        public string rteachid
        {
            get { return this._teachid; }
            set { this._teachid = value; }
        }

        public ResourceType restype
        {
            get { return this._restype; }
            set { this._restype = value; }
        }
    }
}
