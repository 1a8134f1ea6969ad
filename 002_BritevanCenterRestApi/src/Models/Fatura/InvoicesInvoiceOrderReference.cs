/*
 * Maps an order reference of an invoice for XmlSerializer across three nested classes.
 * InvoicesInvoiceOrderReference holds an ID, an issue date and a Reference.
 * InvoicesInvoiceOrderReferenceReference holds a further document with an Attachment, and
 * InvoicesInvoiceOrderReferenceReferenceAttachment holds the file data. Each class keeps its
 * values in private fields behind public properties that the serializer writes as same-named child
 * elements, and a null nested object is left out. Every member here is a string or a class, so
 * nothing is written for a value that was never set.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceOrderReference
    {

        private string idField;

        /// <summary>
        /// IssueDate is a string, not a DateTime, so the serializer copies its text unchanged with
        /// no date parsing or formatting, and a malformed value is read and written without error.
        /// </summary>
        private string issueDateField;

        private InvoicesInvoiceOrderReferenceReference referenceField;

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

        public string IssueDate
        {
            get
            {
                return this.issueDateField;
            }
            set
            {
                this.issueDateField = value;
            }
        }

        public InvoicesInvoiceOrderReferenceReference Reference
        {
            get
            {
                return this.referenceField;
            }
            set
            {
                this.referenceField = value;
            }
        }
    }
    /// <summary>
    /// Has the same shape as the outer reference apart from the added DocumentType and Attachment,
    /// and its IssueDate is likewise kept as text.
    /// </summary>
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceOrderReferenceReference
    {

        private string idField;

        private string issueDateField;

        private string documentTypeField;

        private InvoicesInvoiceOrderReferenceReferenceAttachment attachmentField;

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

        public string IssueDate
        {
            get
            {
                return this.issueDateField;
            }
            set
            {
                this.issueDateField = value;
            }
        }

        public string DocumentType
        {
            get
            {
                return this.documentTypeField;
            }
            set
            {
                this.documentTypeField = value;
            }
        }

        public InvoicesInvoiceOrderReferenceReferenceAttachment Attachment
        {
            get
            {
                return this.attachmentField;
            }
            set
            {
                this.attachmentField = value;
            }
        }
    }
    /// <summary>
    /// Carries the same five fields as InvoicesInvoiceDocumentReferenceAttachment but is a separate
    /// type, so a value of one cannot be assigned to the other's Attachment property without
    /// copying the fields.
    /// </summary>
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceOrderReferenceReferenceAttachment
    {

        private string mimeCodeField;

        private string encodingCodeField;

        private string characterSetCodeField;

        private string fileNameField;

        private string embeddedDocumentBinaryObjectField;

        public string MimeCode
        {
            get
            {
                return this.mimeCodeField;
            }
            set
            {
                this.mimeCodeField = value;
            }
        }

        public string EncodingCode
        {
            get
            {
                return this.encodingCodeField;
            }
            set
            {
                this.encodingCodeField = value;
            }
        }

        public string CharacterSetCode
        {
            get
            {
                return this.characterSetCodeField;
            }
            set
            {
                this.characterSetCodeField = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        /// <summary>
        /// Held as a string, so file content must already be in text form; XmlSerializer applies no
        /// base64 conversion to it.
        /// </summary>
        public string EmbeddedDocumentBinaryObject
        {
            get
            {
                return this.embeddedDocumentBinaryObjectField;
            }
            set
            {
                this.embeddedDocumentBinaryObjectField = value;
            }
        }
    }
}
