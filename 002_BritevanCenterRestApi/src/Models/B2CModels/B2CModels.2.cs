/*
 * Defines plain record classes for companies, catalogue data, banners, contacts and address
 * geography, with no logic beyond constructors. Records link in two ways: by key values such as
 * CompanyGuid, ApiId or ParentId, and by virtual reference and collection properties that hold the
 * related objects. Constructors do nothing more than set collection properties to empty HashSets,
 * so a new object can take children at once. DataAnnotations attributes carry the rules: Required
 * and StringLength for validation, and DatabaseGenerated for keys the database fills in on insert.
 * Many types carry a CompanyGuid, and several pair it with a reference back to Companies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Britevan.Center.RestApi.Models.GlobalModels;
using Britevan.Center.RestApi.Models.WebModels;

namespace Britevan.Center.RestApi.Models.B2CModels
{
    /// <summary>
    /// Ties one itemGuid of company firmaGuid to a platformID and apiID and stores that pairing's
    /// values. Nullable fields read null until set, which is a different state from 0 or false.
    /// </summary>
    public class B2CPlatformItems
    {
        public long id { get; set; }
        public System.Guid firmaGuid { get; set; }
        public System.Guid itemGuid { get; set; }
        public int platformID { get; set; }
        public int apiID { get; set; }
        public Nullable<decimal> fiyat { get; set; }
        public Nullable<decimal> gorunenFiyat { get; set; }
        /// <summary>
        /// Each ...Tutar amount here is a nullable decimal, but its ...Yuzde partner is a nullable
        /// int, so the partner holds whole numbers only, e.g. 12 but not 12.5. Either side can be
        /// null while the other is set.
        /// </summary>
        public Nullable<decimal> indirimTutar { get; set; }
        public Nullable<int> indirimYuzde { get; set; }
        public Nullable<decimal> fiyatArtisTutar { get; set; }
        public Nullable<int> fiyatArtisYuzde { get; set; }
        public Nullable<int> stokMiktar { get; set; }
        public Nullable<int> stokMiktarYuzde { get; set; }
        public bool yayinlanabilir { get; set; }
        public string shipmentTemplate { get; set; }
        public string format { get; set; }
        public Nullable<int> listingDays { get; set; }
        public bool affiliateOption { get; set; }
        public bool boldOption { get; set; }
        public bool catalogOption { get; set; }
        public bool vitrineOption { get; set; }
        public bool yayindan_kaldirildi { get; set; }
        public string wooCommerceBrands { get; set; }
        public Nullable<int> minimumSaleQuantity { get; set; }
        public Nullable<decimal> tabanFiyat { get; set; }
        public Nullable<decimal> tavanFiyat { get; set; }
        public Nullable<decimal> rekabetTutar { get; set; }
        public Nullable<int> rekabetYuzde { get; set; }
        /// <summary>
        /// The plain bool flags above read false on a new instance. This one and
        /// mobilweb_fiyatGoster are nullable, so null is a third state apart from false.
        /// </summary>
        public Nullable<bool> otomatikRekabet { get; set; }
        public int gg_satilan_satilmayan { get; set; }
        public string evidea_cargoShippingPayment { get; set; }
        public string gg_cargoShippingPayment { get; set; }
        public Nullable<int> hazirlamaSuresi { get; set; }
        public string beforeTime { get; set; }
        public string gg_cargoCompany { get; set; }
        public Nullable<decimal> cargoPrice { get; set; }
        public string cs_deliveryType { get; set; }
        public Nullable<bool> mobilweb_fiyatGoster { get; set; }
        public bool sendNotDesc { get; set; }

        /// <summary>
        /// This is a separate property from the platformID number, so setting one does not change
        /// the other in this class.
        /// </summary>
        public virtual Platforms PlatformGu { get; set; }

    }

    /// <summary>
    /// One slide of a BannersV2 banner: BannerId holds the banner's Id and Banner holds the banner
    /// object. OrderNo is a plain int with no uniqueness rule here, so two images of one banner can
    /// share a number, and any sort by it must break ties itself.
    /// </summary>
    public class BannerImages
    {
        public long Id { get; set; }
        public long BannerId { get; set; }
        public string Image { get; set; }
        public int OrderNo { get; set; }
        /// <summary>
        /// The three Forwarding fields are independent here. No rule requires ForwardingId or
        /// ForwardingUrl when ForwardingType is set, so readers must allow for any of them being
        /// null.
        /// </summary>
        public Nullable<int> ForwardingType { get; set; }
        public Nullable<long> ForwardingId { get; set; }
        public string ForwardingUrl { get; set; }
        public string Label { get; set; }
        public string SubLabel { get; set; }
        public Nullable<int> LabelPosition { get; set; }
        public Nullable<int> FontSize { get; set; }
        public string ForeColor { get; set; }
        public bool Active { get; set; }
        public virtual BannersV2 Banner { get; set; }
        public Nullable<int> ImageSize { get; set; }
        public Nullable<int> TextSize { get; set; }
        public Nullable<int> ImagePosition { get; set; }
    }

    /// <summary>
    /// Banner tied to a company and a platform API by CompanyGuid and ApiId, with one ImageUrl and
    /// its own label fields, plus a set of B2BBannersCompany links.
    /// </summary>
    public class Banners
    {
        /// <summary>
        /// Starts B2BBannersCompany as an empty HashSet, so links can be added to a new banner
        /// without a null check.
        /// </summary>
        public Banners()
        {
            this.B2BBannersCompany = new HashSet<B2BBannersCompany>();
        }

        public long Id { get; set; }
        [Required(ErrorMessage = "CompanyGuid boş geçilemez...")]
        public Guid CompanyGuid { get; set; }
        [Required(ErrorMessage = "ApiId boş geçilemez...")]
        public long ApiId { get; set; }
        [Required(ErrorMessage = "Type boş geçilemez...")]
        public int Type { get; set; }
        public string ContentDescription { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// LabelPosition is a string here but a nullable int on BannerImages, so values need
        /// converting to move between the two banner types.
        /// </summary>
        public string LabelPosition { get; set; }
        public Nullable<int> FontSize { get; set; }
        public string ImageUrl { get; set; }
        public Nullable<int> ForwardingType { get; set; }
        public Nullable<int> ForwardingId { get; set; }
        public string ForwardingUrl { get; set; }
        [Required(ErrorMessage = "Active boş geçilemez...")]
        public bool Active { get; set; }
        [Required(ErrorMessage = "Order boş geçilemez...")]
        public int Order { get; set; }

        public virtual PlatformApiInfo Api { get; set; }
        public virtual ICollection<B2BBannersCompany> B2BBannersCompany { get; set; }

    }


    /// <summary>
    /// Banner that groups several BannerImages. SlideCount is a stored int, not computed from the
    /// BannerImages collection, so the two can differ unless code keeps them in step.
    /// </summary>
    public class BannersV2
    {
        /// <summary>
        /// BannerImages does not override Equals or GetHashCode, so this HashSet compares by
        /// reference: two separate objects with the same Id both stay in the set.
        /// </summary>
        public BannersV2()
        {
            this.BannerImages = new HashSet<BannerImages>();
        }

        public long Id { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public long ApiId { get; set; }
        public string BannerName { get; set; }
        public Nullable<int> SceneType { get; set; }
        public Nullable<int> DisplayType { get; set; }
        public int SlideCount { get; set; }
        public int OrderNo { get; set; }
        public bool Active { get; set; }
        public virtual PlatformApiInfo PlatformApiInfo { get; set; }
        public virtual ICollection<BannerImages> BannerImages { get; set; }
    }

    /// <summary>
    /// Brand name owned by a company, with the Products that use it. Required on BrandName rejects
    /// null, empty and whitespace-only strings during validation.
    /// </summary>
    public class Brands
    {
        public Brands()
        {
            this.Products = new HashSet<Products>();
        }

        public Nullable<int> Id { get; set; }
        public Guid CompanyGuid { get; set; }
        [Required(ErrorMessage = "BrandName boş geçilemez...")]
        public string BrandName { get; set; }

        public virtual ICollection<Products> Products { get; set; }

    }

    /// <summary>
    /// Cargo entry that lists its PlatformCargoInfo records. Active is a plain bool, so a new Cargo
    /// reads inactive until it is set.
    /// </summary>
    public class Cargo
    {
        public Cargo()
        {
            this.PlatformCargoInfo = new HashSet<PlatformCargoInfo>();
        }

        public int Id { get; set; }
        [Required(ErrorMessage = "CargoName boş geçilemez...")]
        public string CargoName { get; set; }
        public string CargoIconLink { get; set; }
        public string InvoiceName { get; set; }
        public string TaxNumber { get; set; }
        [Required(ErrorMessage = "Active boş geçilemez...")]
        public bool Active { get; set; }

        public virtual ICollection<PlatformCargoInfo> PlatformCargoInfo { get; set; }

    }

    /// <summary>
    /// Company-owned category. ParentId is a plain long with no navigation property, so finding the
    /// parent means looking up a row whose Id matches it. It is never null, so every category
    /// carries some number there.
    /// </summary>
    public class Categories
    {
        public Categories()
        {
            this.ProductCategories = new HashSet<ProductCategories>();
            this.GpcMatchCategories = new HashSet<GpcMatchCategories>();
        }

        public long Id { get; set; }
        [Required(ErrorMessage = "ParentId boş geçilemez...")]
        public long ParentId { get; set; }
        [Required(ErrorMessage = "CategoryName boş geçilemez...")]
        public string CategoryName { get; set; }
        /// <summary>
        /// FullName is stored, not derived from CategoryName here, so changing CategoryName leaves
        /// FullName as it was.
        /// </summary>
        public string FullName { get; set; }
        [Required(ErrorMessage = "CompanyGuid boş geçilemez...")]
        public Guid CompanyGuid { get; set; }

        public virtual Companies CompanyGu { get; set; }
        public virtual ICollection<ProductCategories> ProductCategories { get; set; }
        public virtual ICollection<GpcMatchCategories> GpcMatchCategories { get; set; }

    }

    /// <summary>
    /// Maps a long TijaCategoryId to a PlatformCategoryId kept as a string, for one ApiId and
    /// CompanyGuid. Because it is a string, platform ids that are not numeric also fit.
    /// </summary>
    public class CategoryMatchCodes
    {
        public Guid Guid { get; set; }
        public long ApiId { get; set; }
        public long TijaCategoryId { get; set; }
        public string PlatformCategoryId { get; set; }
        public Guid CompanyGuid { get; set; }

        public virtual PlatformApiInfo Api { get; set; }
        public virtual Companies CompanyGu { get; set; }

    }

    /// <summary>
    /// City under a Country by CountryId, holding its Towns and the ContactAddress rows that point
    /// at it. PlateNo and PhoneCode are strings, so leading zeros stay as written.
    /// </summary>
    public class City
    {
        public City()
        {
            this.ContactAddress = new HashSet<ContactAddress>();
            this.Town = new HashSet<Town>();
        }

        public int Id { get; set; }
        public int CountryId { get; set; }
        public string CityName { get; set; }
        public string PlateNo { get; set; }
        public string PhoneCode { get; set; }

        public virtual Country Country { get; set; }
        public virtual ICollection<ContactAddress> ContactAddress { get; set; }
        public virtual ICollection<Town> Town { get; set; }

    }

    /// <summary>
    /// Company collection of products. ParentId and BodyGuideId are both nullable. BodyGuideId
    /// pairs with the B2CBodyGuide reference, but ParentId has no reference property and resolves
    /// only by matching Id values.
    /// </summary>
    public class Collections
    {
        public Collections()
        {
            this.ProductCollections = new HashSet<ProductCollections>();
            B2BCollectionCompanies = new HashSet<B2BCollectionCompany>();
        }

        public long Id { get; set; }
        public string CollectionName { get; set; }
        [Required(ErrorMessage = "CompanyGuid boş geçilemez...")]
        public Guid CompanyGuid { get; set; }
        public string HandleUrl { get; set; }
        public Nullable<long> ParentId { get; set; }
        public string Tags { get; set; }
        public string ImageUrl { get; set; }
        public string ShownPlace { get; set; }
        public Nullable<long> BodyGuideId { get; set; }
        public string ThumbnailUrl { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// CollectionOrder may be null, so sorting by it must place nulls explicitly.
        /// ChildrenOrderType is a plain int that reads 0 until set.
        /// </summary>
        public Nullable<int> CollectionOrder { get; set; }
        public int ChildrenOrderType { get; set; }
        public string TextShownPlace { get; set; }
        public string SubTitle { get; set; }

        public virtual Companies CompanyGu { get; set; }
        public virtual B2CBodyGuide B2CBodyGuide { get; set; }
        public virtual ICollection<ProductCollections> ProductCollections { get; set; }
        public virtual ICollection<B2BCollectionCompany> B2BCollectionCompanies { get; set; }
    }

    /// <summary>
    /// Company record keyed by Guid. It holds single bank-account and ERP-status objects and
    /// collections of its categories, users, contacts, orders, products and other owned records.
    /// </summary>
    public class Companies
    {
        /// <summary>
        /// Creates empty sets for most collections. CompanyBillingInfo, Collections and
        /// GpcMatchCategories are not set here, so on a new Companies they stay null, and code that
        /// adds to them must assign a collection first.
        /// </summary>
        public Companies()
        {
            B2BCompanies = new HashSet<B2BCompany>();
            this.Categories = new HashSet<Categories>();
            this.CompanyApplications = new HashSet<CompanyApplications>();
            this.CompanyUsers = new HashSet<CompanyUsers>();
            this.Contacts = new HashSet<Contacts>();
            this.NotificationTopics = new HashSet<NotificationTopics>();
            this.Orders = new HashSet<Orders>();
            this.PaymentIdentifications = new HashSet<PaymentIdentifications>();
            this.PlatformApiInfo = new HashSet<PlatformApiInfo>();
            this.Products = new HashSet<Products>();
            this.Tags = new HashSet<Tags>();
            this.ExcelSettings = new HashSet<ExcelSettings>();
            this.Media = new HashSet<Media>();
            this.CategoryMatchCodes = new HashSet<CategoryMatchCodes>();
            this.GoogleCategoryMatchCodes = new HashSet<GoogleCategoryMatchCodes>();
            PriceColumns = new HashSet<PriceColumns>();
        }
        [Required(ErrorMessage = "Guid boş geçilemez...")]
        public System.Guid Guid { get; set; }

        /// <summary>
        /// StringLength fails only when a string is longer than its limit, and null passes, so
        /// optional fields may be left out. Example: a 16-character Telephone fails its
        /// 15-character limit, while a null one passes.
        /// </summary>
        [StringLength(250, ErrorMessage = "CompanyName en fazla 250 karakter olabilir")]
        [Required(ErrorMessage = "CompanyName boş geçilemez...")]
        public string CompanyName { get; set; }

        [StringLength(15, ErrorMessage = "Telephone en fazla 15 karakter olabilir")]
        public string Telephone { get; set; }

        [StringLength(15, ErrorMessage = "Fax en fazla 15 karakter olabilir")]
        public string Fax { get; set; }

        [StringLength(50, ErrorMessage = "Email en fazla 50 karakter olabilir")]
        public string Email { get; set; }

        [StringLength(50, ErrorMessage = "TaxOffice en fazla 50 karakter olabilir")]
        public string TaxOffice { get; set; }

        /// <summary>
        /// These limits are maximums only. With no MinimumLength set, a 3-character TaxNumber or
        /// Identification still passes.
        /// </summary>
        [StringLength(10, ErrorMessage = "TaxNumber en fazla 10 karakter olabilir")]
        public string TaxNumber { get; set; }

        [StringLength(11, ErrorMessage = "Identification en fazla 11 karakter olabilir")]
        public string Identification { get; set; }

        [StringLength(50, ErrorMessage = "MersisNo en fazla 50 karakter olabilir")]
        public string MersisNo { get; set; }

        [StringLength(50, ErrorMessage = "TradeRegisterNo en fazla 50 karakter olabilir")]
        public string TradeRegisterNo { get; set; }

        [StringLength(350, ErrorMessage = "Address en fazla 350 karakter olabilir")]
        public string Address { get; set; }

        [StringLength(50, ErrorMessage = "Country en fazla 50 karakter olabilir")]
        public string Country { get; set; }

        [StringLength(50, ErrorMessage = "City en fazla 50 karakter olabilir")]
        public string City { get; set; }

        [StringLength(50, ErrorMessage = "District en fazla 50 karakter olabilir")]
        public string District { get; set; }

        [StringLength(50, ErrorMessage = "WebSite en fazla 50 karakter olabilir")]
        public string WebSite { get; set; }
        public string Logo { get; set; }

        [Required(ErrorMessage = "activeRequired")]
        public bool Active { get; set; }

        /// <summary>
        /// CompanyBankAccountInfo and CompanyErpStatus are single references, while
        /// CompanyBillingInfo is a collection. A company here therefore holds several billing rows
        /// but one bank account object and one ERP status object.
        /// </summary>
        public virtual CompanyBankAccountInfo CompanyBankAccountInfo { get; set; }
        public virtual ICollection<CompanyBillingInfo> CompanyBillingInfo { get; set; }
        public virtual CompanyErpStatus CompanyErpStatus { get; set; }
        public virtual ICollection<Categories> Categories { get; set; }
        public virtual ICollection<CompanyApplications> CompanyApplications { get; set; }
        public virtual ICollection<CompanyUsers> CompanyUsers { get; set; }
        public virtual ICollection<Contacts> Contacts { get; set; }
        public virtual ICollection<B2BCompany> B2BCompanies { get; set; }
        public virtual ICollection<NotificationTopics> NotificationTopics { get; set; }
        public virtual ICollection<Orders> Orders { get; set; }
        public virtual ICollection<PaymentIdentifications> PaymentIdentifications { get; set; }
        public virtual ICollection<PlatformApiInfo> PlatformApiInfo { get; set; }
        public virtual ICollection<ExcelSettings> ExcelSettings { get; set; }
        public virtual ICollection<Products> Products { get; set; }
        public virtual ICollection<Tags> Tags { get; set; }
        public virtual ICollection<Collections> Collections { get; set; }
        public virtual ICollection<CategoryMatchCodes> CategoryMatchCodes { get; set; }
        public virtual ICollection<GoogleCategoryMatchCodes> GoogleCategoryMatchCodes { get; set; }
        public virtual ICollection<GpcMatchCategories> GpcMatchCategories { get; set; }
        public virtual ICollection<Media> Media { get; set; }
        public virtual ICollection<PriceColumns> PriceColumns { get; set; }
    }

    /// <summary>
    /// Links a company to an application by AppId. StartDate, EndDate, LicencePeriod and
    /// NumberOfUsers are each stored as given, and this class derives none of them from the others.
    /// </summary>
    public class CompanyApplications
    {
        public System.Guid Guid { get; set; }
        public int AppId { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public int NumberOfUsers { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
        public int LicencePeriod { get; set; }

        public virtual Applications App { get; set; }
        public virtual Companies CompanyGu { get; set; }

    }

    /// <summary>
    /// Bank account of a company, with its own Guid beside the numeric Id. Gu is the owning
    /// Companies object, matched through CompanyGuid.
    /// </summary>
    public class CompanyBankAccountInfo
    {
        /// <summary>
        /// Identity means the database fills Id on insert, so code reads it after saving rather
        /// than choosing it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public System.Guid Guid { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public string RecipientName { get; set; }
        public string BankName { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string AccountNo { get; set; }
        public string Iban { get; set; }
        public bool Active { get; set; }

        public virtual Companies Gu { get; set; }

    }

    /// <summary>
    /// DocumentCounter is a plain int with no logic here to change it. Any increase happens in code
    /// that loads, updates and saves the row.
    /// </summary>
    public class CompanyBillingInfo
    {
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public int DocumentCounter { get; set; }
        public string DocumentCode { get; set; }
        public int DocumentType { get; set; }

        public virtual Companies Gu { get; set; }

    }

    /// <summary>
    /// LastConnectionTime stays null until a time is stored, so readers can tell an unset value
    /// from any real DateTime.
    /// </summary>
    public class CompanyErpStatus
    {
        public System.Guid Guid { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public string ErpName { get; set; }
        public Nullable<System.DateTime> LastConnectionTime { get; set; }

        public virtual Companies CompanyGu { get; set; }
    }

    /// <summary>
    /// Join record between Companies and Users: each row pairs one CompanyGuid with one UserGuid
    /// under its own Guid. Nothing here stops two rows from naming the same pair.
    /// </summary>
    public class CompanyUsers
    {
        [Required(ErrorMessage = "Guid boş geçilemez...")]
        public System.Guid Guid { get; set; }
        [Required(ErrorMessage = "CompanyGuid boş geçilemez...")]
        public System.Guid CompanyGuid { get; set; }
        [Required(ErrorMessage = "UserGuid boş geçilemez...")]
        public System.Guid UserGuid { get; set; }

        public virtual Companies CompanyGu { get; set; }
        public virtual Users UserGu { get; set; }
    }

    /// <summary>
    /// Address of a contact, reached by ContactGuid with the ContactGu object, and also carrying a
    /// nullable ContactId. The two keys are separate properties that this class does not keep in
    /// step.
    /// </summary>
    public class ContactAddress
    {
        public System.Guid Guid { get; set; }
        public System.Guid ContactGuid { get; set; }
        /// <summary>
        /// Generated by the database on insert, like the other Identity keys in this file, so it is
        /// read after saving.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public Nullable<long> ContactId { get; set; }
        public string Title { get; set; }
        public string FullName { get; set; }
        public string Telephone { get; set; }
        public string IdentityNo { get; set; }
        public bool Company { get; set; }
        public string CompanyName { get; set; }
        public string TaxOffice { get; set; }
        public string TaxId { get; set; }
        public string PostalCode { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// City, town, district and neighborhood ids are all nullable, each with a matching
        /// reference property, so an address may stop at any level, e.g. CityId set and TownId
        /// null.
        /// </summary>
        public Nullable<int> CityId { get; set; }
        public Nullable<int> TownId { get; set; }
        public Nullable<int> DistrictId { get; set; }
        public Nullable<int> NeighborhoodId { get; set; }
        /// <summary>
        /// DefaultAddress is a flag on each row, and this class does not limit a contact to one
        /// default, so code picking the default should handle finding none or several.
        /// </summary>
        public bool DefaultAddress { get; set; }
        public Nullable<int> BillingType { get; set; }

        public virtual City City { get; set; }
        public virtual Contacts ContactGu { get; set; }
        public virtual District District { get; set; }
        public virtual Neighborhood Neighborhood { get; set; }
        public virtual Town Town { get; set; }
    }

    /// <summary>
    /// Card entry linked to a contact by ContactGuid, with ContactGu holding the Contacts object.
    /// </summary>
    public class ContactBankCards
    {
        public System.Guid Guid { get; set; }
        public System.Guid ContactGuid { get; set; }
        public string Title { get; set; }
        public string CardBank { get; set; }
        public string CardProgram { get; set; }
        public string CardPan { get; set; }
        public string TokenHash { get; set; }

        public virtual Contacts ContactGu { get; set; }
    }

    /// <summary>
    /// Customer contact of a company, keyed by Guid with a database-generated ContactId beside it.
    /// It holds the contact's addresses, cards and B2CNotifications.
    /// </summary>
    public class Contacts
    {
        public Contacts()
        {
            this.ContactAddress = new HashSet<ContactAddress>();
            this.ContactBankCards = new HashSet<ContactBankCards>();
            this.B2CNotifications = new HashSet<B2CNotifications>();
        }
        public System.Guid Guid { get; set; }
        public System.Guid CompanyGuid { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public string IdentityNo { get; set; }
        public string TaxId { get; set; }
        public string TaxOffice { get; set; }
        public string Telephone { get; set; }
        public string MobilToken { get; set; }
        /// <summary>
        /// Privacy is a plain bool that reads false until set. ConditionsOfUse, Kvkk and Ettk are
        /// nullable, so for them null is a third state apart from false.
        /// </summary>
        public bool Privacy { get; set; }
        public Nullable<bool> ConditionsOfUse { get; set; }
        public Nullable<bool> Kvkk { get; set; }
        public Nullable<bool> Ettk { get; set; }
        public Nullable<long> buyer_id { get; set; }
        public Nullable<int> customerId { get; set; }
        public Nullable<System.DateTime> birthday { get; set; }
        public string unvan { get; set; }
        public string web { get; set; }
        public string note { get; set; }
        public string hashtag { get; set; }
        public string img { get; set; }
        public Nullable<long> sirketId { get; set; }
        public string sifre { get; set; }
        /// <summary>
        /// OrderCount and Spending are stored values that read 0 on a new contact. Nothing in this
        /// class recomputes them from orders, so they change only when code sets them.
        /// </summary>
        public int OrderCount { get; set; }
        public decimal Spending { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public long ContactId { get; set; }
        public Nullable<long> CompanyId { get; set; }
        public Nullable<long> ApiId { get; set; }
        public string Country { get; set; }
        public string Fax { get; set; }

        public virtual Companies CompanyGu { get; set; }
        public virtual ICollection<B2CNotifications> B2CNotifications { get; set; }
        public virtual ICollection<ContactAddress> ContactAddress { get; set; }
        public virtual ICollection<ContactBankCards> ContactBankCards { get; set; }
    }

    /// <summary>
    /// Country holding its City collection. BinaryCode, TripleCode and PhoneCode are stored as
    /// strings.
    /// </summary>
    public class Country
    {
        public Country()
        {
            this.City = new HashSet<City>();
        }

        public int Id { get; set; }
        public string BinaryCode { get; set; }
        public string TripleCode { get; set; }
        public string CountryName { get; set; }
        public string PhoneCode { get; set; }

        public virtual ICollection<City> City { get; set; }

    }

    /// <summary>
    /// District under a Town by a nullable TownId, so a district can exist without a town. It owns
    /// Neighborhoods and is referenced by ContactAddress rows.
    /// </summary>
    public class District
    {
        public District()
        {
            this.ContactAddress = new HashSet<ContactAddress>();
            this.Neighborhood = new HashSet<Neighborhood>();
        }

        public int Id { get; set; }
        public Nullable<int> TownId { get; set; }
        public string DistrictName { get; set; }

        public virtual Town Town { get; set; }
        public virtual ICollection<ContactAddress> ContactAddress { get; set; }
        public virtual ICollection<Neighborhood> Neighborhood { get; set; }

    }

    /// <summary>
    /// Holds 32 nullable flags, Setting1 to Setting32, for one company and TypeId. The class gives
    /// them no meaning, and each one can be null, true or false.
    /// </summary>
    public class ExcelSettings
    {
        /// <summary>
        /// The constructor does nothing, so every flag on a new instance starts null.
        /// </summary>
        public ExcelSettings()
        {

        }

        public long Id { get; set; }
        public int TypeId { get; set; }
        [Required(ErrorMessage = "CompanyGuid boş geçilemez...")]
        public Guid CompanyGuid { get; set; }
        public Nullable<bool> Setting1 { get; set; }
        public Nullable<bool> Setting2 { get; set; }
        public Nullable<bool> Setting3 { get; set; }
        public Nullable<bool> Setting4 { get; set; }
        public Nullable<bool> Setting5 { get; set; }
        public Nullable<bool> Setting6 { get; set; }
        public Nullable<bool> Setting7 { get; set; }
        public Nullable<bool> Setting8 { get; set; }
        public Nullable<bool> Setting9 { get; set; }
        public Nullable<bool> Setting10 { get; set; }
        public Nullable<bool> Setting11 { get; set; }
        public Nullable<bool> Setting12 { get; set; }
        public Nullable<bool> Setting13 { get; set; }
        public Nullable<bool> Setting14 { get; set; }
        public Nullable<bool> Setting15 { get; set; }
        public Nullable<bool> Setting16 { get; set; }
        public Nullable<bool> Setting17 { get; set; }
        public Nullable<bool> Setting18 { get; set; }
        public Nullable<bool> Setting19 { get; set; }
        public Nullable<bool> Setting20 { get; set; }
        public Nullable<bool> Setting21 { get; set; }
        public Nullable<bool> Setting22 { get; set; }
        public Nullable<bool> Setting23 { get; set; }
        public Nullable<bool> Setting24 { get; set; }
        public Nullable<bool> Setting25 { get; set; }
        public Nullable<bool> Setting26 { get; set; }
        public Nullable<bool> Setting27 { get; set; }
        public Nullable<bool> Setting28 { get; set; }
        public Nullable<bool> Setting29 { get; set; }
        public Nullable<bool> Setting30 { get; set; }
        public Nullable<bool> Setting31 { get; set; }
        public Nullable<bool> Setting32 { get; set; }

        public virtual Companies CompanyGu { get; set; }
    }

    /// <summary>
    /// Category with ParentId, CategoryPath and CategoryPathEN stored as given. It has no
    /// CompanyGuid. It reaches products through GoogleProductCategories and shares the
    /// GpcMatchCategories link type with Categories.
    /// </summary>
    public class GoogleCategories
    {
        public GoogleCategories()
        {
            this.GoogleProductCategories = new HashSet<GoogleProductCategories>();
            this.GpcMatchCategories = new HashSet<GpcMatchCategories>();
        }

        public long Id { get; set; }
        public long ParentId { get; set; }
        public string CategoryName { get; set; }
        public string CategoryPath { get; set; }
        public string CategoryPathEN { get; set; }

        public virtual ICollection<GoogleProductCategories> GoogleProductCategories { get; set; }
        public virtual ICollection<GpcMatchCategories> GpcMatchCategories { get; set; }

    }
    /// <summary>
    /// Shaped like CategoryMatchCodes, but keyed by PlatformId instead of ApiId and carrying a
    /// GoogleCategoryId. It has a reference only to the company, not to any platform.
    /// </summary>
    public class GoogleCategoryMatchCodes
    {
        public Guid Guid { get; set; }
        public long PlatformId { get; set; }
        public long GoogleCategoryId { get; set; }
        public string PlatformCategoryId { get; set; }
        public Guid CompanyGuid { get; set; }

        public virtual Companies CompanyGu { get; set; }
    }

    /// <summary>
    /// Join row that places one product, by ProductGuid, in one GoogleCategories entry, by
    /// CategoryId, with both objects available as references. A product with several rows sits in
    /// several categories.
    /// </summary>
    public class GoogleProductCategories
    {
        public long Id { get; set; }
        public long CategoryId { get; set; }
        public Guid ProductGuid { get; set; }

        public virtual GoogleCategories GoogleCategory { get; set; }
        public virtual Products ProductGu { get; set; }

    }
}
