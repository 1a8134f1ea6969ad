/*
 * A flat record of an int Id and six string fields, with no validation attributes or defaults.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
	public class MuhasebeEvrakTuruDTO
	{
		public int Id { get; set; }
		public string Adi { get; set; }
		public string MDefter { get; set; }
		public string EDefter { get; set; }
		public string StopajBeyani { get; set; }
		public string KdvBeyani { get; set; }
		public string Kaynak { get; set; }
	}
}
