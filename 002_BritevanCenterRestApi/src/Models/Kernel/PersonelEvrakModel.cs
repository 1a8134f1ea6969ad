/*
 * Record for a file attached to a CariKodu: content bytes in Evrak, a name in EvrakAdi, a short
 * Extension and a separate EvrakSize, plus audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class PersonelEvrakModel
    {
        [Required(ErrorMessage = "Id boş geçilemez.")]
        public int Id { get; set; }

        [Required(ErrorMessage = "Cari Kodu boş geçilemez.")]
        [StringLength(15, ErrorMessage = "Cari Kodu en fazla 15 karakter olabilir.")]
        public string CariKodu { get; set; }

        [Required(ErrorMessage = "Evrak Adı boş geçilemez.")]
        [StringLength(50, ErrorMessage = "Evrak Adı en fazla 50 karakter olabilir.")]
        public string EvrakAdi { get; set; }

        /// <summary>
        /// Five characters at most, so "docx" or ".docx" pass while a six-character value fails;
        /// Required also rejects an empty string.
        /// </summary>
        [Required(ErrorMessage = "Dosya uzantısı boş geçilemez.")]
        [StringLength(5, ErrorMessage = "Dosya uzantısı en fazla 5 karakter olabilir.")]
        public string Extension { get; set; }

        /// <summary>
        /// Nothing here ties EvrakSize to Evrak.Length, and as an int it passes Required even when
        /// left at 0.
        /// </summary>
        [Required(ErrorMessage = "Evrak boyutu boş geçilemez.")]
        public int EvrakSize { get; set; }

        /// <summary>
        /// Required rejects a null array but not an empty one; in JSON the bytes travel as a base64
        /// string.
        /// </summary>
        [Required(ErrorMessage = "Evrak boş geçilemez.")]
        public byte[] Evrak { get; set; }

        [StringLength(50, ErrorMessage = "Kayıt Yapan en fazla 50 karakter olabilir.")]
        public string KayitYapan { get; set; }

        public DateTime? KayitTarihi { get; set; }

        [StringLength(50, ErrorMessage = "Düzeltme Yapan en fazla 50 karakter olabilir.")]
        public string DuzeltmeYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }
    }
}
