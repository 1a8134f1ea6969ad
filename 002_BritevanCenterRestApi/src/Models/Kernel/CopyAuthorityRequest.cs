/*
 * Carries four nullable ids, any of which may be left out, and an IsGrupCopy flag that starts
 * false.
 */
namespace Britevan.Center.RestApi.Models.Kernel
{
	public class CopyAuthorityRequest
	{

		public int? KaynakKullaniciId { get; set; }
		public int? KaynakGrupId { get; set; }
		public int? HedefKullaniciId { get; set; }
		public int? HedefGrupId { get; set; }
		public bool IsGrupCopy { get; set; } = false;

	}
}
