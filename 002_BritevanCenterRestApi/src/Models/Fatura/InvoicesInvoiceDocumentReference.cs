/*
 * Maps a document reference of an invoice and its attachment for XmlSerializer.
 * InvoicesInvoiceDocumentReference holds the reference details and nests one
 * InvoicesInvoiceDocumentReferenceAttachment through Attachment. Each class keeps its values in
 * private fields behind public properties, and the serializer turns those properties into child
 * elements of the same names. A null Attachment is left out of the output, while IssueDate, being
 * a DateTime, is always written.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Britevan.Center.RestApi.Models.Fatura
{
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceDocumentReference
    {

        private string typeField;

        private string idField;

        /// <summary>
        /// Unlike the string IssueDate fields of the order reference classes, this value is parsed,
        /// so XML text that is not a valid xs:date fails deserialization.
        /// </summary>
        private System.DateTime issueDateField;

        private string documentTypeField;

        private InvoicesInvoiceDocumentReferenceAttachment attachmentField;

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

        /// <summary>
        /// DataType date writes the value as yyyy-MM-dd with no time, so a time set on
        /// issueDateField is lost on a round trip.
        /// </summary>
        [XmlElement(DataType = "date")]
        public System.DateTime IssueDate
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

        public InvoicesInvoiceDocumentReferenceAttachment Attachment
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
    /// Describes the attached file itself; the content travels in EmbeddedDocumentBinaryObject as a
    /// string.
    /// </summary>
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class InvoicesInvoiceDocumentReferenceAttachment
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
        /// Because this is a string and not a byte array, XmlSerializer does no base64 encoding or
        /// decoding here: the text is copied as is, and any encoding the content needs is left to
        /// the code that fills or reads it.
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
