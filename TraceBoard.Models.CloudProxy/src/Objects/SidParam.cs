/*
 * Groups three strings, rosver, rpubver and rchannel, all marked Required for DataAnnotations
 * validation.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    using System.ComponentModel.DataAnnotations;

    public class SidParam
    {
        /// <summary>
        /// Each field starts null, so a freshly constructed instance fails all three Required
        /// checks until every property is set.
        /// </summary>
        private string _rosver;
        private string _rpubver;
        private string _rchannel;

        [Required]
        public string rosver
        {
            get { return this._rosver; }
            set { this._rosver = value; }
        }

        [Required]
        public string rpubver
        {
            get { return this._rpubver; }
            set { this._rpubver = value; }
        }

        [Required]
        public string rchannel
        {
            get { return this._rchannel; }
            set { this._rchannel = value; }
        }
    }
}
