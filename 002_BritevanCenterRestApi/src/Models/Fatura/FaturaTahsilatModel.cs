/*
 * Holds one FaturaTahsilat entry, listed under FaturaTahsilat in FaturaModel and FaturaListModel,
 * as auto-properties with no logic. Its only rules are DataAnnotations attributes, which apply
 * only when a validator runs over the object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Fatura
{
    public class FaturaTahsilatModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public int Id { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only values, and StringLength caps them at
        /// 15 characters. For example, "S1" passes and a 16-character code fails.
        /// </summary>
        [Required(ErrorMessage = "Sozlesme Kodu boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Sozlesme Kodu max. 15 karakter olmalıdır.")]
        public string SozlesmeKodu { get; set; }
        
        public int TaksitSayisi { get; set; }
        public byte DovizTip { get; set; }
        public decimal DovizTutar { get; set; }
        public decimal Kur { get; set; }
        /// <summary>
        /// Tutar, DovizTutar and Kur are stored as given. The class does not compute any of them
        /// from the others.
        /// </summary>
        public decimal Tutar { get; set; }

        [StringLength(50, ErrorMessage = "KartNo Kodu max. 50 karakter olmalıdır.")]
        public string KartNo { get; set; }

        [StringLength(15, ErrorMessage = "ProjeKodu Kodu max. 15 karakter olmalıdır.")]
        public string ProjeKodu { get; set; }

        [StringLength(8, ErrorMessage = "PlasiyerKodu Kodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }

        [StringLength(50, ErrorMessage = "Aciklama max. 50 karakter olmalıdır.")]
        public string Aciklama { get; set; }

        [StringLength(8, ErrorMessage = "KasaKodu max. 8 karakter olmalıdır.")]
        public string KasaKodu { get; set; }
        /// <summary>
        /// FaturaId and SiparisId are both nullable, so an entry can exist with neither set.
        /// </summary>
        public int? FaturaId { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public bool Iptal { get; set; }

        [StringLength(250, ErrorMessage = "KayitAciklama max. 250 karakter olmalıdır.")]
        public string KayitAciklama { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public int? SiparisId { get; set; }
    }
}
