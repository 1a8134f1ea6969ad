/*
 * Describes one component of a mixed parcel on an invoice line. It links a parcel stock code to a
 * component stock code with that component's name, quantity, price, amount, ticket fields and
 * stock movement id. Both codes are required and capped at 35 characters.
 */
using System.ComponentModel.DataAnnotations;
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class FaturaKalemKarmaKoliModel
    {
        /// <summary>
        /// Required rejects null, empty or whitespace codes. StringLength then rejects anything
        /// over 35 characters.
        /// </summary>
        [Required(ErrorMessage = "KoliStokKodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "KoliStokKodu max. 35 karakter olmalıdır.")]
        public string KoliStokKodu { get; set; }
        [Required(ErrorMessage = "BilesenStokKodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "BilesenStokKodu max. 35 karakter olmalıdır.")]
        public string BilesenStokKodu { get; set; }
        public string BilesenStokAdi { get; set; }
        /// <summary>
        /// Quantity, price and amount are stored independently. Nothing here derives BilesenTutar
        /// from BilesenMiktar and BilesenFiyat.
        /// </summary>
        public decimal BilesenMiktar { get; set; }
        public decimal BilesenFiyat { get; set; }
        public decimal BilesenTutar { get; set; }
        public bool BiletMi { get; set; }
        public string BiletTipi { get; set; }
        public int StokHareketId { get; set; }
    }
}
