/*
 * Holds an Id, an Aciklama text and a Sil string, with no defaults or checks.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class EFaturaAciklama
    {
        public int Id { get; set; }
        public string Aciklama { get; set; }
        public string Sil { get; set; }

    }
}
