/*
 * Holds one record keyed by Id and StokKodu, with flags, a decimal FormulToplami, and its
 * component lines in Bilesens as ReceteBilesenModel items.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class ReceteModel
    {
        /// <summary>
        /// As in ReceteBilesenModel, a missing Id binds as 0, which passes Required and marks a new
        /// record.
        /// </summary>
        [Required(ErrorMessage = "Id Boş Geçilemez. Yeni kayıt için 0 gönderiniz.")]
        public int Id { get; set; }

        [Required(ErrorMessage = "Stok Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Stok kodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }
        public string StokAdi { get; set; }
        public bool MamulMu { get; set; }
        public bool BilesenMi { get; set; }
        public bool OtoRecete { get; set; }
        public decimal FormulToplami { get; set; }
        public int OlcuBirim { get; set; }
        /// <summary>
        /// Bilesens is null when the request omits it.
        /// </summary>
        public List<ReceteBilesenModel> Bilesens { get; set; }
    }
}
