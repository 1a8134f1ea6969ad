namespace Britevan.Center.RestApi.Models.Doviz
{
    /// <summary>
    /// One currency's rates as a rate source gives them (texts, parsed by DovizController.KurGetir).
    /// </summary>
    public class DovizKurHaremAltinDTO
    {
        public string Isim { get; set; }
        public string Alis { get; set; }
        public string Satis { get; set; }
        public string EffAlis { get; set; }
        public string EffSatis { get; set; }
    }
}
