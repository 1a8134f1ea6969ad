/*
 * Holds a product id with its marka and cinsiyet strings and an optional displayPrice.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CProductAttrModel
    {
        public long id { get; set; }
        public string marka { get; set; }
        public string cinsiyet { get; set; }
        public decimal? displayPrice { get; set; }
    }
}
