/*
 * Carries the result of looking up one code: a Found flag, the code itself, text fields, and
 * nullable PullDate and ExpiredDate that stay null unless set.
 */
using System;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class CheckCodesModel
    {
        public bool Found { get; set; }
        public string Code { get; set; }
        public DateTime? PullDate { get; set; }
        public string ProductName { get; set; }
        public bool Expired { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public string MerchantName { get; set; }
        public string MerchantReferance { get; set; }
    }
}
