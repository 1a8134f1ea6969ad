/*
 * Single attribute row with no logic that pairs NameId and Name with ValueId and Value for one
 * UrunId and Platform; UrunAllSecenekDto nests lists of it.
 */
namespace Britevan.Center.RestApi.Models.B2CModels
{
    public class UrunSecenekModel
    {
        public long Id { get; set; }
        public long UrunId { get; set; }
        /// <summary>
        /// Nullable, so a row can exist without any VaryasyonId.
        /// </summary>
        public long? VaryasyonId { get; set; }
        public int Platform { get; set; }
        public int KategoriId { get; set; }
        public string NameId { get; set; }
        public string Name { get; set; }
        public string ValueId { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
        public bool AllowCustom { get; set; }
        public bool Varition { get; set; }
        public int Sira { get; set; }
    }
}
