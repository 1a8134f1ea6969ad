/*
 * Declares an empty model class with no members to bind or fill.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Fatura
{
	public class TaxFreeModel
	{
	}
}
