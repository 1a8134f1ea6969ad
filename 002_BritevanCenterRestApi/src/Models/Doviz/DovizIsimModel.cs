/*
 * A currency name record with an optional int Birim, a name, an ErpId of type
 * DovizIslemler.ErpSiraNo, audit fields, the Aktarildi flag and a display symbol.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Doviz
{
    public class DovizIsimModel
    {
        public int Id { get; set; }
        public int? Birim { get; set; }
        public string Isim { get; set; }
        /// <summary>
        /// This attribute applies to ErpId below, even with the blank line between them.
        /// </summary>
        [Required(ErrorMessage = "Erp Sira No boş geçilemez.")]

        public DovizIslemler.ErpSiraNo ErpId { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }

        public string DovizSimge { get; set; }

    }
}
