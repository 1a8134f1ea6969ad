/*
 * Holds an e-document series row with an id, series text, description, user code and int type. Sil
 * is initialized to "X" for every new instance.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    public class EBelgeSerileriDTO
    {
        public int Id { get; set; }
        public string Seri { get; set; }
        public string Aciklama { get; set; }
        public string KullaniciKodu { get; set; }
        public int Tip { get; set; }
        public string Sil { get; set; } = "X";
    }
}
