/*
 * Holds a pin, serial, brand and value as four strings; Value is text, not a number.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    #region Custom Models
    public class StokSeriModel4
    {
        public string Pin { get; set; }
        public string Serial { get; set; }
        public string Brand { get; set; }
        public string Value { get; set; }
    }
    #endregion
}
