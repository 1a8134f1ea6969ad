/*
 * Request model for creating an e-invoice. DataAnnotations validation fails when the type,
 * document number, customer code, scenario or sending method is missing. The customer card and
 * design id carry no attributes and may be left null.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    using System.ComponentModel.DataAnnotations;
    using Cari;

    public class EFaturaOlusturModel
    {
        [Required(ErrorMessage = "FaturaTip boş geçilemez...")]
        public FaturaTip faturaTipi { get; set; }

        [Required(ErrorMessage = "Belge No boş geçilemez...")]
        public string belgeNo { get; set; }

        /// <summary>
        /// Required on a string rejects null, an empty string and whitespace-only text by default.
        /// </summary>
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]
        public string cariKodu { get; set; }
        public CariModel cariKartiDto { get; set; }
        public string dizaynId { get; set; }

        [Required(ErrorMessage = "e-Belge Seneryosu  Zorunludur")]
        public EFaturaSeneryo Seneryo { get; set; }
        [Required(ErrorMessage = "e-Belge Gönderim Şekli Zorunludur")]
        public EFaturaGonderimSekli GonderimSekli { get; set; }
    }
}
