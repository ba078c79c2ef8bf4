/*
 * Carries one file's type, name, extension, size, creation and modification times and lesson id,
 * plus four extra string slots rbk1 to rbk4, as plain get/set pairs over private fields. No setter
 * validates or converts anything, and unlike several sibling classes no member here carries a
 * Required attribute, so every property may stay null or zero.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using TraceBoard.Models.CloudProxy.Enums;
    public class FileUploadParam
    {
        /// <summary>
        /// Left unset, this holds FileUploadType's zero value rather than a chosen type.
        /// </summary>
        private FileUploadType _filetype;
        private string _filename;
        private string _filext;
        /// <summary>
        /// Size and both times are longs with no unit or range check, so a negative value is stored
        /// exactly as given.
        /// </summary>
        private long _filesize;
        private long _createtime;
        private long _modifytime;
        private string _lessonid;
        private string _bk1;
        private string _bk2;
        private string _bk3;
        private string _bk4;

        public FileUploadType rfiletype
        {
            get { return this._filetype; }
            set { this._filetype = value; }
        }

        public string rfilename
        {
            get { return this._filename; }
            set { this._filename = value; }
        }

        public string rfilext
        {
            get { return this._filext; }
            set { this._filext = value; }
        }

        public long rfilesize
        {
            get { return this._filesize; }
            set { this._filesize = value; }
        }

        public long rcreatetime
        {
            get { return this._createtime; }
            set { this._createtime = value; }
        }

        public long rmodifytime
        {
            get { return this._modifytime; }
            set { this._modifytime = value; }
        }

        public string rlessonid
        {
            get { return this._lessonid; }
            set { this._lessonid = value; }
        }

        public string rbk1
        {
            get { return this._bk1; }
            set { this._bk1 = value; }
        }

        public string rbk2
        {
            get { return this._bk2; }
            set { this._bk2 = value; }
        }

        public string rbk3
        {
            get { return this._bk3; }
            set { this._bk3 = value; }
        }

        public string rbk4
        {
            get { return this._bk4; }
            set { this._bk4 = value; }
        }

    }
}
