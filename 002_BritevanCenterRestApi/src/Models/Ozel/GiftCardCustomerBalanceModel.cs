/*
 * Three decimal amounts, Balance, Credit and CreditBalance; nothing relates them here.
 */
namespace Britevan.Center.RestApi.Models.Ozel
{
    public class GiftCardCustomerBalanceModel
    {
        public decimal Balance { get; set; }

        public decimal Credit { get; set; }

        public decimal CreditBalance { get; set; }
    }
}
