/*
 * Defines a card record validated by DataAnnotations. GiderKodu and GiderIsmi are Required, so
 * null, empty or whitespace-only values fail, and every other string has only a length cap. The
 * int and bool fields also carry Required, while the two audit timestamps are nullable and stay
 * null when not sent.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Kasa
{
	public class GiderKartiModel
	{
		/// <summary>
		/// Limits count characters: a 35-character GiderKodu passes, while 36 fails.
		/// </summary>
		[Required(ErrorMessage = "Gider Kodu boş geçilemez.")]
		[StringLength(35, ErrorMessage = "Gider Kodu max. 35 karakter olmalıdır.")]
		public string GiderKodu { get; set; }

		[Required(ErrorMessage = "Gider İsmi boş geçilemez.")]
		[StringLength(100, ErrorMessage = "Gider İsmi max. 100 karakter olmalıdır.")]
		public string GiderIsmi { get; set; }

		/// <summary>
		/// The three description fields each allow 150 characters and may be left out.
		/// </summary>
		[StringLength(150, ErrorMessage = "Açıklama1 max. 150 karakter olmalıdır.")]
		public string Aciklama1 { get; set; }

		[StringLength(150, ErrorMessage = "Açıklama2 max. 150 karakter olmalıdır.")]
		public string Aciklama2 { get; set; }

		[StringLength(150, ErrorMessage = "Açıklama3 max. 150 karakter olmalıdır.")]
		public string Aciklama3 { get; set; }

		/// <summary>
		/// The group and code fields share an 8-character cap, so a 9-character Kod3 fails with its
		/// own message.
		/// </summary>
		[StringLength(8, ErrorMessage = "Grup Kodu max. 8 karakter olmalıdır.")]
		public string GrupKodu { get; set; }

		[StringLength(8, ErrorMessage = "Kod1 max. 8 karakter olmalıdır.")]
		public string Kod1 { get; set; }

		[StringLength(8, ErrorMessage = "Kod2 max. 8 karakter olmalıdır.")]
		public string Kod2 { get; set; }

		[StringLength(8, ErrorMessage = "Kod3 max. 8 karakter olmalıdır.")]
		public string Kod3 { get; set; }

		[StringLength(8, ErrorMessage = "Kod4 max. 8 karakter olmalıdır.")]
		public string Kod4 { get; set; }

		[StringLength(8, ErrorMessage = "Kod5 max. 8 karakter olmalıdır.")]
		public string Kod5 { get; set; }

		public DateTime? KayitTarihi { get; set; }

		[StringLength(50, ErrorMessage = "Kayıt Yapan max. 50 karakter olmalıdır.")]
		public string KayitYapan { get; set; }

		public DateTime? DuzeltmeTarihi { get; set; }

		[StringLength(50, ErrorMessage = "Düzeltme Yapan max. 50 karakter olmalıdır.")]
		public string DuzeltmeYapan { get; set; }

		[Required(ErrorMessage = "Gider kartının aktarılıp aktarılmadığını belirtiniz")]
		public bool Aktarildi { get; set; }

		[Required(ErrorMessage = "Şirket Kodu boş geçilemez.")]
		public int SirketKodu { get; set; }

		[Required(ErrorMessage = "Şube Kodu boş geçilemez.")]
		public int SubeKodu { get; set; }

		[Required(ErrorMessage = "Gider kartının aktiflik durumunu belirtiniz")]
		public bool Aktif { get; set; }

		/// <summary>
		/// Optional; only its length, up to 50 characters, is checked.
		/// </summary>
		[StringLength(50, ErrorMessage = "Muhasebe Kodu max. 50 karakter olmalıdır.")]
		public string MuhasebeKodu { get; set; }

	}
}
