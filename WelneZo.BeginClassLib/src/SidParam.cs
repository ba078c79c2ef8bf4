/*
 * Carries three strings; DataAnnotations validation fails if any is null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace WelneZo
{
    public class SidParam
    {
        [Required]
        public string rosver { get; set; }
        [Required]
        public string rpubver { get; set; }
        [Required]
        public string rchannel { get; set; }
    }

}
