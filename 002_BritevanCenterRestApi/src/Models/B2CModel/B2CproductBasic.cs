/*
 * Defines the product item that the list response returns, with its images and categories held as
 * lists. It also defines three row shapes for filter counts: by category name, by stock-item name
 * and value, and by product id with marka, cinsiyet, kategori, prices and one attribute pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CproductBasic
    {
        public Guid Guid { get; set; }
        public long id { get; set; }
        public string productSellerCode { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public decimal? price { get; set; }
        public decimal? displayPrice { get; set; }
        public bool Aktif { get; set; }

        /// <summary>
        /// Both lists are null until assigned.
        /// </summary>
        public List<B2CimageBasic> image { get; set; }
        public List<B2CcategoryBasic> category { get; set; }

        public string marka { get; set; }
        public string cinsiyet { get; set; }

        public bool showPrice { get; set; }
        public string shortLink { get; set; }
        public string handleUrl { get; set; }
        public Guid? itemGuid { get; set; }
        public int variationCount { get; set; }
        public bool availability { get; set; }
        public bool newSeason { get; set; }
        public int totalCount { get; set; }
    }

    //Ürün filtreleme Kategori
    public class B2CcategoryBasicAttr
    {
        /// <summary>
        /// Keyed by name, so each category name stands for one row together with its count.
        /// </summary>
        [Key]
        public string name { get; set; }
        public string fullName { get; set; }
        public int count { get; set; }
    }
    //Ürün filtreleme Ölçü
    public class B2CstockItemBasicAttr
    {
        [Key]
        public string name { get; set; }
        public string value { get; set; }
        public int count { get; set; }
    }
    //Ürün filtreleme Marka,Cinsiyet, Fiyat Raporu
    public class B2CProductBasicAttr
    {
        /// <summary>
        /// The key is Indexer rather than id, so several rows may share one id. For example, id 7
        /// with two different nameAttr and valueAttr pairs yields two rows with distinct Indexer
        /// values.
        /// </summary>
        [Key]
        public Int64 Indexer { get; set; }
        public long id { get; set; }
        public string marka { get; set; }
        public string cinsiyet { get; set; }
        public string kategori { get; set; }
        public decimal? price { get; set; }
        public decimal? displayPrice { get; set; }
        public string nameAttr { get; set; }
        public string valueAttr { get; set; }
    }
} 
