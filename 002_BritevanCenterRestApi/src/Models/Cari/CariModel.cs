using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
namespace Britevan.Center.RestApi.Models.Cari
{
    /// <summary>
    /// Customer card model. The length limits mirror column sizes, so longer input is rejected at
    /// model binding rather than truncated in storage.
    /// </summary>
    public class CariModel
    {
        /// <summary>
        /// Cari hesap kodudur. Bir hesap için girilecek cari, nitelikli indekslerdendir.
        /// </summary>
        [Required(ErrorMessage = "Cari Kodu boş geçilemez...")]

        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }

        /// <summary>
        /// Carinin hesap ismidir.
        /// </summary>
        [StringLength(350, ErrorMessage = "Cari İsim max. 350 karakter olmalıdır.")]
        public string CariIsim { get; set; }

        /// <summary>
        /// Carinin telefonudur.
        /// </summary>
        [StringLength(20, ErrorMessage = "Cari Telefon max. 20 karakter olmalıdır.")]
        public string CariTelefon { get; set; }

        /// <summary>
        ///  Carinin ili
        /// </summary>
        [StringLength(50, ErrorMessage = "Cari İl max. 50 karakter olmalıdır.")]
        public string CariIl { get; set; }

        /// <summary>
        /// Carinin ilçesi
        /// </summary>
        [StringLength(50, ErrorMessage = "Cari İlçe max. 50 karakter olmalıdır.")]
        public string CariIlce { get; set; }

        /// <summary>
        /// Carinin ülke kodudur.
        /// </summary>
        [StringLength(4, ErrorMessage = "Ülke Kodu max. 4 karakter olmalıdır.")]
        public string UlkeKodu { get; set; }

        /// <summary>
        /// Carinin Tipi
        /// S= Satıcı
        /// A= Alıcı
        /// B= Birleştirilmiş
        /// </summary>

        [StringLength(1, ErrorMessage = "Cari Tipi max. 1 karakter olmalıdır.")]
        public string CariTipi { get; set; }


        /// <summary>
        /// Grup Kodudur.
        /// Carilerin haraketlerinin raporda toplu bir şekilde görünmesi için kullanılabilir.
        /// </summary>
        [StringLength(8, ErrorMessage = "Grup Kodu max. 8 karakter olmalıdır.")]
        public string GrupKodu { get; set; }


        /// <summary>
        /// Kullanıcı tanımlı kod  
        /// </summary>
        [StringLength(8, ErrorMessage = "Kod1 max. 8 karakter olmalıdır.") ]
        public string Kod1 { get; set; }


        /// <summary>
        /// Kullanıcı tanımlı kod  
        /// </summary>
        [StringLength(8, ErrorMessage = "Kod2 max. 8 karakter olmalıdır.")]
        public string Kod2 { get; set; }


        /// <summary>
        /// Kullanıcı tanımlı kod  
        /// </summary>
        [StringLength(8, ErrorMessage = "Kod3 max. 8 karakter olmalıdır.")]
        public string Kod3 { get; set; }


        /// <summary>
        /// Kullanıcı tanımlı kod  
        /// </summary>
        [StringLength(8, ErrorMessage = "Kod4 max. 8 karakter olmalıdır.")]
        public string Kod4 { get; set; }


        /// <summary>
        /// Kullanıcı tanımlı kod
        /// </summary>
        [StringLength(8, ErrorMessage = "Kod5 max. 8 karakter olmalıdır.")]
        public string Kod5 { get; set; }


        /// <summary>
        /// Bu cari hesabın adresidir.
        /// Gerekirse kargo hareketlerinde kullanılabilir
        /// </summary>
        [StringLength(250, ErrorMessage = "Cari Adres max. 250 karakter olmalıdır.")]
        public string CariAdres { get; set; }


        /// <summary>
        ///  Cari hesabın düzel vergi dairesi
        /// </summary>
        [StringLength(50, ErrorMessage = "Vergi Dairesi max. 50 karakter olmalıdır.")]
        public string VergiDairesi { get; set; }


        /// <summary>
        /// Cari hesaba ait vergi numarası
        /// </summary>
        [StringLength(10, ErrorMessage = "Vergi Numarası max. 10 karakter olmalıdır.")]
        public string VergiNumarasi { get; set; }


