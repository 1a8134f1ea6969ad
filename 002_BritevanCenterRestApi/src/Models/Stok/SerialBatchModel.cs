using System;

namespace Britevan.Center.RestApi.Models.Stok
{
    /// <summary>
    /// A serial lot: a stock entry (StokHareket, GCKod 'G') with how many of its serials were used.
    /// </summary>
    public class SerialBatchModel
    {
        public long Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Sequence { get; set; }
        public string Status { get; set; }
        public int Quantity { get; set; }
        public int Avaible { get; set; }
        public int Redeemed { get; set; }
        public DateTime OrderDate { get; set; }
    }
}
