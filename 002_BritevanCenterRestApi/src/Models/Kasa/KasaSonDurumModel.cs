/*
 * Holds six totals and currency values as strings, so any arithmetic on them needs parsing first.
 */
namespace Britevan.Center.RestApi.Models.Kasa
{
	public class KasaSonDurumModel
	{
		public string ToplamGiris { get; set; }
		public string ToplamCikis { get; set; }
		public string DovizTipi { get; set; }
		public string GuncelKurTL { get; set; }
		public string DovizIsim { get; set; }
		public string Devreden { get; set; }

	}
}