        /// <summary>
        /// 11 is an upper bound only. Shorter values are not rejected.
        /// </summary>
        [StringLength(11, ErrorMessage = "T.C. Kimlik Numarası max. 11 karakter olmalıdır.")]
        public string TcKimlikNo { get; set; }


        /// <summary>
        /// Firmayla ilgili faks bilgileri
        /// </summary>
        [StringLength(11, ErrorMessage = "Faks max. 20 karakter olmalıdır.")]
        public string Faks { get; set; }


        /// <summary>
        ///  Tüm satış hareketlerinde kabul edilecek(alacak ve borç işlemlerinde)%75
        /// sipariş faturadan sonraki gün bu oran satış faturalarında likidasyon
        /// yapıldığında otomatik düşülecek
        /// </summary>
        [Range(0, 100, ErrorMessage = "İskonto Orani 0 ile 100 arasında olmalıdır.")]
        public decimal? IskontoOrani { get; set; }


        /// <summary>
        /// Cari hesap vade gün sayısını veri tabanında tutan alandır
        /// </summary> 
        public short VadeGunu { get; set; }


        /// <summary>
        /// Kullanıcının bu cari hesap hareketleri için girdiği açıklamalar bu alanda tutulur.
        /// </summary>
        [StringLength(500, ErrorMessage = "Açıklama-1 max. 500 karakter olmalıdır.")]
        public string Acik1 { get; set; }


        /// <summary>
        /// Same 500-character limit as Acik1.
        /// </summary>
        [StringLength(500, ErrorMessage = "Açıklama-2 max. 500 karakter olmalıdır.")]
        public string Acik2 { get; set; }


        [StringLength(500, ErrorMessage = "Açıklama-3 max. 500 karakter olmalıdır.")]
        public string Acik3 { get; set; }


        /// <summary>
        ///  Bu cari hesaba ait web adresi
        /// </summary>
        [StringLength(60, ErrorMessage = "Web Adresi max. 60 karakter olmalıdır.")]
        public string Web { get; set; }


        /// <summary>
        /// Cari kartın veri tabanına eklendiği anın sistem tarihi
        /// </summary>
        public DateTime? KayitTarihi { get; set; }


        /// <summary>
        /// Kartı Eklemişki kullanıcı.
        /// INFO
        /// </summary>
        public string KayitYapan { get; set; }


        /// <summary>
        /// Cari kartın verilerinin değiştiği en son anın sistem tarihi
        /// </summary>
        public DateTime? DuzeltmeTarihi { get; set; }


        /// <summary>
        /// Son değişiikleri yapan kullanıcı
        /// </summary>
        public string DuzeltmeYapan { get; set; }


        /// <summary>
        /// Dışarıdan import edilen veriler işlendikten sonra bu alan true olarak güncellenir.
        /// </summary>
        public bool Aktarildi { get; set; }


        /// <summary>
        /// CARD_E_MAIL=E-mail
        ///</summary>
        [StringLength(250, ErrorMessage = "E-Mail max. 250 karakter olmalıdır.")]
        public string Email { get; set; }


        /// <summary>
        ///CARD_SALESMEN_CODE=Plasiyer C.Şifresi
        ///</summary>
        [StringLength(8, ErrorMessage = "Plasiyer Kodu max. 8 karakter olmalıdır.")]
        public string PlasiyerKodu { get; set; }

        /// <summary>
        /// The company and branch codes are non-nullable ints, so an omitted value binds as 0.
        /// </summary>
        public int SirketKodu { get; set; }

        public string SirketAdi { get; set; }

        public int SubeKodu { get; set; }

        public string SubeAdi { get; set; }


        /// <summary>
        /// CARD_PRICE_RATE=Fiyat Grubu C.(Bu değerin belirlenmiş ise seçili gelmesi gerek)
        /// </summary>
        [StringLength(20, ErrorMessage = "Fiyat Kodu max. 20 karakter olmalıdır.")]
        public string FiyatKodu { get; set; }


        /// <summary>
        /// Cari sabit fiyatı ile faturalama yapıyorsa 1-10 arası kolonlardan fiyat
        /// değeri bu alana yazılır. Fiyatlarda çapraz hesap yapılırken bu alandaki değer
        /// veritabanından çekilerek fiyatlama değerlendirilir. Fiyat kodu ile satış fiyat
        /// alanı seçim kutularında değerlendirilmezse bu alan 0 olmalıdır.
        /// </summary>
        public int SatisFiyatAlani { get; set; }


