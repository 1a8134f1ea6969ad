/*
 * Maps the cash-register block of an invoice for XmlSerializer, with private fields backing public
 * properties that become child elements of the same names.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceCashRegisterInfo
    {

        private string idField;

        /// <summary>
        /// ushort fields hold 0 to 65535, so an XML value outside that range makes deserialization
        /// fail; unset values are written as 0.
        /// </summary>
        private ushort zIDField;

        private ushort slipIDField;

        private System.DateTime slipDateField;

        public string ID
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

        public ushort zID
        {
            get
            {
                return this.zIDField;
            }
            set
            {
                this.zIDField = value;
            }
        }

        public ushort SlipID
        {
            get
            {
                return this.slipIDField;
            }
            set
            {
                this.slipIDField = value;
            }
        }

        /// <summary>
        /// DataType date writes only the day, as yyyy-MM-dd, so any time part of SlipDate is
        /// dropped.
        /// </summary>
        [XmlElement(DataType = "date")]
        public System.DateTime SlipDate
        {
            get
            {
                return this.slipDateField;
            }
            set
            {
                this.slipDateField = value;
            }
        }
    }


}
