/*
 * Holds integer counts of serials for Available, Redeemed, Frozen and Expired, next to a Total.
 */
namespace Britevan.Center.RestApi.Models.Stok
{
    public class SerialsInventoryStatusModel
    {
        public int Available { get; set; }
        public int Redeemed { get; set; }
        public int Frozen { get; set; }
        public int Expired { get; set; }
        public int Total { get; set; }
    }
}