        /// <summary>
        /// CARD_IACTIVE=Durum
        ///</summary>
        public bool Aktif { get; set; }


        /// <summary>
        /// Hareketlerinin biri rapor amacıyla dövizli başka bir kısmının TL olarak rapor amacıyla dövizsiz cari olmasını sağlar.
        /// </summary>
        public bool DovizliCari { get; set; }

        public int DovizTipi { get; set; }


        /// <summary>
        /// CARD_POSTAL_CODE=Posta Kodu
        /// </summary>
        public string PostaKodu { get; set; }


        /// <summary>
        /// CARD_DEFINITION1=K.Alfa Saha 1
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha1 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha1 { get; set; }


        /// <summary>
        /// CARD_DEFINITION2=K.Alfa Saha 2
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha2 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha2 { get; set; }


        /// <summary>
        /// CARD_DEFINITION3=K.Alfa Saha 3
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha3 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha3 { get; set; }


        /// <summary>
        /// CARD_DEFINITION4=K.Alfa Saha 4
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha4 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha4 { get; set; }


        /// <summary>
        /// CARD_DEFINITION5=K.Alfa Saha 5
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha5 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha5 { get; set; }



        /// <summary>
        /// CARD_DEFINITION6=K.Alfa Saha 6
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha6 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha6 { get; set; }


        /// <summary>
        /// CARD_DEFINITION7=K.Alfa Saha 7
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha7 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha7 { get; set; }



        /// <summary>
        /// CARD_DEFINITION8=K.Alfa Saha 8
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha8 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha8 { get; set; }



        /// <summary>
        /// CARD_DEFINITION9=K.Alfa Saha 9
        /// </summary>
        [StringLength(250, ErrorMessage = "KullaniciTanimliAlfaSaha9 max. 250 karakter olmalıdır.")]
        public string KullaniciTanimliAlfaSaha9 { get; set; }


        /// <summary>
        /// CARD_DEFINITION10=K.Nümerik Saha 1
        /// </summary>
        public double KullaniciTanimliNumericSaha1 { get; set; }


        /// <summary>
        /// CARD_DEFINITION11=K.Nümerik Saha 2
        /// </summary>
        public double KullaniciTanimliNumericSaha2 { get; set; }



        /// <summary>
        /// CARD_DEFINITION12=K.Nümerik Saha 3
        /// </summary>
        public double KullaniciTanimliNumericSaha3 { get; set; }



        /// <summary>
        /// CARD_DEFINITION13=K.Nümerik Saha 4
        /// </summary>
        public double KullaniciTanimliNumericSaha4 { get; set; }



        /// <summary>
        /// CARD_DEFINITION14=K.Nümerik Saha 5
        /// </summary>
        public double KullaniciTanimliNumericSaha5 { get; set; }



        /// <summary>
        /// CARD_DEFINITION15=K.Nümerik Saha 6
        /// </summary>
        public double KullaniciTanimliNumericSaha6 { get; set; }


        /// <summary>
        /// CARD_DEFINITION16=K.Nümerik Saha 7
        /// </summary>
        public double KullaniciTanimliNumericSaha7 { get; set; }



        /// <summary>
        /// CARD_DEFINITION17=K.Nümerik Saha 8
        /// </summary>
        public double KullaniciTanimliNumericSaha8 { get; set; }


        /// <summary>
        /// CARD_DEFINITION18=K.Nümerik Saha 9
        /// </summary>
        public double KullaniciTanimliNumericSaha9 { get; set; }


        /// <summary>
        /// Cari kart bilgileri içinde Kvkk Tipi alanının tanımlanması
        /// </summary>
        public int KVKKTipi { get; set; }


        /// <summary>
        /// Cari kart bilgileri içinde Kvkk Belge No alanının tanımlanması
        /// </summary>
        [StringLength(50, ErrorMessage = "KVKKBelgeNo max. 50 karakter olmalıdır.")]
        public string KVKKBelgeNo { get; set; }

        /// <summary>
        /// Nested risk settings and totals. Both may be null when the card is sent without them.
        /// </summary>
        public CariRiskModel CariRiskBilgisi { get; set; }

        public CariToplamBilgiModel CariTotal { get; set; }


    }
}
