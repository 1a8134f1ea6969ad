/*
 * Holds one component line that links a HammaddeKodu to a MamulKodu with a decimal Miktar, a unit
 * and an OpersayonNo. Only Id, HammaddeKodu and Aciklama carry validation rules.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class ReceteBilesenModel
    {
        /// <summary>
        /// Id is a non-nullable int, so an omitted Id binds as 0 and passes Required; the message
        /// asks for 0 on a new record.
        /// </summary>
        [Required(ErrorMessage = "Id Boş Geçilemez. Yeni kayıt için 0 gönderiniz.")]
        public int Id { get; set; }
        public string MamulKodu { get; set; }
        public string MamulAdi { get; set; }

        [Required(ErrorMessage = "Hammadde Kodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "Hammadde Kodu max. 35 karakter olmalıdır.")]
        public string HammaddeKodu { get; set; }
        public string HammaddeAdi { get; set; }
        public decimal Miktar { get; set; }
        public string OlcuBirim { get; set; }
        public string StokMaliyet { get; set; }
        public string MiktarSabitle { get; set; }
        public int OpersayonNo { get; set; }

        /// <summary>
        /// Aciklama is checked against a 35-character limit, and a null Aciklama passes.
        /// </summary>
        [StringLength(35, ErrorMessage = "Aciklama max. 500 karakter olmalıdır.")]
        public string Aciklama { get; set; }
    }
}
