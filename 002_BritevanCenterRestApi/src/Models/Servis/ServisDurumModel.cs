/*
 * Holds one service status row with its Durum text, a Gorunurluk flag that is false when omitted,
 * and audit fields with nullable dates; no validation is declared.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Servis
{
    public class ServisDurumModel
    {
        public Int32 Id { get; set; }
        public string Durum { get; set; }
        public Boolean Gorunurluk { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
    }

}
