/*
 * Order row keyed by SerialNumber through [Key], with separate OrderDate and OrderTime values,
 * both full DateTime, and a decimal OrderAmount.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class ExportOrdersModel
    {
        [Key]
        public string SerialNumber { get; set; }

        public string ProductName { get; set; }
        public string InvoiceName { get; set; }
        public string OrderName { get; set; }
        public DateTime OrderDate { get; set; }

        public DateTime OrderTime { get; set; }

        public string OrderReference { get; set; }

        public decimal OrderAmount { get; set;}



    }
}
