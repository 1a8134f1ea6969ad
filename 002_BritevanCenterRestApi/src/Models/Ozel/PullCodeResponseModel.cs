/*
 * Holds an OrderName and its decimal TotalAmount, which defaults to 0.
 */
namespace Britevan.Center.RestApi.Models.Ozel
{
    public class PullCodeResponseModel
    {
      
        public string OrderName { get; set; }
      
        public decimal TotalAmount { get; set; }
    }
}
