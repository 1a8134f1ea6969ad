/*
 * Row with a merchant reference and name, a FromDate to ToDate range, a Status string and an int
 * Result; the dates are non-nullable, so omitted ones bind as DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class GiftCardInvoiceTableModel
    {
        public string MerchantReferance { get; set; }

        public string MerchantName { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public string Status { get; set; }

        public int Result { get; set; }
    }
}
