/*
 * Pairs a Marka with a Url, and Marka is the [Key] property.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CbrandBasic
    {
        [Key]
        public string Marka { get; set; }

        public string Url { get; set; }
    }
}
