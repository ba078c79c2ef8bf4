/*
 * Holds lesson fields as plain read-write properties, each backed by its own field with no checks
 * or conversion.
 */
namespace WelneZo
{
    public class PLCourseInfo
    {
        private string m_sid;
        public string sid
        {
            get
            {
                return this.m_sid;
            }
            set
            {
                this.m_sid = value;
            }
        }

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        private string m_lessonid = null;
        public string lessonid
        {
            get
            {
                return this.m_lessonid;
            }
            set
            {
                this.m_lessonid = value;
            }
        }

        /// <summary>
        /// The only non-string value; it stays 0 until assigned.
        /// </summary>
        private int m_lessonstatus = 0;
        public int lessonstatus
        {
            get
            {
                return this.m_lessonstatus;
            }
            set
            {
                this.m_lessonstatus = value;
            }
        }


        private string m_pointid;
        public string pointid
        {
            get
            {
                return this.m_pointid;
            }
            set
            {
                this.m_pointid = value;
            }
        }

        private string m_pointname;
        public string pointname
        {
            get
            {
                return this.m_pointname;
            }
            set
            {
                this.m_pointname = value;
            }
        }

        /// <summary>
        /// Both time values are kept as strings exactly as assigned; nothing here parses or
        /// compares them.
        /// </summary>
        private string m_rbegtime;
        public string rbegtime
        {
            get
            {
                return this.m_rbegtime;
            }
            set
            {
                this.m_rbegtime = value;
            }
        }


        private string m_rendtime;
        public string rendtime
        {
            get
            {
                return this.m_rendtime;
            }
            set
            {
                this.m_rendtime = value;
            }
        }

        private string m_tbpurl;
        public string _tbpurl
        {
            get
            {
                return this.m_tbpurl;
            }
            set
            {
                this.m_tbpurl = value;
            }
        }

    }
}
