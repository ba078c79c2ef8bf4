/*
 * Carries three string identifiers, each marked Required, so DataAnnotations validation fails when
 * any of them is null or empty.
 */
using TraceBoard.Models.CloudProxy.Enums;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class ClassGroupParam
    {
        [Required]
        public string rcourseid { get; set; }
        [Required]
        public string rclassid { get; set; }
        [Required]
        public string ruuid { get; set; }
    }
}
