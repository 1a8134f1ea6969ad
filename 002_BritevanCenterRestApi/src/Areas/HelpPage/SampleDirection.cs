/*
 * Marks a sample as request (0) or response (1).
 */
namespace Britevan.Center.RestApi.Areas.HelpPage
{
	public enum SampleDirection
	{
		Request = 0,
		Response = 1
	}
}
