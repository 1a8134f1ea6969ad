/*
 * Picture record for a stock item: StokKodu is required and capped at 35 characters as in
 * StokModel, ResimYolu at 350 and ResimAdi at 50, while SitePath has no limit. Id is a long key,
 * and KayitTarihi and DuzeltmeTarihi stay null when omitted.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokResimleriModel
    {
        [Key]
        public long Id { get; set; }

        [Required(ErrorMessage = "Stok Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Stok kodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }

        [StringLength(350, ErrorMessage = "Resim yolu max. 350 karakter olmalıdır.")]
        public string ResimYolu { get; set; }

        [StringLength(50, ErrorMessage = "Resim adı max. 50 karakter olmalıdır.")]
        public string ResimAdi { get; set; }

        public string SitePath { get; set; }

        public long ResimBoyutu { get; set; }

        public bool Varsayilan { get; set; }

        public int Sira { get; set; }

        public string KayitYapan { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public string DuzeltmeYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }
    }
}
