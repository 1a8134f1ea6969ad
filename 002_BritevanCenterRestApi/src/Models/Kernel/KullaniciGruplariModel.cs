/*
 * Record checked by DataAnnotations validation: an Id, a SirketKodu, a GrupAdi that must be
 * present and at most 50 characters, optional audit names capped at 50 with nullable audit dates,
 * and a TotalCount that has no checks at all.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class KullaniciGruplariModel
    {

        /// <summary>
        /// Required cannot fail on an int: an absent Id binds as 0 and still passes, and the same
        /// holds for SirketKodu below.
        /// </summary>
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public int Id { get; set; }




        [Required(ErrorMessage = "Şirket Kodu boş geçilemez...")]
        public int SirketKodu { get; set; }


        /// <summary>
        /// Required rejects null, empty and whitespace-only text, and StringLength then allows up
        /// to 50 characters, so 51 fails.
        /// </summary>
        [Required(ErrorMessage = "Grup Adı boş geçilemez...")]
        [StringLength(50, ErrorMessage = "Grup Adı max. 50 karakter olmalıdır.")]
        public string GrupAdi { get; set; }

        [StringLength(50, ErrorMessage = "Kayit Yapan max. 50 karakter olmalıdır.")]
        public string KayitYapan { get; set; }

        public DateTime? KayitTarihi { get; set; }

        [StringLength(50, ErrorMessage = "Düzeltme Yapan max. 50 karakter olmalıdır.")]
        public string DuzeltmeYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }

        /// <summary>
        /// Total Count
        /// </summary>
        
       public int TotalCount { get; set; }


    }
}
