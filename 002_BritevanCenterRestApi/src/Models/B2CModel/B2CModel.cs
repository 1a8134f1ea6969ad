/*
 * Defines plain data shapes for products, stock items, baskets, refunds and orders, and none of
 * them has behaviour of its own: every member is an auto-property, so the code that fills and
 * reads them holds all the logic. A product nests stock items, and each stock item nests its own
 * attribute, image and platform-value lists. The flat record types point back to their parent only
 * through productId or stockItemId fields. Most responses share one envelope of a status flag, a
 * description and a data payload, and the list responses add a paging block. No list or array is
 * given a starting value, so each one stays null until a caller or deserializer assigns it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    /// <summary>
    /// Gathers one product with its images, stock items, categories and attribute definitions.
    /// salePrice and displayPrice are nullable here, and each entry in stockItem has its own
    /// nullable pair, so a reader has to pick a level and handle null at both.
    /// </summary>
    public class B2CproductDetail
    {
        public string shortLink { get; set; }
        /// <summary>
        /// [Key] marks only id as the identifying property for data-annotation consumers; shortLink
        /// above it is not part of the key.
        /// </summary>
        [Key]
        public long id { get; set; }
        public string productSellerCode { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string marka { get; set; }
        public string cinsiyet { get; set; }
        public decimal? salePrice { get; set; }
        public decimal? displayPrice { get; set; }
        public string description { get; set; }
        /// <summary>
        /// short? holds -32768 to 32767, or null when no value is set.
        /// B2CPlatformValuesDetail.preparingDay is int?, so copying a value from there into this
        /// field needs an explicit cast.
        /// </summary>
        public short? preparingDay { get; set; }
        public List<B2CimageBasic> image { get; set; }
        public List<B2CstockItemDetail> stockItem { get; set; }
        public bool showPrice { get; set; }
        public string handleUrl { get; set; }
        public string etiketler { get; set; }
        public List<B2CcategoryBasic> category { get; set; }
        public bool newSeason { get; set; }
        public List<string> stils { get; set; }
        /// <summary>
        /// These definitions belong to the product as a whole, unlike the name/value pairs in each
        /// stock item's stockItemAttribute list.
        /// </summary>
        public List<B2CDetailAttributes> attributes { get; set; }
        public bool hideQuantity { get; set; }
    }
    /// <summary>
    /// values is an array, not a list, so it cannot grow in place. maxCharacter is nullable, so
    /// null means no limit is recorded, while customType and order fall back to 0 when a payload
    /// leaves them out.
    /// </summary>
    public class B2CDetailAttributes
    {
        /// <summary>
        /// The key is the attribute name, so two entries with the same name collide in any keyed
        /// store that honours this attribute.
        /// </summary>
        [Key]
        public string name { get; set; }
        public string[] values { get; set; }
        public bool custom { get; set; }
        public int? maxCharacter { get; set; }
        public int customType { get; set; }
        public string customFontColor { get; set; }
        public int order { get; set; }
    }

    /// <summary>
    /// One variant of a product, with a numeric id key and an ItemGuid. The ItemGuid matches, by
    /// name and type, the itemGuid in B2CPlatformValuesDetail and the ItemGuid in the basket
    /// requests below.
    /// </summary>
    public class B2CstockItemDetail
    {
        /// <summary>
        /// Nullable, so an item with no order value needs a tie-break wherever items are sorted.
        /// </summary>
        public int? order { get; set; }
        [Key]
        public long id { get; set; }
        public decimal? salePrice { get; set; }
        public decimal? displayPrice { get; set; }
        public string sellerStockCode { get; set; }
        public Guid ItemGuid { get; set; }
        public string gtin { get; set; }
        public string mpn { get; set; }
        /// <summary>
        /// quantity is kept apart from availability and sellOutOfStock, and nothing here keeps the
        /// three consistent; for example, quantity null with availability true can be represented.
        /// </summary>
        public int? quantity { get; set; }
        public bool availability { get; set; }
        /// <summary>
        /// These lists reuse the flat attribute and image record types, so each element still
        /// carries its own id and stockItemId even when nested here.
        /// </summary>
        public List<B2CstockItemAttributeXml> stockItemAttribute { get; set; }
        public List<B2CstockItemImageXml> stockItemImage { get; set; }
        public List<B2CPlatformValuesDetail> platformValues { get; set; }
        public bool sellOutOfStock { get; set; }

    }

    /// <summary>
    /// Holds price, quantity and preparation values tied to one stock item through itemGuid. Unlike
    /// B2CPlatformValuesXml, it is keyed by a Guid, not a long.
    /// </summary>
    public class B2CPlatformValuesDetail
    {
        [Key]
        public Guid id { get; set; }
        public Guid itemGuid { get; set; }
        public decimal? salePrice { get; set; }
        public decimal? displayPrice { get; set; }
        public int? quantity { get; set; }
        public bool yayinlanabilir { get; set; }
        public int? preparingDay { get; set; }
    }


    public class B2CdiscountTypeXml
    {
        /// <summary>
        /// A Byte key limits ids to 0–255. The same Byte-keyed id/name shape is repeated in the
        /// approval-status, currency-type, product-condition and sale-status types below.
        /// </summary>
        [Key]
        public Byte id { get; set; }       
        public string name { get; set; }

    }

    /// <summary>
    /// A flat image row tied to its product only by productId. There is no navigation property, so
    /// joining it to a product is up to the caller.
    /// </summary>
    public class B2CimageXml
    {
        [Key]
        public long id { get; set; }
        public long productId { get; set; }
        public int? order { get; set; }
        public string url { get; set; }
        public string alt { get; set; }
        public string title { get; set; }

    }

    public class B2CproductAttributeXml
    {
        [Key]
        public long id { get; set; }
        public long productId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }


    /// <summary>
    /// A wider stock-item record than B2CstockItemDetail. It adds barcode, version, several price
    /// fields and dimensions, and it nests B2CPlatformValuesXml, not the detail variant.
    /// </summary>
    public class B2CstockItemXml
    {
        [Key]
        public long id { get; set; }
        public long productId { get; set; }
        public Guid ItemGuid { get; set; }
        public string sellerStockCode { get; set; }
        public string barcode { get; set; }
        public decimal? currencyAmount { get; set; }
        public decimal? displayPrice { get; set; }
        public decimal? oldOptionPrice { get; set; }
        public decimal? optionPrice { get; set; }
        public int? quantity { get; set; }
        public long? version { get; set; }
        public string description { get; set; }
        public string gtin { get; set; }
        public string mpn { get; set; }
        /// <summary>
        /// These four decimals and the three long ids below are non-nullable, so an absent value
        /// arrives as 0 and cannot be told apart from a real zero.
        /// </summary>
        public decimal agirlik { get; set; }
        public decimal uzunluk { get; set; }
        public decimal genislik { get; set; }
        public decimal yukseklik { get; set; }
        public long kargoMetodID { get; set; }
        public long teslimZamaniID { get; set; }
        public long teminZamaniID { get; set; }
        public string oem { get; set;  }
        public List<B2CstockItemAttributeXml> stockItemAttribute { get; set; }
        public List<B2CstockItemImageXml> stockItemImage { get; set; }

        public List<B2CPlatformValuesXml> platformValues { get; set; }

    }

    public class B2CstockItemAttributeXml
    {
        [Key]
        public long id { get; set; }
        public long stockItemId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
        public bool custom { get; set; }
        public int? maxCharacter { get; set; }
    }

    public class B2CstockItemImageXml
    {
        [Key]
        public long id { get; set; }
        public long stockItemId { get; set; }
        public int? order { get; set; }
        public string url { get; set; }
        public string name { get; set; }
        public long? size { get; set; }
    }

    /// <summary>
    /// parentID and depth place the row in a tree, and baseCategoryID is a separate long. Because
    /// parentID is non-nullable, a root row must hold some plain number, 0 when unset.
    /// </summary>
    public class B2CcategoryXml
    {
        [Key]
        public long id { get; set; }
        public long productId { get; set; }
        public string name { get; set; }
        public string fullName { get; set; }
        public long baseCategoryID { get; set; }
        public int depth { get; set; }
        public long parentID { get; set; }
    }



    public class B2CapprovalStatusXml
    {
        [Key]
        public Byte id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Unlike the other Byte-keyed lookups, this one also carries a free-text comment.
        /// </summary>
        public string comment { get; set; }

    }
    public class B2CcurrencyTypeXml
    {
        [Key]
        public Byte id { get; set; }
        public string name { get; set; }

    }
    public class B2CproductConditionXml
    {
        [Key]
        public Byte id { get; set; }
        public string name { get; set; }

    }
    public class B2CsaleStatusXml
    {
        [Key]
        public Byte id { get; set; }
        public string name { get; set; }

    }

    /// <summary>
    /// A wide per-item record keyed by a long id that combines firmaGuid, itemGuid, platformID and
    /// apiID with price, stock and listing settings. The Tutar amounts are decimal?, while the
    /// Yuzde fields are int?, so only whole percentages fit. Nothing here stops both members of a
    /// Tutar/Yuzde pair from being set at once.
    /// </summary>
    public class B2CPlatformValuesXml
    {
        [Key]
        public long id { get; set; }
        public Guid firmaGuid { get; set; }
        public Guid itemGuid { get; set; }
        public int platformID { get; set; }
        public int apiID { get; set; }
        public decimal? fiyat { get; set; }
        public decimal? gorunenFiyat { get; set; }
        public decimal? indirimTutar { get; set; }
        public int? indirimYuzde { get; set; }
        public decimal? fiyatArtisTutar { get; set; }
        public int? fiyatArtisYuzde { get; set; }
        public int? stokMiktar { get; set; }
        public int? stokMiktarYuzde { get; set; }
        public bool yayinlanabilir { get; set; }
        public string shipmentTemplate { get; set; }
        public string format { get; set; }
        public int? listingDays { get; set; }
        public bool affiliateOption { get; set; }
        public bool boldOption { get; set; }
        public bool catalogOption { get; set; }
        public bool vitrineOption { get; set; }
        public bool yayindan_kaldirildi { get; set; }
        public string wooCommerceBrands { get; set; }
        public int? minimumSaleQuantity { get; set; }
        public decimal? tabanFiyat { get; set; }
        public decimal? tavanFiyat { get; set; }
        public decimal? rekabetTutar { get; set; }
        public int? rekabetYuzde { get; set; }
        /// <summary>
        /// bool? allows three states (null, false and true), unlike the plain bool flags around it,
        /// which default to false.
        /// </summary>
        public bool? otomatikRekabet { get; set; }
        public int gg_satilan_satilmayan { get; set; }
        public string evidea_cargoShippingPayment { get; set; }
        public string gg_cargoShippingPayment { get; set; }
        public int? hazirlamaSuresi { get; set; }
        public string beforeTime { get; set; }
        public string gg_cargoCompany { get; set; }

    }





    public class B2CBransDTO
    {
        [Key]
        public string Marka { get; set; }
        public string Url { get; set; }
        public bool Favorite { get; set; }// Default value 0 (false)
    }

    /// <summary>
    /// One product/tag pair per row. For example, a product with three tags takes three
    /// B2CProductTag rows, or one B2CProductTags below with a three-element Tags array.
    /// </summary>
    public class B2CProductTag
    {
        public long ProductId { get; set; }
        public string Tag { get; set; }
    }

    public class B2CProductTags
    {
        public long ProductId { get; set; }
        public string[] Tags { get; set; }
    }



    /// <summary>
    /// rebateReason and rebateProducts are separate arrays; no link between their positions is
    /// enforced here.
    /// </summary>
    public class B2CRebateFormRequest
    {
        public string rebateDemand { get; set; }
        public string[] rebateReason { get; set; }
        public string[] rebateProducts { get; set;  }
        public string orderId { get; set; }
    }
    public class B2CRebateFormResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }

    }





    /// <summary>
    /// Result and PagingData are nested structs, so pagingData is never null. When a payload leaves
    /// it out, every counter reads 0. This Result is its own type, so it cannot be assigned to
    /// B2CSiparisListResponse.Result even though the members match.
    /// </summary>
    public class B2CResponseSearchResponse
    {
        public Result result { get; set; }
        public struct Result
        {
            public bool status { get; set; }
            /// <summary>
            /// Typed as object, not string as in the flat envelopes, so it can hold either text or
            /// a structured value.
            /// </summary>
            public object description { get; set; }
        }

        public object data { get; set; }

        public PagingData pagingData { get; set; }
        public struct PagingData
        {
            public int skip { get; set; }
            public int take { get; set; }
            public int totalCount { get; set; }
            public int pageCount { get; set; }
            public int currentPage { get; set; }
        }


    }



    public class B2CSepetListResponse
    {
        public Result result { get; set; }
        public struct Result
        {
            public bool status { get; set; }
            public object description { get; set; }
        }
        /// <summary>
        /// Typed as a list of basket lines, unlike the untyped data of the other envelopes.
        /// </summary>
        public List<B2CSepetStockItemResponse> data { get; set; }

    }


    /// <summary>
    /// One basket line. OrderGuid and ContactId are nullable, so a line can exist with neither set,
    /// while SepetGuid and ItemGuid always hold a Guid value. The five decimal amounts are stored
    /// as given, and nothing here derives one from another.
    /// </summary>
    public class B2CSepetStockItemResponse
    {
        public Guid? OrderGuid { get; set; }
        public Guid SepetGuid { get; set; }
        public int? ContactId { get; set; }
        public string uuid { get; set; }
        public Guid ItemGuid { get; set; }
        public long ProductId { get; set; }
        public string ProductSellerCode { get; set; }
        public string ProductName { get; set; }
        public string SellerStockCode { get; set; }
        public string Cinsiyet { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// LiveQuantity is nullable and separate from the requested Quantity, so a comparison
        /// between them must handle null first.
        /// </summary>
        public int? LiveQuantity { get; set; }
        public decimal Price { get; set; }
        public decimal SalePrice { get; set; }
        public decimal SaleAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal SaleVat { get; set; }
        /// <summary>
        /// The three coupon fields are independent: KuponId can be null while the code and name
        /// strings are set.
        /// </summary>
        public long? KuponId { get; set; }
        public string KuponKodu { get; set; }
        public string KuponAdi { get; set; }
        public string TextAttributes { get; set; }
        public DateTime CreateDate { get; set; }
        public string ResimUrl { get; set; }
        public string HandleUrl { get; set; }        
        public decimal cargoPrice { get; set; }
        /// <summary>
        /// Attributes uses the basket-specific attribute type, and StockItems reuses
        /// B2CstockItemDetail, so each line can carry full variant data.
        /// </summary>
        public List<B2CstockItemAttributeSepet> Attributes { get; set; }
        public List<B2CstockItemDetail> StockItems { get; set; }
        public int desi { get; set; }
        public List<B2CcategoryBasic> category { get; set; }

    }


    public class B2CstockItemAttributeSepet
    {
        public long id { get; set; }
        public long stockItemId { get; set; }
        public Guid itemGuid { get; set; }
        public string name { get; set; }
        public string value { get; set; }
        public int? LiveQuantity { get; set; }
    }



    public class B2CSepetOzetiResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }
    }
    /// <summary>
    /// ContactId is int here, int? in B2CSepetStockItemResponse and long in B2CSiparisRequest.
    /// Values pass to the long by implicit widening but need a cast the other way.
    /// </summary>
    public class B2CSepetRequest
    {
        public Guid SepetGuid { get; set; }
        public Guid FirmaGuid { get; set; }
        public int ContactId { get; set; }
        public Guid ItemGuid { get; set; }
        public int Quantity { get; set; }
        public bool Favori { get; set; }
        public string uuid { get; set; }
        public string TextAttributes { get; set; }
    }
    public class B2CSepetResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }
    }
    public class B2CSiparisIptalRequest
    {
        public long ItemId { get; set; }
        public string Description { get; set; }
    }
    public class B2CSiparisIptalResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }

    }
    public class B2CSiparisKalemMiktarDogrula
    {
        public Guid ItemGuid { get; set; }
        public int LiveQuantity { get; set; }
        public string Description { get; set; }
    }
    /// <summary>
    /// Skip and Take are plain ints with no bounds applied here. Status is a Byte, so it ranges
    /// 0–255.
    /// </summary>
    public class B2CSiparisListRequest
    {
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string Email { get; set; }
        public Byte Status { get; set; }

    }
    public class B2CSiparisListResponse
    {
        public Result result { get; set; }
        public struct Result
        {
            public bool status { get; set; }
            public object description { get; set; }
        }

        public object data { get; set; }

        public PagingData pagingData { get; set; }
        public struct PagingData
        {
            public int skip { get; set; }
            public int take { get; set; }
            public int totalCount { get; set; }
            public int pageCount { get; set; }
            public int currentPage { get; set; }
        }


    }
    /// <summary>
    /// OrderBeforePayment is nullable and so has three states. KuponIds starts null, so a reader
    /// must check it before iterating.
    /// </summary>
    public class B2CSiparisRequest
    {
        public bool? OrderBeforePayment { get; set; }
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public string OrjOrderId { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public string Email { get; set; }
        public string CitizenshipId { get; set; }
        public string OrderNumber { get; set; }
        public Byte PaymentType { get; set; }
        public Byte Status { get; set; }
        public string PaymentMethod { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal TaksitTotal { get; set; }
        public long BillingAddressId { get; set; }
        public long ShippingAddressId { get; set; }
        public long ContactId { get; set; }
        public string uuid { get; set; }
        public List<long> KuponIds { get; set; }
        public string SiparisNotu { get; set; }
        public bool HediyePaketi { get; set; }
        public string HediyePaketiNotu { get; set; }
        public decimal TotalDiscountAmount { get; set; }
        public decimal CodTotal { get; set; }
    }
    public class B2CSiparisResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }

    }
    /// <summary>
    /// Groups the order id with separate billing and delivery blocks, a list of line items, and
    /// three decimal charges that are stored apart from the lines.
    /// </summary>
    public class B2CSiparisData
    {
        public long SiparisId { get; set; }
        public B2CfaturaAdresiBilgileri FaturaAdresiBilgileri { get; set; }
        public B2CteslimatBilgileri TeslimatBilgileri { get; set; }
        public List<B2CurunlerBilgileri> UrunBilgileri { get; set; }
        public decimal KargoUcreti { get; set; }
        public decimal ToplamIndirim { get; set; }
        public decimal KapidaOdemeUcreti { get; set; }
    }
    public class B2CurunlerBilgileri
    {
        public Guid UrunId { get; set; }
        public string Urun { get; set; }
        public string Kod { get; set; }
        public int Adet { get; set; }
        public decimal? Kdv { get; set; }
        public decimal BirimFiyat { get; set; }
        public string ResimUrl { get; set; }
        public string KargoKodu { get; set; }
        /// <summary>
        /// Uses StockItemAttributes from the sibling B2CModels namespace, not any attribute type
        /// declared in this file.
        /// </summary>
        public List<B2CModels.StockItemAttributes> Attribute { get; set; }
        public string StatusText { get; set; }
    }
}
