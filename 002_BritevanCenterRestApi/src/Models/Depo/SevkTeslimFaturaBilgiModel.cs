/*
 * Bundles a delivery address block and an invoice address block, each in its own class.
 * FaturaBilgiModel has the same eight string fields as TeslimatBilgiModel plus VergiDairesi and
 * VergiNumarasi. Neither class derives from the other, so copying between them is done field by
 * field.
 */
namespace Britevan.Center.RestApi.Models.Depo
{
    public class SevkTeslimFaturaBilgiModel
    {
        /// <summary>
        /// Both nested objects start null and must be assigned before their fields are read.
        /// </summary>
        public TeslimatBilgiModel TeslimatBilgisi { get; set; }
        public FaturaBilgiModel FaturaBilgisi { get; set; }
    }

    public class TeslimatBilgiModel
    {
        public string AdiSoyadi { get; set; }
        public string Adres { get; set; }
        public string PostaKodu { get; set; }
        public string Telefon { get; set; }
        public string Ilce { get; set; }
        public string Sehir { get; set; }
        public string Mahalle { get; set; }
        public string Firma { get; set; }
    }

    public class FaturaBilgiModel
    {
        public string AdiSoyadi { get; set; }
        public string Adres { get; set; }
        public string PostaKodu { get; set; }
        public string Telefon { get; set; }
        public string Ilce { get; set; }
        public string Sehir { get; set; }
        public string Mahalle { get; set; }
        public string Firma { get; set; }
        public string VergiDairesi { get; set; }
        public string VergiNumarasi { get; set; }
    }
}
