/*
 * Pairs an error string with a SecurityModel object.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
	public class TokenResponseModel
	{
		public string error { get; set; }

		public SecurityModel security { get; set; }
	}
}
