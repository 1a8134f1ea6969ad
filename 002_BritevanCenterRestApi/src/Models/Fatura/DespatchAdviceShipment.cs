/*
 * Maps the shipment part of a despatch advice for XmlSerializer as a chain of nested classes:
 * shipment to delivery, delivery to carrier party, and carrier party to address. Serialization
 * walks this chain from the shipment down, and a null link stops output for that branch.
 * Properties only store and return their backing fields. All four classes are anonymous XML types
 * tied to the elements that contain them.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceShipment {
        
        /// <summary>
        /// ID is a ushort, so only 0 to 65535 fits. A larger or negative value in the XML makes
        /// deserialization fail, and an unset ID is still written as 0.
        /// </summary>
        private ushort idField;
        
        private DespatchAdviceShipmentDelivery deliveryField;
        
        /// <summary>
        /// Typed as object, so no class here describes the element's content. What is read or
        /// written depends on the runtime value.
        /// </summary>
        private object transportHandlingUnitField;
        
        public ushort ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public DespatchAdviceShipmentDelivery Delivery {
            get {
                return this.deliveryField;
            }
            set {
                this.deliveryField = value;
            }
        }
        
        public object TransportHandlingUnit {
            get {
                return this.transportHandlingUnitField;
            }
            set {
                this.transportHandlingUnitField = value;
            }
        }
    }
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceShipmentDelivery {
        
        /// <summary>
        /// These two DateTime fields are never null. When unset they hold DateTime.MinValue, and
        /// that value is still serialized.
        /// </summary>
        private System.DateTime actualDeliveryDateField;
        
        private System.DateTime actualDeliveryTimeField;
        
        private DespatchAdviceShipmentDeliveryCarrierParty carrierPartyField;
        
        /// <summary>
        /// Only the date part is written for ActualDeliveryDate.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ActualDeliveryDate {
            get {
                return this.actualDeliveryDateField;
            }
            set {
                this.actualDeliveryDateField = value;
            }
        }
        
        /// <summary>
        /// Only the time of day is written for ActualDeliveryTime. Date and time are split across
        /// two elements, so callers must set both to get a full moment.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime ActualDeliveryTime {
            get {
                return this.actualDeliveryTimeField;
            }
            set {
                this.actualDeliveryTimeField = value;
            }
        }
        
        public DespatchAdviceShipmentDeliveryCarrierParty CarrierParty {
            get {
                return this.carrierPartyField;
            }
            set {
                this.carrierPartyField = value;
            }
        }
    }
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceShipmentDeliveryCarrierParty {
        
        /// <summary>
        /// Identifications and Address are nested objects. PartyName is a plain string, which
        /// XmlSerializer omits when it is null.
        /// </summary>
        private DespatchAdviceShipmentDeliveryCarrierPartyIdentifications identificationsField;
        
        private string partyNameField;
        
        private DespatchAdviceShipmentDeliveryCarrierPartyAddress addressField;
        
        public DespatchAdviceShipmentDeliveryCarrierPartyIdentifications Identifications {
            get {
                return this.identificationsField;
            }
            set {
                this.identificationsField = value;
            }
        }
        
        public string PartyName {
            get {
                return this.partyNameField;
            }
            set {
                this.partyNameField = value;
            }
        }
        
        public DespatchAdviceShipmentDeliveryCarrierPartyAddress Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
    }
    /// <summary>
    /// The address carries only the country, city name and city subdivision name, each stored as a
    /// free string with no format checks.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceShipmentDeliveryCarrierPartyAddress {
        
        private string countryField;
        
        private string cityNameField;
        
        private string citySubdivisionNameField;
        
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string CityName {
            get {
                return this.cityNameField;
            }
            set {
                this.cityNameField = value;
            }
        }
        
        public string CitySubdivisionName {
            get {
                return this.citySubdivisionNameField;
            }
            set {
                this.citySubdivisionNameField = value;
            }
        }
    }
}
