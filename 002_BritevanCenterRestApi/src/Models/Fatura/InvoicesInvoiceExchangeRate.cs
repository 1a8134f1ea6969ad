/*
 * Maps an exchange rate entry of an invoice for XmlSerializer: the source and target currency
 * codes, the rate and its date sit in private fields behind public properties that become
 * same-named child elements.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceExchangeRate
    {

        private string typeField;

        private string sourceCurrencyCodeField;

        private string targetCurrencyCodeField;

        /// <summary>
        /// CalculationRate is a decimal, so a rate such as 30.1234 keeps its exact digits rather
        /// than a binary approximation; when unset it is written as 0.
        /// </summary>
        private decimal calculationRateField;

        private System.DateTime dateField;

        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <summary>
        /// Currency codes are free strings with no length or format check.
        /// </summary>
        public string SourceCurrencyCode
        {
            get
            {
                return this.sourceCurrencyCodeField;
            }
            set
            {
                this.sourceCurrencyCodeField = value;
            }
        }

        public string TargetCurrencyCode
        {
            get
            {
                return this.targetCurrencyCodeField;
            }
            set
            {
                this.targetCurrencyCodeField = value;
            }
        }

        public decimal CalculationRate
        {
            get
            {
                return this.calculationRateField;
            }
            set
            {
                this.calculationRateField = value;
            }
        }

        /// <summary>
        /// Written as an xs:date, so only the day of dateField survives serialization.
        /// </summary>
        [XmlElement(DataType = "date")]
        public System.DateTime Date
        {
            get
            {
                return this.dateField;
            }
            set
            {
                this.dateField = value;
            }
        }
    }
}
