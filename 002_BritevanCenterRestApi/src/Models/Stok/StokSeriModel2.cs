/*
 * Holds one serial number with its stock code, stock name and an Aciklama1 text, all as strings.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    #region Custom Models
    public class StokSeriModel2
    {
        public string Aciklama1 { get; set; }
        public string SeriNo { get; set; }
        public string StokKodu { get; set; }
        public string StokAdi { get; set; }
    }
    #endregion
}
