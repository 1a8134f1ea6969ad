/*
 * Defines a row type with product, price, serial, pin and order fields, and a request type holding
 * a CariKodu and a date range.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokSeriOrderDateModel
    {

        public string Sku { get; set; }
        public string ProductName { get; set; }
        public string Brand { get; set; }
        public string Region { get; set; }
        public decimal Price { get; set; }
        public string SerialNumber { get; set; }
        public string PinNumber { get; set; }
        public DateTime OrderDate { get; set; }
        public string OrderName { get; set; }

    }
    public class StokSeriOrderDateRequest
    {
        public string CariKodu { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an omitted one binds to DateTime.MinValue; nothing here
        /// checks that StartDate precedes EndDate.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

}
