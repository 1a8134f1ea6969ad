/*
 * Declares a memberless class in the controllers namespace; it holds no state or behavior.
 */
namespace Britevan.Center.RestApi.Controllers
{
    public class RaporIslemleri
    {
    }
}
