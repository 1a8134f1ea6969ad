/*
 * Defines two flat shapes for a Fatura header and a tree of classes for an XML invoice document.
 * FaturaListModel and FaturaModel are auto-property holders. FaturaModel adds DataAnnotations
 * rules and narrower types such as Int16 and byte, while FaturaListModel has no rules and uses int
 * and string for the same fields. Both hold their lines as List<FaturaKalemModel> and their
 * FaturaTahsilat entries as List<FaturaTahsilatModel>. The Invoices classes nest from the Invoices
 * root through InvoicesInvoice into the Receipent classes. Each keeps a private field behind a
 * get/set property, shaped for XmlSerializer, which writes each property as a child element named
 * after it and leaves out reference members that are null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Britevan.Center.RestApi.Models.Cari;

namespace Britevan.Center.RestApi.Models.Fatura
{
    /// <summary>
    /// A header shape with no validation attribute, so nothing in it is checked. Where FaturaModel
    /// has typed members, this class uses plainer ones: FaturaTip is a string, and Tipi, OdemeGunu,
    /// FaturaKalemAdedi and DovizTip are int. FaturaModel instead uses its FaturaTip and Tipi
    /// types, Int16 and byte. For example, an OdemeGunu of 40000 fits here but not in FaturaModel's
    /// Int16, whose top is 32767.
    /// </summary>
    public class FaturaListModel
    {
        public int Id { get; set; }
        public string FaturaTip { get; set; }
        public string FaturaNo { get; set; }
        public string CariKodu { get; set; }
        public string CariIsim { get; set; }
        public DateTime Tarih { get; set; }
        public int Tipi { get; set; }
        public decimal BrutTutar { get; set; }
        public decimal SatirIskontoTutar { get; set; }
        public decimal MalFazlasiIskontoTutar { get; set; }
        /// <summary>
        /// The rates and amounts of the three GenelIskonto steps are separate members. The class
        /// stores what it is given and never works out an amount from a rate or the reverse, so
        /// keeping them consistent falls to whoever fills the object.
        /// </summary>
        public decimal GenelIskonto1Oran { get; set; }
        public decimal GenelIskonto2Oran { get; set; }
        public decimal GenelIskonto3Oran { get; set; }
        public decimal GenelIskonto1Tutar { get; set; }
        public decimal GenelIskonto2Tutar { get; set; }
        public decimal GenelIskonto3Tutar { get; set; }
        public decimal Kdv { get; set; }
        public string Aciklama { get; set; }
        public int OdemeGunu { get; set; }
        /// <summary>
        /// OdemeTarihi has no initializer here, so an unset value is DateTime.MinValue.
        /// FaturaModel, by contrast, starts it at the local time of construction.
        /// </summary>
        public DateTime OdemeTarihi { get; set; }
        public bool KdvDahilMi { get; set; }
        /// <summary>
        /// FaturaKalemAdedi is stored as given and is not kept equal to FaturaKalem.Count. A list
        /// of three lines can sit beside any count.
        /// </summary>
        public int FaturaKalemAdedi { get; set; }
        public DateTime? TeslimTarihi { get; set; }
        public decimal GenelToplam { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public string KasaKodu { get; set; }
        public int DovizTip { get; set; }
        public decimal DovizTutar { get; set; }
        public DateTime? FiyatTarihi { get; set; }
        public string GibFaturaNo { get; set; }
        public string ErpBelgeNo { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int? ZId { get; set; }
        public decimal TevkifatTutar { get; set; }
        public int? IadeFaturaId { get; set; }
        public string IptalFaturaNo { get; set; }
        public DateTime? IptalTarih { get; set; }
        public bool FisMi { get; set; }
        public bool InternetSatisi { get; set; }
        /// <summary>
        /// Only GidenSubeKodu appears here; GidenSirketKodu exists only on FaturaModel.
        /// </summary>
        public int? GidenSubeKodu { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public bool SubelerArasiTransfer { get; set; }
        public string FiyatKodu { get; set; }
        public int ToplamPuan { get; set; }
        public bool Islem { get; set; }
        /// <summary>
        /// The ten EkAciklama strings, and the EFatura and YazarKasa members below, have no
        /// counterpart on FaturaModel. That class instead carries a FaturaEk object and an
        /// eFaturaOlusturulsun flag.
        /// </summary>
        public string EkAciklama1 { get; set; }
        public string EkAciklama2 { get; set; }
        public string EkAciklama3 { get; set; }
        public string EkAciklama4 { get; set; }
        public string EkAciklama5 { get; set; }
        public string EkAciklama6 { get; set; }
        public string EkAciklama7 { get; set; }
        public string EkAciklama8 { get; set; }
        public string EkAciklama9 { get; set; }
        public string EkAciklama10 { get; set; }
        public string EFaturaNo { get; set; }
        public string EFaturaUUID { get; set; }
        public bool IsEFatura { get; set; }
        public string KargoFirmaKodu { get; set; }
        public int? OdemeSekli { get; set; }
        public string OdemeSekliAciklama { get; set; }
        public int? StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string YazarKasaSicilNo { get; set; }
        public int? YazarKasaZNo { get; set; }
        public int? YazarkasaBilgiFisNo { get; set; }
        /// <summary>
        /// Both lists are null unless assigned, so readers must handle null, empty and filled lists
        /// alike.
        /// </summary>
        public List<FaturaKalemModel> FaturaKalem { get; set; }
        public List<FaturaTahsilatModel> FaturaTahsilat { get; set; }
    }

    /// <summary>
    /// A header shape whose DataAnnotations rules are checked only when a validator runs over it.
    /// Beside its flat fields, it holds the Cari and FaturaEk objects, the FaturaKalem and
    /// FaturaTahsilat lists, and the two e-Irsaliye lists. The class fills none of these itself.
    /// </summary>
    public class FaturaModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")] public int Id { get; set; }

        [Required(ErrorMessage = "FaturaTip boş geçilemez...")]
        public Britevan.Center.RestApi.Models.Fatura.FaturaTip FaturaTip { get; set; }

        public string FaturaNo { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only codes, and StringLength then caps the
        /// length at 15 characters. For example, "C001" passes and a 16-character code fails.
        /// </summary>
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }

        /// <summary>
        /// Cari is a separate object from CariKodu. Nothing here checks that a present Cari belongs
        /// to the same code, and either can be set without the other.
        /// </summary>
        public CariModel Cari { get; set; }

        /// <summary>
        /// Unlike OdemeTarihi below, Tarih has no initializer, so an object built without it holds
        /// DateTime.MinValue.
        /// </summary>
        [Required(ErrorMessage = "Tarih boş geçilemez...")]
        public DateTime Tarih { get; set; }

        [Required(ErrorMessage = "Tipi boş geçilemez...")]
        public Britevan.Center.RestApi.Models.Fatura.Tipi Tipi { get; set; }

        /// <summary>
        /// Every amount here is a decimal that defaults to 0. BrutTutar, the discount amounts, Kdv
        /// and GenelToplam are independent members, and the class never derives GenelToplam from
        /// the others.
        /// </summary>
        public decimal BrutTutar { get; set; }
        public decimal SatirIskontoTutar { get; set; }
        public decimal MalFazlasiIskontoTutar { get; set; }
        public decimal GenelIskonto1Tutar { get; set; }
        public decimal GenelIskonto2Tutar { get; set; }
        public decimal GenelIskonto3Tutar { get; set; }
        public decimal GenelIskonto1Oran { get; set; }
        public decimal GenelIskonto2Oran { get; set; }
        public decimal GenelIskonto3Oran { get; set; }
        public decimal Kdv { get; set; }
        
        /// <summary>
        /// The header Aciklama is capped at 20 characters, while FaturaKalemModel allows 500 for
        /// its own Aciklama. Text of 21 or more characters taken from a line would fail here.
        /// </summary>
        [StringLength(20, ErrorMessage = "Aciklama max. 20 karakter olmalıdır.")]
        public string Aciklama { get; set; }
        /// <summary>
        /// OdemeGunu is an Int16, so it ranges from -32768 to 32767; FaturaListModel holds the same
        /// member as int.
        /// </summary>
        public Int16 OdemeGunu { get; set; }
        /// <summary>
        /// The initializer runs when the object is constructed, so a new FaturaModel starts with
        /// the local time of that moment. A caller or deserializer that sets the property replaces
        /// it. One that skips it leaves that construction time in place rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime OdemeTarihi { get; set; } = DateTime.Now;
        public bool KdvDahilMi { get; set; }
        /// <summary>
        /// FaturaKalemAdedi is an Int16 stored as given. It is not kept equal to FaturaKalem.Count,
        /// and it cannot go above 32767.
        /// </summary>
        public Int16 FaturaKalemAdedi { get; set; }
        public DateTime? TeslimTarihi { get; set; }
        public decimal GenelToplam { get; set; }

        [StringLength(8, ErrorMessage = "PlasiyerKodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }

        /// <summary>
        /// DovizTip is a byte from 0 to 255, as on FaturaTahsilatModel, whereas FaturaListModel
        /// uses int for it and FaturaKalemModel uses int for DovizTipi.
        /// </summary>
        public byte DovizTip { get; set; }
        public decimal DovizTutar { get; set; }

        /// <summary>
        /// KasaKodu shares PlasiyerKodu's 8-character cap. A null value passes both rules, because
        /// StringLength skips null.
        /// </summary>
        [StringLength(8, ErrorMessage = "KasaKodu max. 8 karakter olmalıdır.")]
        public string KasaKodu { get; set; }

        [StringLength(15, ErrorMessage = "ProjeKodu max. 15 karakter olmalıdır.")]
        public string ProjeKodu { get; set; }
        public DateTime? FiyatTarihi { get; set; }

        /// <summary>
        /// GibFaturaNo has the only 16-character cap in this class, so a 17-character number fails
        /// validation.
        /// </summary>
        [StringLength(16, ErrorMessage = "GibFaturaNo max. 16 karakter olmalıdır.")]
        public string GibFaturaNo { get; set; }

        [StringLength(15, ErrorMessage = "ErpBelgeNo max. 15 karakter olmalıdır.")]
        public string ErpBelgeNo { get; set; }
        public DateTime? KayitTarihi { get; set; }
        public string KayitYapan { get; set; }
        public DateTime? DuzeltmeTarihi { get; set; }
        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int? ZId { get; set; }
        /// <summary>
        /// TevkifatTutar is a single header amount. The class does not sum the lines'
        /// TevkifatTutari into it.
        /// </summary>
        public decimal TevkifatTutar { get; set; }
        public int? IadeFaturaId { get; set; }

        /// <summary>
        /// IptalFaturaNo is capped at 15 characters, one fewer than GibFaturaNo above, so a
        /// 16-character number accepted there fails here.
        /// </summary>
        [StringLength(15, ErrorMessage = "IptalFaturaNo max. 15 karakter olmalıdır.")]
        public string IptalFaturaNo { get; set; }
        public DateTime? IptalTarih { get; set; }
        public bool FisMi { get; set; }
        public bool InternetSatisi { get; set; }
        /// <summary>
        /// GidenSirketKodu and GidenSubeKodu are nullable and left null when not given.
        /// FaturaListModel has only GidenSubeKodu.
        /// </summary>
        public int? GidenSirketKodu { get; set; }
        public int? GidenSubeKodu { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public bool SubelerArasiTransfer { get; set; }

        /// <summary>
        /// The header FiyatKodu shares the 20-character cap of FaturaKalemModel's FiyatKodu.
        /// </summary>
        [StringLength(20, ErrorMessage = "FiyatKodu max. 20 karakter olmalıdır.")]
        public string FiyatKodu { get; set; }
        public int ToplamPuan { get; set; }
        public bool Islem { get; set; }
        /// <summary>
        /// FaturaEk and the two lists start null; the class never creates them.
        /// </summary>
        public FaturaEkModel FaturaEk { get; set; }
        public List<FaturaKalemModel> FaturaKalem { get; set; }
        public List<FaturaTahsilatModel> FaturaTahsilat { get; set; }
        /// <summary>
        /// The four Irsaliye codes are plain strings with no length or required rule.
        /// </summary>
        public string IrsaliyeAsilAliciKodu { get; set; }
        public string IrsaliyeIslemBaslatanKodu { get; set; }
        public string IrsaliyeAsilSaticiKodu { get; set; }
        public string IrsaliyeTasiyiciKodu { get; set; }
        /// <summary>
        /// Both e-Irsaliye lists are null unless assigned, and nothing here checks their contents.
        /// </summary>
        public List<EIrsaliyeSoforDTO> EIrsaliyeSofors { get; set; }
        public List<EIrsaliyeAracDorsePlakaDTO> EIrsaliyeAracDorsePlakas { get; set; }
        public string KargoFirmaKodu { get; set; }
        public int? OdemeSekli { get; set; }
        public string InternetSiteKodu { get; set; }
        public string OdemeSekliAciklama { get; set; }
        public bool eFaturaOlusturulsun { get; set; }
    }

    /// <summary>
    /// This is the root of the XML document. XmlRoot with an empty Namespace writes the root
    /// element as Invoices in no namespace. AnonymousType, on this class and the other XML classes,
    /// keeps them as unnamed types in any schema generated from them.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Invoices
    {

        private string versionField;

        private InvoicesInvoice invoiceField;

        /// <summary>
        /// Version has no XmlAttribute, so it is written as a Version child element, not as an
        /// attribute of the Invoices element.
        /// </summary>
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        /// <summary>
        /// Invoice is a single InvoicesInvoice rather than an array, so one document carries at
        /// most one invoice. When it is null, the Invoice element is left out.
        /// </summary>
        public InvoicesInvoice Invoice
        {
            get
            {
                return this.invoiceField;
            }
            set
            {
                this.invoiceField = value;
            }
        }
    }

    /// <summary>
    /// The body of one invoice. XmlSerializer writes these properties as child elements in the
    /// order declared here, each named after its property. Reordering or renaming a property
    /// therefore changes the XML, and properties left null are not written.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoice
    {

        private InvoicesInvoiceReceipentInfo receipentInfoField;

        private InvoicesInvoiceSenderInfo senderInfoField;

        private InvoicesInvoiceInvoiceInfo invoiceInfoField;

        private Line[] invoiceLinesField;

        private InvoicesInvoiceTaxes taxesField;

        private InvoicesInvoiceInvoiceTotals invoiceTotalsField;

        private InvoicesInvoiceOrderReference orderReferenceField;

        private InvoicesInvoiceDocumentReference[] documentReferenceField;

        private InvoicesInvoiceExchangeRate exchangeRateField;

        private InvoicesInvoiceAllowanceCharge allowanceChargeField;

        private string[] notesField;

        private InvoicesInvoiceOptions optionsField;

        private InvoicesInvoiceECommerceInfo eCommerceInfoField;

        private InvoicesInvoiceCashRegisterInfo cashRegisterInfoField;

        public InvoicesInvoiceReceipentInfo ReceipentInfo
        {
            get
            {
                return this.receipentInfoField;
            }
            set
            {
                this.receipentInfoField = value;
            }
        }

        public InvoicesInvoiceSenderInfo SenderInfo
        {
            get
            {
                return this.senderInfoField;
            }
            set
            {
                this.senderInfoField = value;
            }
        }

        public InvoicesInvoiceInvoiceInfo InvoiceInfo
        {
            get
            {
                return this.invoiceInfoField;
            }
            set
            {
                this.invoiceInfoField = value;
            }
        }

        /// <summary>
        /// With no XmlArrayItem attribute, the array is wrapped in an InvoiceLines element, and
        /// each item is written as an element named from the Line type.
        /// </summary>
        public Line[] InvoiceLines
        {
            get
            {
                return this.invoiceLinesField;
            }
            set
            {
                this.invoiceLinesField = value;
            }
        }

        public InvoicesInvoiceTaxes Taxes
        {
            get
            {
                return this.taxesField;
            }
            set
            {
                this.taxesField = value;
            }
        }

        public InvoicesInvoiceInvoiceTotals InvoiceTotals
        {
            get
            {
                return this.invoiceTotalsField;
            }
            set
            {
                this.invoiceTotalsField = value;
            }
        }

        public InvoicesInvoiceOrderReference OrderReference
        {
            get
            {
                return this.orderReferenceField;
            }
            set
            {
                this.orderReferenceField = value;
            }
        }

        /// <summary>
        /// XmlElement on an array writes each item as its own DocumentReference element directly
        /// under Invoice, with no wrapping element. Three references give three sibling elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DocumentReference")]
        public InvoicesInvoiceDocumentReference[] DocumentReference
        {
            get
            {
                return this.documentReferenceField;
            }
            set
            {
                this.documentReferenceField = value;
            }
        }

        public InvoicesInvoiceExchangeRate ExchangeRate
        {
            get
            {
                return this.exchangeRateField;
            }
            set
            {
                this.exchangeRateField = value;
            }
        }

        public InvoicesInvoiceAllowanceCharge AllowanceCharge
        {
            get
            {
                return this.allowanceChargeField;
            }
            set
            {
                this.allowanceChargeField = value;
            }
        }

        /// <summary>
        /// Notes are written as one Notes wrapper holding a Note element per string.
        /// IsNullable=false makes null entries be skipped rather than written as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Note", IsNullable = false)]
        public string[] Notes
        {
            get
            {
                return this.notesField;
            }
            set
            {
                this.notesField = value;
            }
        }

        public InvoicesInvoiceOptions Options
        {
            get
            {
                return this.optionsField;
            }
            set
            {
                this.optionsField = value;
            }
        }

        /// <summary>
        /// The element name follows the property name exactly, so this one is written as
        /// eCommerceInfo with a lower-case first letter.
        /// </summary>
        public InvoicesInvoiceECommerceInfo eCommerceInfo
        {
            get
            {
                return this.eCommerceInfoField;
            }
            set
            {
                this.eCommerceInfoField = value;
            }
        }

        public InvoicesInvoiceCashRegisterInfo CashRegisterInfo
        {
            get
            {
                return this.cashRegisterInfoField;
            }
            set
            {
                this.cashRegisterInfoField = value;
            }
        }
    }

    /// <summary>
    /// The recipient party. PartyName, WebURL and PartyTaxScheme are plain text elements.
    /// Identifications, Person, Address, CommunicationChannels and AgentParty nest further classes,
    /// and any of them left null is not written.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfo
    {

        private InvoicesInvoiceReceipentInfoIdentifications identificationsField;

        private string partyNameField;

        private InvoicesInvoiceReceipentInfoPerson personField;

        private string webURLField;

        private InvoicesInvoiceReceipentInfoAddress addressField;

        private InvoicesInvoiceReceipentInfoCommunicationChannels communicationChannelsField;

        private string partyTaxSchemeField;

        private InvoicesInvoiceReceipentInfoAgentParty agentPartyField;

        public InvoicesInvoiceReceipentInfoIdentifications Identifications
        {
            get
            {
                return this.identificationsField;
            }
            set
            {
                this.identificationsField = value;
            }
        }

        public string PartyName
        {
            get
            {
                return this.partyNameField;
            }
            set
            {
                this.partyNameField = value;
            }
        }

        public InvoicesInvoiceReceipentInfoPerson Person
        {
            get
            {
                return this.personField;
            }
            set
            {
                this.personField = value;
            }
        }

        public string WebURL
        {
            get
            {
                return this.webURLField;
            }
            set
            {
                this.webURLField = value;
            }
        }

        public InvoicesInvoiceReceipentInfoAddress Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        public InvoicesInvoiceReceipentInfoCommunicationChannels CommunicationChannels
        {
            get
            {
                return this.communicationChannelsField;
            }
            set
            {
                this.communicationChannelsField = value;
            }
        }

        public string PartyTaxScheme
        {
            get
            {
                return this.partyTaxSchemeField;
            }
            set
            {
                this.partyTaxSchemeField = value;
            }
        }

        public InvoicesInvoiceReceipentInfoAgentParty AgentParty
        {
            get
            {
                return this.agentPartyField;
            }
            set
            {
                this.agentPartyField = value;
            }
        }

    }

    /// <summary>
    /// Identifications wraps a single Identification property rather than an array, so one
    /// recipient carries at most one identification.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfoIdentifications
    {
        private InvoicesInvoiceReceipentInfoIdentificationsIdentification identificationField;

        public InvoicesInvoiceReceipentInfoIdentificationsIdentification Identification
        {
            get
            {
                return this.identificationField;
            }
            set
            {
                this.identificationField = value;
            }
        }
    }

    /// <summary>
    /// Neither property has XmlAttribute or XmlText, so both are written as child elements, one
    /// named Attribute and one named Value. Neither becomes an XML attribute or the element's text.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfoIdentificationsIdentification
    {

        private string attributeField;
        private string valueField;

        public string Attribute
        {
            get
            {
                return this.attributeField;
            }
            set
            {
                this.attributeField = value;
            }
        }

        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// The five name parts are independent strings, and null ones are omitted. A person with only
    /// FirstName and FamilyName set is written as two child elements.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfoPerson
    {

        private string firstNameField;

        private string familyNameField;

        private string titleField;

        private string middleNameField;

        private string nameSuffixField;

        public string FirstName
        {
            get
            {
                return this.firstNameField;
            }
            set
            {
                this.firstNameField = value;
            }
        }

        public string FamilyName
        {
            get
            {
                return this.familyNameField;
            }
            set
            {
                this.familyNameField = value;
            }
        }

        public string Title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }

        public string MiddleName
        {
            get
            {
                return this.middleNameField;
            }
            set
            {
                this.middleNameField = value;
            }
        }

        public string NameSuffix
        {
            get
            {
                return this.nameSuffixField;
            }
            set
            {
                this.nameSuffixField = value;
            }
        }
    }

    /// <summary>
    /// Recipient address. Room and ID are value types, so they are always written, as 0 when unset,
    /// and cannot be left out.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfoAddress
    {

        private string countryField;

        private string cityNameField;

        private string citySubdivisionNameField;

        private byte roomField;

        private string streetNameField;

        private string buildingNameField;

        private string buildingNumberField;

        private string postalZoneField;

        private string regionField;

        private uint idField;

        public string Country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        public string CityName
        {
            get
            {
                return this.cityNameField;
            }
            set
            {
                this.cityNameField = value;
            }
        }

        public string CitySubdivisionName
        {
            get
            {
                return this.citySubdivisionNameField;
            }
            set
            {
                this.citySubdivisionNameField = value;
            }
        }

        /// <summary>
        /// Room is a byte, so it holds 0 to 255. An incoming Room above 255 makes XmlSerializer
        /// fail to read the document.
        /// </summary>
        public byte Room
        {
            get
            {
                return this.roomField;
            }
            set
            {
                this.roomField = value;
            }
        }

        public string StreetName
        {
            get
            {
                return this.streetNameField;
            }
            set
            {
                this.streetNameField = value;
            }
        }

        public string BuildingName
        {
            get
            {
                return this.buildingNameField;
            }
            set
            {
                this.buildingNameField = value;
            }
        }

        public string BuildingNumber
        {
            get
            {
                return this.buildingNumberField;
            }
            set
            {
                this.buildingNumberField = value;
            }
        }

        public string PostalZone
        {
            get
            {
                return this.postalZoneField;
            }
            set
            {
                this.postalZoneField = value;
            }
        }

        public string Region
        {
            get
            {
                return this.regionField;
            }
            set
            {
                this.regionField = value;
            }
        }

        /// <summary>
        /// ID is a uint, so a negative value in incoming XML cannot be read into it.
        /// </summary>
        public uint ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    /// <summary>
    /// Telephone, Telefax and ElectronicMail each hold one string. Others is a single object, not a
    /// list, so only one extra channel fits.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfoCommunicationChannels
    {

        private string telephoneField;

        private string telefaxField;

        private string electronicMailField;

        private InvoicesInvoiceReceipentInfoCommunicationChannelsOthers othersField;

        public string Telephone
        {
            get
            {
                return this.telephoneField;
            }
            set
            {
                this.telephoneField = value;
            }
        }

        public string Telefax
        {
            get
            {
                return this.telefaxField;
            }
            set
            {
                this.telefaxField = value;
            }
        }

        public string ElectronicMail
        {
            get
            {
                return this.electronicMailField;
            }
            set
            {
                this.electronicMailField = value;
            }
        }

        public InvoicesInvoiceReceipentInfoCommunicationChannelsOthers Others
        {
            get
            {
                return this.othersField;
            }
            set
            {
                this.othersField = value;
            }
        }
    }

    /// <summary>
    /// ChannelCode, Channel and Value are each written as child elements of Others. Any of them
    /// left null is omitted.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InvoicesInvoiceReceipentInfoCommunicationChannelsOthers
    {

        private string channelCodeField;

        private string channelField;

        private string valueField;

        public string ChannelCode
        {
            get
            {
                return this.channelCodeField;
            }
            set
            {
                this.channelCodeField = value;
            }
        }

        public string Channel
        {
            get
            {
                return this.channelField;
            }
            set
            {
                this.channelField = value;
            }
        }

        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
