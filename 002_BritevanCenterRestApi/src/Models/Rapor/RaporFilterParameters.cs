/*
 * One filter parameter whose ElementType, Key and Value must all be non-empty strings, so a blank
 * Value fails validation.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{   
    public class RaporFilterParameters
    {
        [Required]
        public string ElementType { get; set; }

        [Required]
        public string Key { get; set; }

        [Required]
        public string Value { get; set; }
    }
}
