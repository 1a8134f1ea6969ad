/*
 * Maps the e-commerce block of an invoice for XmlSerializer. InvoicesInvoiceECommerceInfo holds
 * the web and payment details and nests InvoicesInvoiceECommerceInfoShipperInfo, which in turn
 * nests an Identification object. Properties serialize as child elements named after them, and
 * null nested objects or strings are left out.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceECommerceInfo
    {

        /// <summary>
        /// WebURL is plain text; nothing here checks that it forms a valid address.
        /// </summary>
        private string webURLField;

        private string paymentAgentNameField;

        private InvoicesInvoiceECommerceInfoShipperInfo shipperInfoField;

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

        public string PaymentAgentName
        {
            get
            {
                return this.paymentAgentNameField;
            }
            set
            {
                this.paymentAgentNameField = value;
            }
        }

        public InvoicesInvoiceECommerceInfoShipperInfo ShipperInfo
        {
            get
            {
                return this.shipperInfoField;
            }
            set
            {
                this.shipperInfoField = value;
            }
        }
    }

    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceECommerceInfoShipperInfo
    {

        private string partyNameField;

        /// <summary>
        /// SendingDate is non-nullable, so it is always written, and an unset value comes out as
        /// the minimum DateTime's day.
        /// </summary>
        private System.DateTime sendingDateField;

        private InvoicesInvoiceECommerceInfoShipperInfoIdentification identificationField;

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

        /// <summary>
        /// DataType date keeps only the day part, so any time of day on sendingDateField is dropped
        /// when written.
        /// </summary>
        [XmlElement(DataType = "date")]
        public System.DateTime SendingDate
        {
            get
            {
                return this.sendingDateField;
            }
            set
            {
                this.sendingDateField = value;
            }
        }

        public InvoicesInvoiceECommerceInfoShipperInfoIdentification Identification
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
}
