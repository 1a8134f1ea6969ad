/*
 * Carries a single record with dates, codes, VAT amounts and currency values, checked by
 * DataAnnotations on its string fields. Only GiderDonem and GiderKodu are Required, which rejects
 * null, empty and whitespace-only text. The other attributes are character caps, so a 16-character
 * FisNo fails with its Turkish message.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Finans
{
    public class GiderHareketDTO
    {
		public int Id { get; set; }

		public int GiderDonemAy { get; set; }

		[Required(ErrorMessage = "Gider Donem boş geçilemez.")]
		[StringLength(50, ErrorMessage = "Gider Donem max. 50 karakter olmalıdır.")]
		public string GiderDonem { get; set; }

		[Required(ErrorMessage = "Gider Kodu boş geçilemez.")]
		[StringLength(35, ErrorMessage = "Gider Kodu max. 35 karakter olmalıdır.")]
		public string GiderKodu { get; set; }

		[StringLength(100, ErrorMessage = "Gider İsmi max. 100 karakter olmalıdır.")]
		public string GiderIsmi { get; set; }
		public DateTime Tarih { get; set; }

		[StringLength(15, ErrorMessage = "Fiş No max. 15 karakter olmalıdır.")]
		public string FisNo { get; set; }

		/// <summary>
		/// Both type fields are capped at one character, so each can hold only a single-letter
		/// code.
		/// </summary>
		[StringLength(1, ErrorMessage = "Alacakli Tipi max. 1 karakter olmalıdır.")]
		public string AlacakliTipi { get; set; }

		[StringLength(50, ErrorMessage = "Alacakli Kodu max. 50 karakter olmalıdır.")]
		public string AlacakliKodu { get; set; }

		[StringLength(1, ErrorMessage = "Borçlu Tipi max. 1 karakter olmalıdır.")]
		public string BorcluTipi { get; set; }

		[StringLength(50, ErrorMessage = "Borçlu Kodu max. 50 karakter olmalıdır.")]
		public string BorcluKodu { get; set; }

		/// <summary>
		/// The VAT rate and the three amounts are separate inputs. Nothing in this type derives
		/// KdvTutar or KdvDahilTutar from the others.
		/// </summary>
		public decimal KdvOran { get; set; }

		public decimal KdvHaricTutar { get; set; }

		public decimal KdvTutar { get; set; }

		public decimal KdvDahilTutar { get; set; }

		[StringLength(250, ErrorMessage = "Açıklama max. 250 karakter olmalıdır.")]
		public string Aciklama { get; set; }

		[StringLength(250, ErrorMessage = "Ek Alan max. 250 karakter olmalıdır.")]
		public string EkAlan { get; set; }

		public int DovizTipi { get; set; }

		public decimal DovizTutar { get; set; }

		public decimal DovizKur { get; set; }

		public string PlasiyerKodu { get; set; }

		public string ProjeKodu { get; set; }

		/// <summary>
		/// Nullable timestamps stay null when not sent. Tarih is non-nullable and reads
		/// DateTime.MinValue if missing.
		/// </summary>
		public DateTime? KayitTarihi { get; set; }

		public string KayitYapan { get; set; }

		public DateTime? DuzeltmeTarihi { get; set; }

		public string DuzeltmeYapan { get; set; }

		public bool Aktarildi { get; set; }

		public int SirketKodu { get; set; }

		public int SubeKodu { get; set; }

		public Guid? MuhasebeEntegreKey { get; set; }

		public string Sil { get; set; }

	}
}
