/*
 * Binds a reply payload that carries a single psid value.
 */
namespace WelneZo
{
    public class SidData
    {
        private string _psid;

        public string psid
        {
            get { return _psid; }
            set { _psid = value; }
        }
    }
}
