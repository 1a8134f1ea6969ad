/*
 * Carries codes, names, two dates and an amount as plain properties with no validation attributes.
 * Missing dates arrive as DateTime.MinValue and a missing Tutar as 0.
 */
using System;

namespace Britevan.Center.RestApi.Models.Kasa
{
	public class CekSenetModel
	{
		public string VerenKodu { get; set; }
		public string VerilenKodu { get; set; }
		public string VerenAdi { get; set; }
		public string AsilBorclu { get; set; }
		public DateTime GirisTarihi { get; set; }
		public DateTime VadeTarihi { get; set; }
		public string CekNo { get; set; }
		public string YeriBankasi { get; set; }
		public string Yeri { get; set; }
		public string Durumu { get; set; }
		public string PlasiyerKodu { get; set; }
		public string FisNo { get; set; }
		public decimal Tutar { get; set; }
		public string ProjeKodu { get; set; }
		public string KasaAciklama { get; set; }

	}
}
