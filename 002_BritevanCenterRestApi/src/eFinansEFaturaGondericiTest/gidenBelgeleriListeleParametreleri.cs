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
    public partial class gidenBelgeleriListeleParametreleri {
        
        private string baslangicBelgeTarihiField;
        
        private string baslangicGonderimTarihiField;
        
        private string belgeTuruField;
        
        private string bitisBelgeTarihiField;
        
        private string bitisGonderimTarihiField;
        
        private string vknField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string baslangicBelgeTarihi {
            get {
                return this.baslangicBelgeTarihiField;
            }
            set {
                this.baslangicBelgeTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string baslangicGonderimTarihi {
            get {
                return this.baslangicGonderimTarihiField;
            }
            set {
                this.baslangicGonderimTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string belgeTuru {
            get {
                return this.belgeTuruField;
            }
            set {
                this.belgeTuruField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bitisBelgeTarihi {
            get {
                return this.bitisBelgeTarihiField;
            }
            set {
                this.bitisBelgeTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bitisGonderimTarihi {
            get {
                return this.bitisGonderimTarihiField;
            }
            set {
                this.bitisGonderimTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vkn {
            get {
                return this.vknField;
            }
            set {
                this.vknField = value;
            }
        }
    }
}
