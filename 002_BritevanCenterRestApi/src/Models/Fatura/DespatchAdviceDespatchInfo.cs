/*
 * Holds the header of a despatch advice for XmlSerializer: despatch ID, scenario, issue date and
 * time, type code, copy flag and UUID. Each property only stores and returns its private backing
 * field, with no checks. The class is an anonymous XML type, so it binds to the inline content of
 * the element that contains it rather than to a named schema type.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DespatchAdviceDespatchInfo {
        
        private string despatchIDField;
        
        private string scenarioField;
        
        private System.DateTime issueDateField;
        
        private System.DateTime issueTimeField;
        
        private string despatchAdviceTypeCodeField;
        
        private bool copyIndicatorField;
        
        private string uUIDField;
        
        public string DespatchID {
            get {
                return this.despatchIDField;
            }
            set {
                this.despatchIDField = value;
            }
        }
        
        public string Scenario {
            get {
                return this.scenarioField;
            }
            set {
                this.scenarioField = value;
            }
        }
        
        /// <summary>
        /// DataType date makes XmlSerializer write and read only the calendar date (yyyy-MM-dd).
        /// Any time of day held in the DateTime is not written out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime IssueDate {
            get {
                return this.issueDateField;
            }
            set {
                this.issueDateField = value;
            }
        }
        
        /// <summary>
        /// DataType time exchanges only the time of day, so the date part of this DateTime is not
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime IssueTime {
            get {
                return this.issueTimeField;
            }
            set {
                this.issueTimeField = value;
            }
        }
        
        public string DespatchAdviceTypeCode {
            get {
                return this.despatchAdviceTypeCodeField;
            }
            set {
                this.despatchAdviceTypeCodeField = value;
            }
        }
        
        /// <summary>
        /// A non-nullable bool is always serialized, so an advice built without setting this
        /// property is written with CopyIndicator false.
        /// </summary>
        public bool CopyIndicator {
            get {
                return this.copyIndicatorField;
            }
            set {
                this.copyIndicatorField = value;
            }
        }
        
        public string UUID {
            get {
                return this.uUIDField;
            }
            set {
                this.uUIDField = value;
            }
        }
    }
}
