/*
 * Two XmlSerializer classes describe line data. One class is a despatch line with its number,
 * delivered and outstanding quantities, order-line reference, item and shipment. The other is a
 * goods-item invoice line with its number, invoiced quantity, line amount, item and price. Every
 * property only stores and returns its backing field. Nested parts are separate classes, so a
 * child left null is omitted from the written XML instead of appearing as an empty element.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceDespatchLinesLine {
        
        /// <summary>
        /// ID is a plain int, so it is always written, as 0 when never set. XML text that is not a
        /// whole number within int range makes deserialization fail.
        /// </summary>
        private int idField;
        
        /// <summary>
        /// The quantities are their own classes rather than numbers, so their XML content is
        /// defined by those types, not here.
        /// </summary>
        private DespatchAdviceDespatchLinesLineDeliveredQuantity deliveredQuantityField;
        
        private DespatchAdviceDespatchLinesLineOutstandingQuantity outstandingQuantityField;
        
        private DespatchAdviceDespatchLinesLineOrderLineReference orderLineReferenceField;
        
        private DespatchAdviceDespatchLinesLineItem itemField;
        
        /// <summary>
        /// The shipment is a full nested object on each line. It is serialized recursively along
        /// with the line.
        /// </summary>
        private DespatchAdviceDespatchLinesLineShipment shipmentField;
        
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineDeliveredQuantity DeliveredQuantity {
            get {
                return this.deliveredQuantityField;
            }
            set {
                this.deliveredQuantityField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineOutstandingQuantity OutstandingQuantity {
            get {
                return this.outstandingQuantityField;
            }
            set {
                this.outstandingQuantityField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineOrderLineReference OrderLineReference {
            get {
                return this.orderLineReferenceField;
            }
            set {
                this.orderLineReferenceField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineItem Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineShipment Shipment {
            get {
                return this.shipmentField;
            }
            set {
                this.shipmentField = value;
            }
        }
    }
    /// <summary>
    /// This invoice-line class pairs an int number with quantity, amount, item and price objects.
    /// It is also an anonymous XML type bound to its containing element.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLine {
        
        private int idField;
        
        private DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLineInvoicedQuantity invoicedQuantityField;
        
        private DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLineLineExtensionAmount lineExtensionAmountField;
        
        private DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLineItem itemField;
        
        /// <summary>
        /// Price is a separate object from LineExtensionAmount. The two travel independently, and
        /// nothing here computes one from the other.
        /// </summary>
        private DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLinePrice priceField;
        
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLineInvoicedQuantity InvoicedQuantity {
            get {
                return this.invoicedQuantityField;
            }
            set {
                this.invoicedQuantityField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLineLineExtensionAmount LineExtensionAmount {
            get {
                return this.lineExtensionAmountField;
            }
            set {
                this.lineExtensionAmountField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLineItem Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public DespatchAdviceDespatchLinesLineShipmentGoodsItemInvoiceLinePrice Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
    }
}
