namespace Britevan.Center.RestApi.Models.Stok
{
    /// <summary>
    /// A product offered to a customer (StokCariEslestir), with its limit and what was used of it.
    /// </summary>
    public class StokCariInvitedModel
    {
        public string ImageUrl { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ProductType { get; set; }
        public decimal Price { get; set; }
        public int Limit { get; set; }
        public int Redeemed { get; set; }
        public int Available { get; set; }
        public bool Enabled { get; set; }
    }
}
