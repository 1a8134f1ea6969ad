/*
 * A flat product row with prices, marka, cinsiyet, stock and category fields. Unlike
 * B2CproductBasic, it has no image or category lists.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CproductAllDto
    {
        public long id { get; set; }
        public string productSellerCode { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public decimal? price { get; set; }
        public decimal? displayPrice { get; set; }
        public bool Aktif { get; set; }
        public string marka { get; set; }
        public string cinsiyet { get; set; }

        public bool showPrice { get; set; }
        public string handleUrl { get; set; }
        public Guid? itemGuid { get; set; }
        /// <summary>
        /// variationCount and Bakiye are nullable here, so a row may lack either one.
        /// </summary>
        public int? variationCount { get; set; }
        public bool availability { get; set; }
        public bool newSeason { get; set; }
        public int? Bakiye { get; set; }

        public string CategoryName { get; set; }
        public string Etiket { get; set; }

        public long CategoryId { get; set; }
        /// <summary>
        /// A nullable bool has three states: true, false, or null when unset.
        /// </summary>
        public bool? mobilweb_fiyatGoster { get; set; }
    }
}
