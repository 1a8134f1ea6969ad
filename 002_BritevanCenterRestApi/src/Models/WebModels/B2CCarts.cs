/*
 * Row combining SepetGuid, FirmaGuid and ItemGuid with quantity and price fields. SalePrice,
 * SaleAmount, SaleVat, Price and DiscountAmount are stored separately, so nothing recomputes
 * SaleAmount from Quantity. ContactId and OrderGuid are nullable.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCarts
    {
        public Guid SepetGuid { get; set; }
        public Guid FirmaGuid { get; set; }
        public Nullable<int> ContactId { get; set; }
        public Guid ItemGuid { get; set; }
        public int Quantity { get; set; }
        public decimal SalePrice { get; set; }
        public decimal SaleAmount { get; set; }
        public decimal SaleVat { get; set; }
        public DateTime CreateDate { get; set; }
        public bool Favori { get; set; }
        public string uuid { get; set; }
        public decimal Price { get; set; }
        public decimal DiscountAmount { get; set; }
        public string TextAttributes { get; set; }
        public Nullable<Guid> OrderGuid { get; set; }
    }
}
