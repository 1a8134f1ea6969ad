/*
 * Defines the object tree that XmlSerializer maps to and from a despatch advice XML document whose
 * root element, DespatchAdvice, has no namespace. The root holds recipient, sender, shipment,
 * despatch info and a line array. Recipient and sender each nest identification, address and tax
 * scheme objects of their own separate types. Each nested class is marked as an anonymous XML
 * type, so it has no schema type name and its elements take their names straight from property
 * names, including the spelling ReceipentInfo. Data sits in private backing fields behind plain
 * get/set pairs, with no checks, defaults or links between parts.
 */
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class DespatchAdvice
    {

        /// <summary>
        /// XmlSerializer writes the public properties, not these private fields, so each value is
        /// written once, under the property name. When a reference is null, the serializer leaves
        /// that element out.
        /// </summary>
        private DespatchAdviceReceipentInfo receipentInfoField;

        private DespatchAdviceSenderInfo senderInfoField;

        private DespatchAdviceShipment shipmentField;

        private DespatchAdviceDespatchInfo despatchInfoField;

        /// <summary>
        /// Stays null when the XML has no DespatchLines element, so code that loops over it needs a
        /// null check first.
        /// </summary>
        private DespatchAdviceDespatchLines[] despatchLinesField;

        /// <summary>
        /// The XML element name comes from this property name, so renaming it, even only its
        /// spelling, changes which XML it reads and writes.
        /// </summary>
        public DespatchAdviceReceipentInfo ReceipentInfo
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

        public DespatchAdviceSenderInfo SenderInfo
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

        public DespatchAdviceShipment Shipment
        {
            get
            {
                return this.shipmentField;
            }
            set
            {
                this.shipmentField = value;
            }
        }

        public DespatchAdviceDespatchInfo DespatchInfo
        {
            get
            {
                return this.despatchInfoField;
            }
            set
            {
                this.despatchInfoField = value;
            }
        }

        /// <summary>
        /// There is no XmlArray or XmlArrayItem attribute, so the serializer uses its default array
        /// layout: a DespatchLines wrapper element with one child per entry.
        /// </summary>
        public DespatchAdviceDespatchLines[] DespatchLines
        {
            get
            {
                return this.despatchLinesField;
            }
            set
            {
                this.despatchLinesField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceReceipentInfo
    {

        /// <summary>
        /// Recipient party. Unlike the sender, it has CommunicationChannels instead of WebURL, and
        /// its address type holds only country, city and subdivision.
        /// </summary>
        private DespatchAdviceReceipentInfoIdentifications identificationsField;

        private string partyNameField;

        private DespatchAdviceReceipentInfoAddress addressField;

        /// <summary>
        /// Typed as object, so XmlSerializer binds no model class to this element. Code that reads
        /// it must check the runtime type of whatever the serializer produced.
        /// </summary>
        private object communicationChannelsField;

        private DespatchAdviceReceipentInfoPartyTaxScheme partyTaxSchemeField;

        public DespatchAdviceReceipentInfoIdentifications Identifications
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

        /// <summary>
        /// An empty PartyName element deserializes to an empty string, while a missing one leaves
        /// null.
        /// </summary>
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

        public DespatchAdviceReceipentInfoAddress Address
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

        public object CommunicationChannels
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

        public DespatchAdviceReceipentInfoPartyTaxScheme PartyTaxScheme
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
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceReceipentInfoIdentifications
    {

        /// <summary>
        /// A single Identification object, not a collection, so this model holds one identifier per
        /// recipient.
        /// </summary>
        private DespatchAdviceReceipentInfoIdentificationsIdentification identificationField;

        public DespatchAdviceReceipentInfoIdentificationsIdentification Identification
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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceReceipentInfoIdentificationsIdentification
    {

        /// <summary>
        /// Both strings are written as child elements named Attribute and Value, not as an XML
        /// attribute or as element text, because neither XmlAttribute nor XmlText is applied.
        /// </summary>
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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceReceipentInfoAddress
    {

        /// <summary>
        /// Only three strings. Street, building number and postal zone exist only on the sender's
        /// address type.
        /// </summary>
        private string countryField;

        private string cityNameField;

        private string citySubdivisionNameField;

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
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceReceipentInfoPartyTaxScheme
    {

        /// <summary>
        /// The tax scheme is reduced to one Name string.
        /// </summary>
        private string nameField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceSenderInfo
    {

        /// <summary>
        /// Mirrors the recipient but uses its own nested types, so a recipient identification or
        /// address object can't be assigned here. Copying between them means copying field by
        /// field.
        /// </summary>
        private DespatchAdviceSenderInfoIdentifications identificationsField;

        private string partyNameField;

        /// <summary>
        /// A plain string; nothing checks its format on set or during deserialization.
        /// </summary>
        private string webURLField;

        private DespatchAdviceSenderInfoAddress addressField;

        private DespatchAdviceSenderInfoPartyTaxScheme partyTaxSchemeField;

        public DespatchAdviceSenderInfoIdentifications Identifications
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

        public DespatchAdviceSenderInfoAddress Address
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

        public DespatchAdviceSenderInfoPartyTaxScheme PartyTaxScheme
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
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceSenderInfoIdentifications
    {

        /// <summary>
        /// Same single-Identification shape as the recipient's, kept as a separate type.
        /// </summary>
        private DespatchAdviceSenderInfoIdentificationsIdentification identificationField;

        public DespatchAdviceSenderInfoIdentificationsIdentification Identification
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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceSenderInfoIdentificationsIdentification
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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceSenderInfoAddress
    {

        /// <summary>
        /// All six address parts are strings, so BuildingNumber and PostalZone keep leading zeros
        /// and letters exactly as read.
        /// </summary>
        private string countryField;

        private string cityNameField;

        private string citySubdivisionNameField;

        private string streetNameField;

        private string buildingNumberField;

        private string postalZoneField;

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
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class DespatchAdviceSenderInfoPartyTaxScheme
    {

        /// <summary>
        /// Like the recipient's tax scheme, only Name is carried.
        /// </summary>
        private string nameField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }
}
