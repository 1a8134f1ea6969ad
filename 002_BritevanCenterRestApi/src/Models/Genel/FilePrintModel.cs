/*
 * Describes a print design by DizaynId, DizaynAdi and Aciklama.
 */
namespace Britevan.Center.RestApi.Models.Genel
{
    public class FilePrintModel
    {
        public int DizaynId { get; set; }
        public string DizaynAdi { get; set; }
        public string Aciklama { get; set; }
    }
}
