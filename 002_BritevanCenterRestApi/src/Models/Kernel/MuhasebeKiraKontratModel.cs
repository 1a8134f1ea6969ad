/*
 * Holds two ids, two dates and the Artis and Tutar amounts, all marked Required. No attribute
 * relates SonTarih to IlkTarih, so their order is left to the code that uses the model.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
	public class MuhasebeKiraKontratModel
	{
		[Required(ErrorMessage = "ID boş geçilemez.")]
		public int Id { get; set; }

		[Required(ErrorMessage = "Kira ID boş geçilemez.")]
		public int KiraId { get; set; }

		[Required(ErrorMessage = "İlk Tarih boş geçilemez.")]
		public DateTime IlkTarih { get; set; }

		[Required(ErrorMessage = "Son Tarih boş geçilemez.")]
		public DateTime SonTarih { get; set; }

		[Required(ErrorMessage = "Artış boş geçilemez.")]
		public decimal Artis { get; set; }

		[Required(ErrorMessage = "Tutar boş geçilemez.")]
		public decimal Tutar { get; set; }


	}
}
