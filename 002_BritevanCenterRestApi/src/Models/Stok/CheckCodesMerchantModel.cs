/*
 * Holds one code record with a Found flag, a nullable PullDate, serial, pin, product code and
 * name, and an order name.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class CheckCodesMerchantModel
    {
        public Boolean Found { get; set; }
        public DateTime? PullDate { get; set; }
        public string Serial { get; set; }
        public string Pin { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string OrderName { get; set; }
    }


}
