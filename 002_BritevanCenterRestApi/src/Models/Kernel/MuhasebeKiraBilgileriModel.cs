/*
 * Describes one record validated by DataAnnotations. Aciklama is the only Required string, so
 * null, empty or whitespace text fails, and it may hold up to 350 characters. The other strings
 * are optional with 50-character caps, so a 51-character MuhasebeKdvHesabi fails.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
	public class MuhasebeKiraBilgileriModel
	{
		[Required(ErrorMessage = "ID boş geçilemez.")]
		public int Id { get; set; }
		[Required(ErrorMessage = "Şirket Kodu boş geçilemez.")]
		public int SirketKodu { get; set; }

		[Required(ErrorMessage = "Kira Türü boş geçilemez.")]
		public int Turu { get; set; }

		[Required(ErrorMessage = "Açıklama boş geçilemez.")]
		[StringLength(350, ErrorMessage = "Açıklama max. 350 karakter olmalıdır.")]
		public string Aciklama { get; set; }

		/// <summary>
		/// Gun is an int with no range attribute, so values such as 0 or 40 are accepted by this
		/// type.
		/// </summary>
		[Required(ErrorMessage = "Gün boş geçilemez.")]
		public int Gun { get; set; }

		[StringLength(50, ErrorMessage = "Özel Kod 1 max. 50 karakter olmalıdır.")]
		public string OzelKod1 { get; set; }

		[StringLength(50, ErrorMessage = "Özel Kod 2 max. 50 karakter olmalıdır.")]
		public string OzelKod2 { get; set; }

		[StringLength(50, ErrorMessage = "Özel Kod 3 max. 50 karakter olmalıdır.")]
		public string OzelKod3 { get; set; }

		/// <summary>
		/// KdvOrani and StopajOrani are decimals with no range attribute, so any decimal, negative
		/// ones included, passes validation here.
		/// </summary>
		[Required(ErrorMessage = "KDV Oranı boş geçilemez.")]
		public decimal KdvOrani { get; set; }

		[Required(ErrorMessage = "Stopaj Oranı boş geçilemez.")]
		public decimal StopajOrani { get; set; }

		[StringLength(50, ErrorMessage = "Muhasebe Gider Hesabı max. 50 karakter olmalıdır.")]
		public string MuhasebeGiderHesabi { get; set; }
		[StringLength(50, ErrorMessage = "Muhasebe KDV Hesabı max. 50 karakter olmalıdır.")]
		public string MuhasebeKdvHesabi { get; set; }
		[StringLength(50, ErrorMessage = "Muhasebe Ödenecek Stopaj Hesabı max. 50 karakter olmalıdır.")]
		public string MuhasebeOdenecekStopajHesabi { get; set; }
		[StringLength(50, ErrorMessage = "Muhasebe Karşılık Hesabı max. 50 karakter olmalıdır.")]
		public string MuhasebeKarsilikHesabi { get; set; }
	}
}
