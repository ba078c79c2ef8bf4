/*
 * Describes one package entry despite the plural name; psort is an integer order key.
 */
namespace TraceBoard.Models.Objects
{
    public class PackagesList
    {
        public string ppackageid { get; set; }
        public string ppackagename { get; set; }
        public string ppackagetype { get; set; }
        public int psort { get; set; }
        public string ppackvalue { get; set; }
    }
}
