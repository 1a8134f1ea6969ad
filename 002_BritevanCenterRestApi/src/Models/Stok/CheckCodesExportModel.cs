/*
 * Describes one checked code for export: a Found flag, serial and pin, expiry and pull data, and
 * product, file and merchant details. ExpiredDate and PullDate stay null when unknown, while
 * CreationDate is non-nullable and defaults to DateTime.MinValue.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class CheckCodesExportModel
    {
        public Boolean Found { get; set; }
        public string Serial { get; set; }
        public string Pin { get; set; }
        public Boolean Expired { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public DateTime? PullDate { get; set; }
        public string ProductName { get; set; }
        public string FileName { get; set; }
        public string MerchantName { get; set; }
        public string MerchantReferance { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
