/*
 * Holds a full product record. It has nullable price, currency and status fields and a nullable
 * sale date window, followed by non-nullable decimal and int fields and a set of code strings. It
 * also nests discount, image, attribute, stock-item and category data.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CproductXml
    {
        public long id { get; set; }

        /// <summary>
        /// The nullable fields here may be absent, and the byte? codes range from 0 to 255 when
        /// present.
        /// </summary>
        public decimal? currencyAmount { get; set; }
        public byte? currencyTypeId { get; set; }
        public decimal? displayPrice { get; set; }
        public decimal? price { get; set; }
        public string productSellerCode { get; set; }
        public byte? approvalStatusId { get; set; }
        public byte? saleStatusId { get; set; }
        public string subtitle { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public short? preparingDay { get; set; }
        public short? productionDay { get; set; }
        public byte? productConditionId { get; set; }
        /// <summary>
        /// Nullable dates, so either end of the sale window may be left open.
        /// </summary>
        public DateTime? saleEndDate { get; set; }
        public DateTime? saleStartDate { get; set; }
        public bool Aktif { get; set; }

        /// <summary>
        /// From here on the numeric and bool fields are non-nullable, so an omitted value reads as
        /// 0 or false.
        /// </summary>
        public int desi { get; set; }
        public bool CircledaGorunsunmu { get; set; }

        public string ureticiKodu { get; set; }
        public string grupKodu { get; set; }
        public string kod1 { get; set; }
        public string kod2 { get; set; }
        public string kod3 { get; set; }
        public string kod4 { get; set; }
        public string kod5 { get; set; }
        public decimal satisKdvOrani { get; set; }
        public decimal alisKdvOrani { get; set; }
        public string olcuBirimi1 { get; set; }
        public string olcuBirimi2 { get; set; }
        public decimal pay1 { get; set; }
        public decimal payda1 { get; set; }
        public string olcuBirimi3 { get; set; }
        public decimal pay2 { get; set; }
        public decimal payda2 { get; set; }
        public int urunTipi { get; set; }
        public int stokTakibiTipi { get; set; }
        public string marka { get; set; }
        public string uretici { get; set; }
        public string cinsiyet { get; set; }


        /// <summary>
        /// discount is a single object while the other four are lists, and all five are null until
        /// assigned.
        /// </summary>
        public B2CdiscountXml discount { get; set; }
        public List<B2CimageXml> image { get; set; }
        public List<B2CproductAttributeXml> productAttribute { get; set; }
        public List<B2CstockItemXml> stockItem { get; set; }
        public List<B2CcategoryXml> category { get; set; }

    }
}
