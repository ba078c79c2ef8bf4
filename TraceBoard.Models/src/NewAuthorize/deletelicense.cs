/*
 * Two-field payload naming a user licence and a machine code.
 */
using System.Xml.Serialization;

namespace TraceBoard.Models.NewAuthorize
{
    public class deletelicense
    {
        public string userlicence { get; set; }
        public string machinecode { get; set;}
    }
}
