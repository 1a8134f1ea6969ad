namespace Britevan.Center.RestApi.eFinansEFaturaGondericiTest {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.connector.uut.cs.com.tr/")]
    public partial class eFaturaKayitliKullaniciHistory {
        
        private string etiketField;
        
        private string etiketOlusturulmaZamaniField;
        
        private string silinmeZamaniField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string etiket {
            get {
                return this.etiketField;
            }
            set {
                this.etiketField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string etiketOlusturulmaZamani {
            get {
                return this.etiketOlusturulmaZamaniField;
            }
            set {
                this.etiketOlusturulmaZamaniField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string silinmeZamani {
            get {
                return this.silinmeZamaniField;
            }
            set {
                this.silinmeZamaniField = value;
            }
        }
    }
}
