/*
 * Maps one allowance or charge entry of an invoice for XmlSerializer. The serializer reads and
 * writes the public properties as child elements named after them, and the private fields only
 * back those properties. The amounts are nested objects of their own types.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    /// <summary>
    /// AnonymousType = true keeps this class from being emitted as a named type in a generated
    /// schema, so its element name comes from the property that holds it.
    /// </summary>
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceAllowanceCharge
    {

        private bool chargeIndicatorField;

        private string allowanceChargeReasonField;

        /// <summary>
        /// As a non-nullable decimal this is always written, as 0 when never set;
        /// chargeIndicatorField is likewise always written, as true or false.
        /// </summary>
        private decimal multiplierFactorNumericField;

        /// <summary>
        /// A null ChargeAmount or BaseAmount is left out of the XML entirely.
        /// </summary>
        private InvoicesInvoiceAllowanceChargeChargeAmount chargeAmountField;

        private InvoicesInvoiceAllowanceChargeBaseAmount baseAmountField;

        public bool ChargeIndicator
        {
            get
            {
                return this.chargeIndicatorField;
            }
            set
            {
                this.chargeIndicatorField = value;
            }
        }

        public string AllowanceChargeReason
        {
            get
            {
                return this.allowanceChargeReasonField;
            }
            set
            {
                this.allowanceChargeReasonField = value;
            }
        }

        public decimal MultiplierFactorNumeric
        {
            get
            {
                return this.multiplierFactorNumericField;
            }
            set
            {
                this.multiplierFactorNumericField = value;
            }
        }

        public InvoicesInvoiceAllowanceChargeChargeAmount ChargeAmount
        {
            get
            {
                return this.chargeAmountField;
            }
            set
            {
                this.chargeAmountField = value;
            }
        }

        public InvoicesInvoiceAllowanceChargeBaseAmount BaseAmount
        {
            get
            {
                return this.baseAmountField;
            }
            set
            {
                this.baseAmountField = value;
            }
        }
    }
}
