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
    public partial class gidenBelgelerDurumSorgulaPortalParametreleri {
        
        private string baslangicOlusturulmaTarihiField;
        
        private string[] belgeEttnListesiField;
        
        private string belgeTuruField;
        
        private string belgeVersiyonField;
        
        private string bitisOlusturulmaTarihiField;
        
        private string faturaBaslangicTarihiField;
        
        private string faturaBitisTarihiField;
        
        private string subeKoduField;
        
        private string vknTcknField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string baslangicOlusturulmaTarihi {
            get {
                return this.baslangicOlusturulmaTarihiField;
            }
            set {
                this.baslangicOlusturulmaTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("belgeEttnListesi", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] belgeEttnListesi {
            get {
                return this.belgeEttnListesiField;
            }
            set {
                this.belgeEttnListesiField = value;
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
        public string belgeVersiyon {
            get {
                return this.belgeVersiyonField;
            }
            set {
                this.belgeVersiyonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bitisOlusturulmaTarihi {
            get {
                return this.bitisOlusturulmaTarihiField;
            }
            set {
                this.bitisOlusturulmaTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string faturaBaslangicTarihi {
            get {
                return this.faturaBaslangicTarihiField;
            }
            set {
                this.faturaBaslangicTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string faturaBitisTarihi {
            get {
                return this.faturaBitisTarihiField;
            }
            set {
                this.faturaBitisTarihiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string subeKodu {
            get {
                return this.subeKoduField;
            }
            set {
                this.subeKoduField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vknTckn {
            get {
                return this.vknTcknField;
            }
            set {
                this.vknTcknField = value;
            }
        }
    }
}
