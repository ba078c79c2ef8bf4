/*
 * Json.NET binding targets for a cloud reply. ResponseMessage is the envelope, and its pret
 * decides success. presp carries the business error code, the error message and the payload. The
 * property names match the JSON keys exactly.
 */
namespace WelneZo
{
    public class ResponseMessage
    {
        private string _pver;

        public string pver
        {
            get { return _pver; }
            set { _pver = value; }
        }
        /// <summary>
        /// Read through Convert.ToBoolean, so 0 means failure and any other value, e.g. 1, means
        /// success; a reply without pret binds 0.
        /// </summary>
        private int _pret;

        public int pret
        {
            get { return _pret; }
            set { _pret = value; }
        }
        private int _ppid;

        public int ppid
        {
            get { return _ppid; }
            set { _ppid = value; }
        }
        private string _pkey;

        public string pkey
        {
            get { return _pkey; }
            set { _pkey = value; }
        }
        /// <summary>
        /// Typed as object, so a JSON number or a string both bind here.
        /// </summary>
        private object _perrorcode;

        public object perrorcode
        {
            get { return _perrorcode; }
            set { _perrorcode = value; }
        }

        private string _perrormessage;

        public string perrormessage
        {
            get { return _perrormessage; }
            set { _perrormessage = value; }
        }
        private long _pmsgid;

        public long pmsgid
        {
            get { return _pmsgid; }
            set { _pmsgid = value; }
        }
        private presp _presp;

        public presp presp
        {
            get { return _presp; }
            set { _presp = value; }
        }
    }

    #region 返回信息
    public class presp
    {
        private int _pbserrcode;

        public int pbserrcode
        {
            get { return _pbserrcode; }
            set { _pbserrcode = value; }
        }
        private string _pbserrmsg;

        public string pbserrmsg
        {
            get { return _pbserrmsg; }
            set { _pbserrmsg = value; }
        }
        /// <summary>
        /// Bound as object, so Json.NET stores a JToken here; callers turn it back into JSON text
        /// with ToString() and parse that text again.
        /// </summary>
        private object _pdata;

        public object pdata
        {
            get { return _pdata; }
            set { _pdata = value; }
        }
    }
    #endregion
}
