-- The program's database (SQL Server): the tables the jobs read and write, with the columns they
-- use. Statements are separated by GO lines.
CREATE TABLE [dbo].[Sirket] (
    [SirketKodu] int NOT NULL PRIMARY KEY,
    [FirmaAdi] nvarchar(200) NULL,
    [Adres] nvarchar(500) NULL,
    [UlkeKodu] nvarchar(10) NULL,
    [Ilce] nvarchar(50) NULL,
    [Il] nvarchar(50) NULL,
    [TcKimlikNo] decimal(11, 0) NULL,
    [VergiDairesi] nvarchar(100) NULL,
    [VergiNumarasi] nvarchar(20) NULL,
    [MersisNo] nvarchar(30) NULL,
    [Telefon] nvarchar(30) NULL,
    [Email] nvarchar(100) NULL,
    [WebSite] nvarchar(100) NULL,
    [MerkezMi] bit NOT NULL DEFAULT 0,
    [Aktif] bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE [dbo].[Sube] (
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [SubeAdi] nvarchar(200) NULL,
    [MagazaAdi] nvarchar(200) NULL,
    [Adres] nvarchar(500) NULL,
    [UlkeKodu] nvarchar(10) NULL,
    [Ilce] nvarchar(50) NULL,
    [Il] nvarchar(50) NULL,
    [TcKimlikNo] decimal(11, 0) NULL,
    [VergiDairesi] nvarchar(100) NULL,
    [VergiNumarasi] nvarchar(20) NULL,
    [MersisNo] nvarchar(30) NULL,
    [TicaretSicilNo] nvarchar(30) NULL,
    [Telefon] nvarchar(30) NULL,
    [Email] nvarchar(100) NULL,
    [WebSite] nvarchar(100) NULL,
    [MerkezMi] bit NOT NULL DEFAULT 0,
    [Aktif] bit NOT NULL DEFAULT 1,
    PRIMARY KEY ([SirketKodu], [SubeKodu])
)
GO
CREATE TABLE [dbo].[Donem] (
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [Donem] int NOT NULL,
    [Kilit] bit NOT NULL DEFAULT 0,
    PRIMARY KEY ([SirketKodu], [SubeKodu], [Donem])
)
GO
CREATE TABLE [dbo].[Kullanicilar] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KullaniciAdi] nvarchar(50) NOT NULL,
    [AdiSoyadi] nvarchar(100) NULL,
    [Sifre] nvarchar(200) NULL,
    [Admin] bit NOT NULL DEFAULT 0,
    [Aktif] bit NOT NULL DEFAULT 1,
    [SonSifreYenilemeTarihi] datetime NULL,
    [PlasiyerKodu] nvarchar(20) NULL,
    [YazarKasaKasiyerKodu] int NOT NULL DEFAULT 0,
    [YazarKasaKasiyerSifre] nvarchar(50) NULL,
    [ProjeKodu] nvarchar(20) NULL,
    [CariKodu] nvarchar(35) NULL,
    [KasaKodu] nvarchar(20) NULL,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [DepoKodu] smallint NULL,
    [Email] nvarchar(100) NULL,
    [Grup] int NULL,
    [TarihKilitUygulamasi] bit NOT NULL DEFAULT 0,
    [TarihKilitBaslangic] datetime NULL,
    [TarihKilitBitis] datetime NULL,
    [TarihOtomatikKilit] bit NOT NULL DEFAULT 0,
    [TarihPeriod] nvarchar(20) NULL,
    [TarihPeriodZaman] int NULL,
    [SecretKey] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[Modul] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentId] int NOT NULL DEFAULT 0,
    [Child] nvarchar(100) NOT NULL
)
GO
CREATE TABLE [dbo].[KullaniciYetki] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KullaniciId] int NOT NULL,
    [ModulId] int NOT NULL,
    [ReadIslem] bit NOT NULL DEFAULT 0,
    [InsertIslem] bit NOT NULL DEFAULT 0,
    [UpdateIslem] bit NOT NULL DEFAULT 0,
    [DeleteIslem] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[KullaniciGrupYetki] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GrupId] int NOT NULL,
    [ModulId] int NOT NULL,
    [ReadIslem] bit NOT NULL DEFAULT 0,
    [InsertIslem] bit NOT NULL DEFAULT 0,
    [UpdateIslem] bit NOT NULL DEFAULT 0,
    [DeleteIslem] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[AccessCode] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Email] nvarchar(200) NOT NULL,
    [AccessCode] nvarchar(200) NOT NULL,
    [Expire] datetime NOT NULL
)
GO
CREATE TABLE [dbo].[Siparis] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisTip] varchar(1) NULL,
    [SiparisNo] nvarchar(15) NULL,
    [CariKodu] nvarchar(35) NULL,
    [Tipi] int NULL,
    [Tarih] datetime NULL,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [Donem] int NULL,
    [BrutTutar] decimal(18, 4) NULL DEFAULT 0,
    [SatirIskontoTutar] decimal(18, 4) NULL DEFAULT 0,
    [MalFazlasiIskontoTutar] decimal(18, 4) NULL DEFAULT 0,
    [Kdv] decimal(18, 4) NULL DEFAULT 0,
    [Aciklama] nvarchar(250) NULL,
    [OdemeGunu] int NULL DEFAULT 0,
    [OdemeTarihi] datetime NULL,
    [KdvDahilMi] bit NOT NULL DEFAULT 0,
    [SiparisKalemAdedi] int NULL DEFAULT 0,
    [TeslimTarihi] datetime NULL,
    [GenelToplam] decimal(18, 4) NULL DEFAULT 0,
    [TevkifatTutar] decimal(18, 4) NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(250) NULL,
    [DovizTip] tinyint NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [KasaKodu] nvarchar(250) NULL,
    [ProjeKodu] nvarchar(250) NULL,
    [FiyatTarihi] datetime NULL,
    [GibFaturaNo] nvarchar(250) NULL,
    [ErpBelgeNo] nvarchar(250) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [ZId] int NULL,
    [IadeFaturaId] int NULL,
    [IptalTarih] datetime NULL,
    [IptalFaturaNo] nvarchar(250) NULL,
    [FisMi] bit NOT NULL DEFAULT 0,
    [InternetSatisi] bit NOT NULL DEFAULT 0,
    [SubelerArasiTransfer] bit NOT NULL DEFAULT 0,
    [GidenSubeKodu] int NULL,
    [FiyatKodu] nvarchar(250) NULL,
    [ToplamPuan] int NULL DEFAULT 0,
    [Islem] bit NOT NULL DEFAULT 0,
    [GenelIskonto1Tutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto2Tutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto3Tutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto1Oran] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto2Oran] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto3Oran] decimal(18, 4) NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SiparisEk] (
    [SiparisId] int NOT NULL,
    [EkAciklama1] nvarchar(200) NULL,
    [EkAciklama2] nvarchar(200) NULL,
    [EkAciklama3] nvarchar(200) NULL,
    [EkAciklama4] nvarchar(200) NULL,
    [EkAciklama5] nvarchar(200) NULL,
    [EkAciklama6] nvarchar(200) NULL,
    [EkAciklama7] nvarchar(200) NULL,
    [EkAciklama8] nvarchar(250) NULL,
    [EkAciklama9] nvarchar(250) NULL,
    [EkAciklama10] nvarchar(250) NULL,
    [EFaturaNo] nvarchar(250) NULL,
    [EFaturaUUID] uniqueidentifier NULL,
    [StatusCode] int NULL,
    [StatusDescription] nvarchar(250) NULL,
    [IsEFatura] bit NOT NULL DEFAULT 0,
    [OdemeSekli] int NULL,
    [OdemeSekliAciklama] nvarchar(250) NULL,
    [InternetSiteKodu] nvarchar(250) NULL,
    [KargoFirmaKodu] nvarchar(250) NULL,
    [YazarKasaSicilNo] nvarchar(250) NULL,
    [YazarKasaZNo] int NULL,
    [YazarkasaBilgiFisNo] int NULL
)
GO
CREATE TABLE [dbo].[SiparisHareket] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FisNo] nvarchar(15) NULL,
    [StokKodu] nvarchar(35) NULL,
    [Miktar] decimal(18, 4) NULL,
    [EkAlan2] nvarchar(50) NULL,
    [Tarih] datetime NULL,
    [GCKod] nvarchar(1) NULL,
    [NetFiyat] decimal(18, 4) NULL DEFAULT 0,
    [BrutFiyat] decimal(18, 4) NULL DEFAULT 0,
    [Kdv] decimal(18, 4) NULL DEFAULT 0,
    [DepoKodu] smallint NULL,
    [Aciklama] nvarchar(250) NULL,
    [Iskonto1] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto2] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto3] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto4] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto5] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto6] decimal(18, 4) NULL DEFAULT 0,
    [MalFazlasi] decimal(18, 4) NULL DEFAULT 0,
    [DovizTipi] int NULL DEFAULT 0,
    [DovizFiyat] decimal(18, 4) NULL DEFAULT 0,
    [DovizKur] decimal(18, 4) NULL DEFAULT 0,
    [CariKod] nvarchar(250) NULL,
    [PlasiyerKodu] nvarchar(250) NULL,
    [EkAlan] nvarchar(250) NULL,
    [Tip] nvarchar(1) NULL,
    [BelgeTipi] nvarchar(1) NULL,
    [OlcuBirim] tinyint NULL DEFAULT 0,
    [SiparisTip] nvarchar(3) NULL,
    [FaturaTip] nvarchar(3) NULL,
    [GidenDepo] int NULL DEFAULT 0,
    [IrsaliyeNo] nvarchar(250) NULL,
    [IrsaliyeTarihi] datetime NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [Onay] bit NOT NULL DEFAULT 1,
    [Red] bit NOT NULL DEFAULT 0,
    [KampanyaKodu] nvarchar(250) NULL,
    [VergiMuafiyet] nvarchar(250) NULL,
    [TeslimTarihi] datetime NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [SiparisHareketId] int NULL,
    [FiyatKodu] nvarchar(250) NULL,
    [Puan] int NULL DEFAULT 0,
    [KoliStokId] int NULL,
    [TeslimMiktar] decimal(18, 4) NULL DEFAULT 0,
    [VadeGunu] int NULL DEFAULT 0,
    [TevkifatKodu] nvarchar(250) NULL,
    [TevkifatOrani] decimal(18, 4) NULL DEFAULT 0,
    [TevkifatTutari] decimal(18, 4) NULL DEFAULT 0,
    [BiletSeansId] bigint NULL,
    [RezervasyonTarih] datetime NULL
)
GO
CREATE TABLE [dbo].[GenelParametreler] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [PlasiyerUygulamasi] bit NOT NULL DEFAULT 0,
    [ProjeUygulamasi] bit NOT NULL DEFAULT 0,
    [MaliyetSistemi] int NOT NULL DEFAULT 0,
    [MiktarOndalik] int NOT NULL DEFAULT 0,
    [FiyatOndalik] int NOT NULL DEFAULT 0,
    [TutarOndalik] int NOT NULL DEFAULT 0,
    [DepoUygulamasi] bit NOT NULL DEFAULT 0,
    [VarsayilanDepo] int NOT NULL DEFAULT 0,
    [DepoErpSubesiMi] bit NOT NULL DEFAULT 0,
    [KapaliFaturalarCariyeIslensin] bit NOT NULL DEFAULT 0,
    [SatisFiyat1Aciklama] nvarchar(200) NULL,
    [SatisFiyat2Aciklama] nvarchar(200) NULL,
    [SatisFiyat3Aciklama] nvarchar(200) NULL,
    [SatisFiyat4Aciklama] nvarchar(200) NULL,
    [AlisFiyat1Aciklama] nvarchar(200) NULL,
    [AlisFiyat2Aciklama] nvarchar(200) NULL,
    [AlisFiyat3Aciklama] nvarchar(200) NULL,
    [AlisFiyat4Aciklama] nvarchar(200) NULL,
    [SiparislerCariyeIslensin] bit NOT NULL DEFAULT 0,
    [OzelFiyatSistemi] bit NOT NULL DEFAULT 0,
    [KullanicilarSifreYenilesin] bit NOT NULL DEFAULT 0,
    [SifreYenilemeAralik] int NOT NULL DEFAULT 0,
    [SmtpSunucu] nvarchar(200) NULL,
    [SmtpPort] int NOT NULL DEFAULT 0,
    [SmtpGuvenlik] nvarchar(200) NULL,
    [EmailAdres] nvarchar(200) NULL,
    [EmailSifre] nvarchar(200) NULL,
    [GönderilecekEmailAdresleri] nvarchar(200) NULL,
    [CariKartiKullaniciTanimliSahaKullanilsinMi] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha1] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha2] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha3] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha4] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha5] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha6] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha7] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha8] nvarchar(200) NULL,
    [CariKartiAlfaSayisalSaha9] nvarchar(200) NULL,
    [CariKartiSayisalSaha1] nvarchar(200) NULL,
    [CariKartiSayisalSaha2] nvarchar(200) NULL,
    [CariKartiSayisalSaha3] nvarchar(200) NULL,
    [CariKartiSayisalSaha4] nvarchar(200) NULL,
    [CariKartiSayisalSaha5] nvarchar(200) NULL,
    [CariKartiSayisalSaha6] nvarchar(200) NULL,
    [CariKartiSayisalSaha7] nvarchar(200) NULL,
    [CariKartiSayisalSaha8] nvarchar(200) NULL,
    [CariKartiSayisalSaha9] nvarchar(200) NULL,
    [ServisUygulamasiVarMi] bit NOT NULL DEFAULT 0,
    [VardiyaUygulamasiVarMi] bit NOT NULL DEFAULT 0,
    [StokKartiKullaniciTanimliSahaKullanilsinMi] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha1] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha2] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha3] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha4] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha5] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha6] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha7] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha8] nvarchar(200) NULL,
    [StokKartiAlfaSayisalSaha9] nvarchar(200) NULL,
    [StokKartiSayisalSaha1] nvarchar(200) NULL,
    [StokKartiSayisalSaha2] nvarchar(200) NULL,
    [StokKartiSayisalSaha3] nvarchar(200) NULL,
    [StokKartiSayisalSaha4] nvarchar(200) NULL,
    [StokKartiSayisalSaha5] nvarchar(200) NULL,
    [StokKartiSayisalSaha6] nvarchar(200) NULL,
    [StokKartiSayisalSaha7] nvarchar(200) NULL,
    [StokKartiSayisalSaha8] nvarchar(200) NULL,
    [StokKartiSayisalSaha9] nvarchar(200) NULL,
    [KVKKUygulansin] bit NOT NULL DEFAULT 0,
    [KVKKBelgenoSadeceBarkod] bit NOT NULL DEFAULT 0,
    [KVKKVerileriniSifrele] bit NOT NULL DEFAULT 0,
    [KVKKSeri] nvarchar(200) NULL,
    [ETTKSeri] nvarchar(200) NULL,
    [KullaniciRaporRead] bit NOT NULL DEFAULT 0,
    [DinamikDepo] bit NOT NULL DEFAULT 0,
    [VarsayilanDepoHucre] nvarchar(200) NULL,
    [KVKKZorunluMu] bit NOT NULL DEFAULT 0,
    [SmsSaglayici] nvarchar(200) NULL,
    [SmsKullaniciAdi] nvarchar(200) NULL,
    [SmsSifre] nvarchar(200) NULL,
    [SmsBaslik] nvarchar(200) NULL,
    [SayimKoduKullanilsin] bit NOT NULL DEFAULT 0,
    [VarsayilanFiyatListesi] nvarchar(200) NULL,
    [TwoFactorCode] bit NOT NULL DEFAULT 0,
    [TwoFactorIslem] nvarchar(200) NULL,
    [TwoFactorPass] nvarchar(200) NULL,
    [ParaBirimi] nvarchar(200) NULL,
    [VarsayilanDovizKaynak] int NOT NULL DEFAULT 0,
    [LogTakibi] bit NOT NULL DEFAULT 0,
    [GecmisLogTemizle] bit NOT NULL DEFAULT 0,
    [GecmisLogTemizleZaman] int NOT NULL DEFAULT 0,
    [GuncelVersiyonZorunlu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha1BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha2BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha3BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha4BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha5BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha6BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha7BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha8BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiAlfaSayisalSaha9BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha1BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha2BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha3BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha4BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha5BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha6BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha7BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha8BoolMu] bit NOT NULL DEFAULT 0,
    [CariKartiSayisalSaha9BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha1BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha2BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha3BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha4BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha5BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha6BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha7BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha8BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiAlfaSayisalSaha9BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha1BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha2BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha3BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha4BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha5BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha6BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha7BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha8BoolMu] bit NOT NULL DEFAULT 0,
    [StokKartiSayisalSaha9BoolMu] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SatisParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [MalCikisindaEksiBakiyeGosterilsin] bit NOT NULL DEFAULT 0,
    [EksiBakiyedeIslemDurdurulsun] bit NOT NULL DEFAULT 0,
    [FarkliBirimlerdenMalCikisiYapilsin] bit NOT NULL DEFAULT 0,
    [UretimOtomatikOlsun] bit NOT NULL DEFAULT 0,
    [IrsaliyeFaturadaFiyatDegismesin] bit NOT NULL DEFAULT 0,
    [DovizTakibiYapilsin] bit NOT NULL DEFAULT 0,
    [DovizTipi] int NOT NULL DEFAULT 0,
    [MalFazlasiIskontosuUygulansin] bit NOT NULL DEFAULT 0,
    [MalBaziIskontosuUygulansin] bit NOT NULL DEFAULT 0,
    [IskontoKademe] int NOT NULL DEFAULT 0,
    [GenelIskonto1] bit NOT NULL DEFAULT 0,
    [GenelIskonto2] bit NOT NULL DEFAULT 0,
    [GenelIskonto3] bit NOT NULL DEFAULT 0,
    [EkMaliyet1] bit NOT NULL DEFAULT 0,
    [GenelIskonto1Aciklama] nvarchar(200) NULL,
    [GenelIskonto2Aciklama] nvarchar(200) NULL,
    [GenelIskonto3Aciklama] nvarchar(200) NULL,
    [EkMaliyet1Aciklama] nvarchar(200) NULL,
    [TevkifatPay] decimal(18, 4) NOT NULL DEFAULT 0,
    [TevkifatPayda] decimal(18, 4) NOT NULL DEFAULT 0,
    [GenellikleKdvHaric] bit NOT NULL DEFAULT 0,
    [KdvDahilHaricHerFaturadaSorulsunMu] bit NOT NULL DEFAULT 0,
    [HerSatirdaKdvSorulsunMu] bit NOT NULL DEFAULT 0,
    [SatisFiyati] int NOT NULL DEFAULT 0,
    [NakitSatisYapilsin] bit NOT NULL DEFAULT 0,
    [NakitSatisKasaKodu] nvarchar(200) NULL,
    [KrediKartiSatisYapilsin] bit NOT NULL DEFAULT 0,
    [AcikHesapSatisYapilsin] bit NOT NULL DEFAULT 0,
    [OzelKartSatisYapilsin] bit NOT NULL DEFAULT 0,
    [OzelKartAciklama] nvarchar(200) NULL,
    [OzelKartIndirimOrani] decimal(18, 4) NOT NULL DEFAULT 0,
    [TarihDegistirilmesin] bit NOT NULL DEFAULT 0,
    [BelgeNoDegistirilmesin] bit NOT NULL DEFAULT 0,
    [TevkifatVarMi] bit NOT NULL DEFAULT 0,
    [IadeAlinsinMi] bit NOT NULL DEFAULT 0,
    [BedelsizSatilsinMi] bit NOT NULL DEFAULT 0,
    [HizliSatisGrup] int NOT NULL DEFAULT 0,
    [HizliSatisBarkodsuzGrup] int NOT NULL DEFAULT 0,
    [HizliSatisBarkodsuzGrupKodu] nvarchar(200) NULL,
    [HizliSatisOtoAcilsin] bit NOT NULL DEFAULT 0,
    [MuhtelifFaturadaCariGirisi] bit NOT NULL DEFAULT 0,
    [EkAciklamaVarMi] bit NOT NULL DEFAULT 0,
    [EkAciklama1] nvarchar(200) NULL,
    [EkAciklama2] nvarchar(200) NULL,
    [EkAciklama3] nvarchar(200) NULL,
    [EkAciklama4] nvarchar(200) NULL,
    [EkAciklama5] nvarchar(200) NULL,
    [EkAciklama6] nvarchar(200) NULL,
    [EkAciklama7] nvarchar(200) NULL,
    [EkAciklama8] nvarchar(200) NULL,
    [EkAciklama9] nvarchar(200) NULL,
    [EkAciklama10] nvarchar(200) NULL,
    [SerbestUretim] bit NOT NULL DEFAULT 0,
    [FaturaSeri] nvarchar(200) NULL,
    [FisSeri] nvarchar(200) NULL,
    [GenellikleFisSatisi] bit NOT NULL DEFAULT 0,
    [DatYapilsin] bit NOT NULL DEFAULT 0,
    [TumGrupSeviye] bit NOT NULL DEFAULT 0,
    [MuhtelifFatCariKaydetSecenek] bit NOT NULL DEFAULT 0,
    [MuhtelifFatOtoCariKod] bit NOT NULL DEFAULT 0,
    [MuhtelifFatOtoCariKodSeri] nvarchar(200) NULL,
    [HavaleEftSatisYapilabilsin] bit NOT NULL DEFAULT 0,
    [MusteriTakipEkrani] bit NOT NULL DEFAULT 0,
    [SiparisSeri] nvarchar(200) NULL,
    [PuanUygulamasi] bit NOT NULL DEFAULT 0,
    [HizliSatisCalismaModu] nvarchar(200) NULL,
    [HizliSatisMuhtelifCariKodu] nvarchar(200) NULL,
    [DepolarArasiTransferFiyati] int NOT NULL DEFAULT 0,
    [GenellikleSiparisSatisi] bit NOT NULL DEFAULT 0,
    [EkAciklama1TeslimCariAdres] bit NOT NULL DEFAULT 0,
    [ZorunluAcik1] bit NOT NULL DEFAULT 0,
    [ZorunluAcik2] bit NOT NULL DEFAULT 0,
    [ZorunluAcik3] bit NOT NULL DEFAULT 0,
    [ZorunluAcik4] bit NOT NULL DEFAULT 0,
    [ZorunluAcik5] bit NOT NULL DEFAULT 0,
    [ZorunluAcik6] bit NOT NULL DEFAULT 0,
    [ZorunluAcik7] bit NOT NULL DEFAULT 0,
    [ZorunluAcik8] bit NOT NULL DEFAULT 0,
    [ZorunluAcik9] bit NOT NULL DEFAULT 0,
    [ZorunluAcik10] bit NOT NULL DEFAULT 0,
    [DatSeri] nvarchar(200) NULL,
    [HizliSatisAktifBelgeTips] nvarchar(200) NULL,
    [SeriTakibiOtoUretilsin] bit NOT NULL DEFAULT 0,
    [SeriTakibiSonKullanmaTarihiBosGecilmesin] bit NOT NULL DEFAULT 0,
    [MalFazlasiFarkliKalemOlsun] bit NOT NULL DEFAULT 0,
    [SatirBazliVadeGunu] bit NOT NULL DEFAULT 0,
    [SatirBazliPlasiyerKodu] bit NOT NULL DEFAULT 0,
    [SatirBazliProjeKodu] bit NOT NULL DEFAULT 0,
    [HizliSatisLogTakibi] bit NOT NULL DEFAULT 0,
    [HizliSatisKurusIskontosu] bit NOT NULL DEFAULT 0,
    [HizliSatisKurusIskontoBarem] decimal(18, 4) NOT NULL DEFAULT 0,
    [IrsaliyeFaturadaTutarDegismesin] bit NOT NULL DEFAULT 0,
    [SatisFiyatAltLimit] bit NOT NULL DEFAULT 0,
    [CariKartiIskontoMalBazli] bit NOT NULL DEFAULT 0,
    [HizliSatisOdemeTumuOtoYazilsin] bit NOT NULL DEFAULT 0,
    [BasimYapilsinIsaretsizGelsin] bit NOT NULL DEFAULT 0,
    [TaxfreeVarMi] bit NOT NULL DEFAULT 0,
    [TaxfreeKullaniciAdi] nvarchar(200) NULL,
    [TaxfreeSifre] nvarchar(200) NULL,
    [TaxfreeDil] nvarchar(200) NULL,
    [TaxfreeShopId] nvarchar(200) NULL,
    [TaxfreeTest] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[AlisParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [FarkliBirimlerdenMalGirisiYapilsin] bit NOT NULL DEFAULT 0,
    [IrsaliyeFaturadaFiyatDegismesin] bit NOT NULL DEFAULT 0,
    [DovizTakibiYapilsin] bit NOT NULL DEFAULT 0,
    [DovizTipi] int NOT NULL DEFAULT 0,
    [MalFazlasiIskontosuUygulansin] bit NOT NULL DEFAULT 0,
    [MalBaziIskontosuUygulansin] bit NOT NULL DEFAULT 0,
    [IskontoKademe] int NOT NULL DEFAULT 0,
    [GenelIskonto1] bit NOT NULL DEFAULT 0,
    [GenelIskonto2] bit NOT NULL DEFAULT 0,
    [GenelIskonto3] bit NOT NULL DEFAULT 0,
    [EkMaliyet1] bit NOT NULL DEFAULT 0,
    [GenelIskonto1Aciklama] nvarchar(200) NULL,
    [GenelIskonto2Aciklama] nvarchar(200) NULL,
    [GenelIskonto3Aciklama] nvarchar(200) NULL,
    [EkMaliyet1Aciklama] nvarchar(200) NULL,
    [TevkifatPay] decimal(18, 4) NOT NULL DEFAULT 0,
    [TevkifatPayda] decimal(18, 4) NOT NULL DEFAULT 0,
    [GenellikleKdvHaric] bit NOT NULL DEFAULT 0,
    [KdvDahilHaricHerFaturadaSorulsunMu] bit NOT NULL DEFAULT 0,
    [HerSatirdaKdvSorulsun] bit NOT NULL DEFAULT 0,
    [AlisFiyatiSonGirisFiyatiOlsun] bit NOT NULL DEFAULT 0,
    [AlisFiyati] int NOT NULL DEFAULT 0,
    [EkAciklamaVarMi] bit NOT NULL DEFAULT 0,
    [EkAciklama1] nvarchar(200) NULL,
    [EkAciklama2] nvarchar(200) NULL,
    [EkAciklama3] nvarchar(200) NULL,
    [EkAciklama4] nvarchar(200) NULL,
    [EkAciklama5] nvarchar(200) NULL,
    [EkAciklama6] nvarchar(200) NULL,
    [EkAciklama7] nvarchar(200) NULL,
    [EkAciklama8] nvarchar(200) NULL,
    [EkAciklama9] nvarchar(200) NULL,
    [EkAciklama10] nvarchar(200) NULL,
    [SeriTakibiOtoUretilsin] bit NOT NULL DEFAULT 0,
    [SeriTakibiSonKullanmaTarihiBosGecilmesin] bit NOT NULL DEFAULT 0,
    [SatirBazliVadeGunu] bit NOT NULL DEFAULT 0,
    [IrsaliyeFaturadaTutarDegismesin] bit NOT NULL DEFAULT 0,
    [CariKartiIskontoMalBazli] bit NOT NULL DEFAULT 0,
    [SatirBazliPlasiyerKodu] bit NOT NULL DEFAULT 0,
    [SatirBazliProjeKodu] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[EFaturaParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [Entegrator] nvarchar(200) NULL,
    [KisaKod] nvarchar(200) NULL,
    [KullaniciAdi] nvarchar(200) NULL,
    [Sifre] nvarchar(200) NULL,
    [EFatura] bit NOT NULL DEFAULT 0,
    [EArsiv] bit NOT NULL DEFAULT 0,
    [EFaturaSeri] nvarchar(200) NULL,
    [EArsivSeri] nvarchar(200) NULL,
    [EArsivInternetSeri] nvarchar(200) NULL,
    [Test] bit NOT NULL DEFAULT 0,
    [Aciklama1] bit NOT NULL DEFAULT 0,
    [Aciklama2] bit NOT NULL DEFAULT 0,
    [Aciklama3] bit NOT NULL DEFAULT 0,
    [Aciklama4] bit NOT NULL DEFAULT 0,
    [Aciklama5] bit NOT NULL DEFAULT 0,
    [Aciklama6] bit NOT NULL DEFAULT 0,
    [Aciklama7] bit NOT NULL DEFAULT 0,
    [Aciklama8] bit NOT NULL DEFAULT 0,
    [Aciklama9] bit NOT NULL DEFAULT 0,
    [Aciklama10] bit NOT NULL DEFAULT 0,
    [Plasiyer] bit NOT NULL DEFAULT 0,
    [UrunSeri] bit NOT NULL DEFAULT 0,
    [KurBilgisi] bit NOT NULL DEFAULT 0,
    [TahsilatBilgisi] bit NOT NULL DEFAULT 0,
    [SonMukellefGuncelZaman] datetime NULL,
    [MukellefGuncellemeCalisiyor] bit NOT NULL DEFAULT 0,
    [KamuIbanBilgiAlani] int NOT NULL DEFAULT 0,
    [KamuOdemeKoduAlani] int NOT NULL DEFAULT 0,
    [KamuOdemeAciklamaAlani] int NOT NULL DEFAULT 0,
    [EIrsaliye] bit NOT NULL DEFAULT 0,
    [EIrsaliyeSeri] nvarchar(200) NULL,
    [EIrsaliyeFiyatGonderilsin] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[MagazacilikParametreler] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [TeshirVarMi] bit NOT NULL DEFAULT 0,
    [MagazacilikVarMi] bit NOT NULL DEFAULT 0,
    [SeriZorunluMu] bit NOT NULL DEFAULT 0,
    [BakiyeDussunMu] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[RestoranParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [RestoranUygulamasiMi] bit NOT NULL DEFAULT 0,
    [AdisyonSilmeSifresi] nvarchar(200) NULL,
    [MasaTiklanincaSifreSor] bit NOT NULL DEFAULT 0,
    [TerminalOturumunuOtomatikKapat] bit NOT NULL DEFAULT 0,
    [TerminalOturumKapanmaSuresi] int NOT NULL DEFAULT 0,
    [MasaDegistirme] bit NOT NULL DEFAULT 0,
    [MasaBirlestirme] bit NOT NULL DEFAULT 0,
    [MasaBolme] bit NOT NULL DEFAULT 0,
    [AdisyonSilme] bit NOT NULL DEFAULT 0,
    [Ikram] bit NOT NULL DEFAULT 0,
    [FiyatDegistirme] bit NOT NULL DEFAULT 0,
    [Iskonto] bit NOT NULL DEFAULT 0,
    [KalemSil] bit NOT NULL DEFAULT 0,
    [Indirim] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[UretimParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [MamulStokGirisiYapilmasin] bit NOT NULL DEFAULT 0,
    [MamulAltKirilimVarMi] bit NOT NULL DEFAULT 0,
    [MamulAltKirilimBaslik] nvarchar(200) NULL,
    [MamulMaliyetTutarAksiyon] nvarchar(200) NULL,
    [MamulMaliyetSistemiFarkliMi] bit NOT NULL DEFAULT 0,
    [MamulMaliyetSistemi] int NOT NULL DEFAULT 0,
    [MiktarCarpan] decimal(18, 4) NOT NULL DEFAULT 0,
    [MiktarBirim] int NOT NULL DEFAULT 0,
    [DovizTipi] int NOT NULL DEFAULT 0,
    [AltKirilimKontrol] bit NOT NULL DEFAULT 0,
    [KullaniciTanimliSahaVarMi] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[BiletParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [BiletUygulamasiVarMi] bit NOT NULL DEFAULT 0,
    [BiletSatisNoktasindaKantinSatisiVarMi] bit NOT NULL DEFAULT 0,
    [BiletSatisGrupKodu] nvarchar(200) NULL,
    [NormalBiletGecerlilikSuresi] int NOT NULL DEFAULT 0,
    [AbonmanBiletGunlukGecerlilikAdedi] int NOT NULL DEFAULT 0,
    [KisiBazindaBiletBasimi] bit NOT NULL DEFAULT 0,
    [InternetBiletSatisiVarMi] bit NOT NULL DEFAULT 0,
    [InternetBiletGecerlilikSuresi] int NOT NULL DEFAULT 0,
    [InternetBiletSorgulamaSuresi] int NOT NULL DEFAULT 0,
    [InternetBiletApiLinki] nvarchar(200) NULL,
    [Guid] uniqueidentifier NULL,
    [OtoCariHesapKarti] bit NOT NULL DEFAULT 0,
    [OtoCariHesapKodSeri] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[MusteriEkrani] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [MusteriEkraniVarMi] bit NOT NULL DEFAULT 0,
    [MusteriEkraniOtoAcilsin] bit NOT NULL DEFAULT 0,
    [MedyaTipi] nvarchar(200) NULL,
    [MedyaYolu] nvarchar(200) NULL,
    [ResimMedyaGecisSuresi] int NOT NULL DEFAULT 0,
    [KayanYazi] nvarchar(200) NULL,
    [Guid] uniqueidentifier NULL
)
GO
CREATE TABLE [dbo].[MuhasebeParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [OnMuhasebeEntegre] bit NOT NULL DEFAULT 0,
    [SatisFaturaEntegre] bit NOT NULL DEFAULT 0,
    [AlisFaturaEntegre] bit NOT NULL DEFAULT 0,
    [DatEntegre] bit NOT NULL DEFAULT 0,
    [FaturaMiktarEntegre] bit NOT NULL DEFAULT 0,
    [TarihAralikGun] int NOT NULL DEFAULT 0,
    [SatisFaturaIskontoEntegre] bit NOT NULL DEFAULT 0,
    [SatisSatirIskontoHesabi] nvarchar(200) NULL,
    [SatisMalFazlasiIskontoHesabi] nvarchar(200) NULL,
    [SatisGenelIskontoHesabi] nvarchar(200) NULL,
    [SatisEkMaliyet12Hesabi] nvarchar(200) NULL,
    [SatisEkMaliyet3Hesabi] nvarchar(200) NULL,
    [SatisOtvHesabi] nvarchar(200) NULL,
    [SatisIadeOtvHesabi] nvarchar(200) NULL,
    [SatisOtvTevkifatHesabi] nvarchar(200) NULL,
    [SatisIadeOtvTevkifatHesabi] nvarchar(200) NULL,
    [AlisFaturaIskontoEntegre] bit NOT NULL DEFAULT 0,
    [AlisSatirIskontoHesabi] nvarchar(200) NULL,
    [AlisMalFazlasiIskontoHesabi] nvarchar(200) NULL,
    [AlisGenelIskontoHesabi] nvarchar(200) NULL,
    [AlisEkMaliyet12Hesabi] nvarchar(200) NULL,
    [AlisEkMaliyet3Hesabi] nvarchar(200) NULL,
    [AlisOtvHesabi] nvarchar(200) NULL,
    [AlisIadeOtvHesabi] nvarchar(200) NULL,
    [AlisOtvTevkifatHesabi] nvarchar(200) NULL,
    [AlisIadeOtvTevkifatHesabi] nvarchar(200) NULL,
    [YuvarlamaFarkHesabi] nvarchar(200) NULL,
    [AktarimYuvarlamaBazi] decimal(18, 4) NOT NULL DEFAULT 0,
    [MalAlisHesabiDetayli] bit NOT NULL DEFAULT 0,
    [MalAlisHesabi] nvarchar(200) NULL,
    [SatistanIadeHesabi] nvarchar(200) NULL,
    [MalSatisHesabiDetayli] bit NOT NULL DEFAULT 0,
    [MalSatisHesabi] nvarchar(200) NULL,
    [AlistanIadeHesabi] nvarchar(200) NULL,
    [MusteriHesabiDetayli] bit NOT NULL DEFAULT 0,
    [MusteriHesabi] nvarchar(200) NULL,
    [SaticiHesabiDetayli] bit NOT NULL DEFAULT 0,
    [SaticiHesabi] nvarchar(200) NULL,
    [MusteriSenetleriEntegre] bit NOT NULL DEFAULT 0,
    [MusteriSenetleriHesabi] nvarchar(200) NULL,
    [BorcSenetleriEntegre] bit NOT NULL DEFAULT 0,
    [BorcSenetleriHesabi] nvarchar(200) NULL,
    [MusteriCekleriEntegre] bit NOT NULL DEFAULT 0,
    [MusteriCekleriHesabi] nvarchar(200) NULL,
    [BorcCekleriEntegre] bit NOT NULL DEFAULT 0,
    [BorcCekleriHesabi] nvarchar(200) NULL,
    [SadeceMuhasebelesmemisler] bit NOT NULL DEFAULT 0,
    [ProjeKodunaGoreFiltre] bit NOT NULL DEFAULT 0,
    [SeciliProjeKodlari] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[YazarkasaParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [YazarkasaBaglantisiVarMi] bit NOT NULL DEFAULT 0,
    [YazarkasaModeli] nvarchar(200) NULL,
    [FiscalId] nvarchar(200) NULL,
    [BaglantiTipi] nvarchar(200) NULL,
    [IpAdres] nvarchar(200) NULL,
    [IpPort] int NOT NULL DEFAULT 0,
    [ComPort] nvarchar(200) NULL,
    [BaudRate] int NOT NULL DEFAULT 0,
    [OtoBaglan] bit NOT NULL DEFAULT 0,
    [GonderilecekFiyat] nvarchar(200) NULL,
    [GonderilecekDepartman] nvarchar(200) NULL,
    [GonderilecekBarkod] nvarchar(200) NULL,
    [FisBasimTuru] nvarchar(200) NULL,
    [Guid] uniqueidentifier NULL,
    [FisLimiti] decimal(18, 4) NOT NULL DEFAULT 0,
    [TeraziBaglantisiVarMi] bit NOT NULL DEFAULT 0,
    [TeraziModeli] nvarchar(200) NULL,
    [TeraziBaglantiTipi] nvarchar(200) NULL,
    [TeraziIpAdres] nvarchar(200) NULL,
    [TeraziIpPort] int NOT NULL DEFAULT 0,
    [TeraziComPort] nvarchar(200) NULL,
    [TeraziBaudRate] int NOT NULL DEFAULT 0,
    [KrediKartiSadecePesin] bit NOT NULL DEFAULT 0,
    [ParaCekmece] bit NOT NULL DEFAULT 0,
    [ParaCekmecePath] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[MuhasebeKdvParametreleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [KdvTipi] nvarchar(1) NULL,
    [KdvOrani] decimal(18, 4) NOT NULL DEFAULT 0,
    [HesaplananKdvHesabi] nvarchar(50) NULL,
    [IndirilecekKdvHesabi] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[HesapPlani] (
    [HesapKodu] nvarchar(50) NOT NULL PRIMARY KEY,
    [HesapAdi] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[UretimKullaniciSahalari] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Sira] int NOT NULL DEFAULT 0,
    [FieldName] nvarchar(100) NOT NULL,
    [Caption] nvarchar(200) NULL,
    [DataType] nvarchar(20) NULL,
    [DataValues] nvarchar(max) NULL,
    [Nullable] bit NOT NULL DEFAULT 1,
    [KayitYapan] nvarchar(50) NULL,
    [KayitTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL
)
GO
-- the production parameters' user-defined fields become this table's columns
CREATE TABLE [dbo].[UretimEk] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE [dbo].[EFaturaAciklama] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [Aciklama] nvarchar(500) NULL,
    [KayitYapan] nvarchar(50) NULL,
    [KayitTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL
)
GO
CREATE TABLE [dbo].[EArsivAciklama] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [Aciklama] nvarchar(500) NULL,
    [KayitYapan] nvarchar(50) NULL,
    [KayitTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL
)
GO
CREATE TABLE [dbo].[EIrsaliyeAciklama] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [Aciklama] nvarchar(500) NULL,
    [KayitYapan] nvarchar(50) NULL,
    [KayitTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL
)
GO
CREATE TABLE [dbo].[EBelgeSerileri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Tip] int NOT NULL DEFAULT 0,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [Seri] nvarchar(10) NULL,
    [Aciklama] nvarchar(200) NULL,
    [KullaniciKodu] nvarchar(50) NULL,
    [KayitYapan] nvarchar(50) NULL,
    [KayitTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL
)
GO
CREATE TABLE [dbo].[OzelParametreler] (
    [GrupKodu] nvarchar(100) NOT NULL,
    [Anahtar] nvarchar(100) NOT NULL,
    [Deger] nvarchar(max) NULL,
    PRIMARY KEY ([GrupKodu], [Anahtar])
)
GO
CREATE TABLE [dbo].[EFaturaQuantityCode] (
    [OlcuBirim] nvarchar(20) NOT NULL PRIMARY KEY,
    [QuantityCode] nvarchar(10) NULL
)
GO
CREATE TABLE [dbo].[CariKarti] (
    [CariKodu] nvarchar(50) NOT NULL PRIMARY KEY,
    [CariIsim] nvarchar(200) NULL,
    [CariTelefon] nvarchar(30) NULL,
    [CariIl] nvarchar(250) NULL,
    [CariIlce] nvarchar(250) NULL,
    [UlkeKodu] nvarchar(250) NULL,
    [CariTipi] nvarchar(1) NULL,
    [GrupKodu] nvarchar(250) NULL,
    [Kod1] nvarchar(250) NULL,
    [Kod2] nvarchar(250) NULL,
    [Kod3] nvarchar(250) NULL,
    [Kod4] nvarchar(250) NULL,
    [Kod5] nvarchar(250) NULL,
    [CariAdres] nvarchar(250) NULL,
    [VergiDairesi] nvarchar(250) NULL,
    [VergiNumarasi] nvarchar(250) NULL,
    [TcKimlikNo] nvarchar(250) NULL,
    [Faks] nvarchar(250) NULL,
    [IskontoOrani] decimal(18, 4) NULL DEFAULT 0,
    [VadeGunu] int NULL DEFAULT 0,
    [Acik1] nvarchar(250) NULL,
    [Acik2] nvarchar(250) NULL,
    [Acik3] nvarchar(250) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [Email] nvarchar(250) NULL,
    [PlasiyerKodu] nvarchar(250) NULL,
    [Web] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [FiyatKodu] nvarchar(250) NULL,
    [SatisFiyatAlani] nvarchar(250) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [DovizliCari] bit NOT NULL DEFAULT 0,
    [DovizTipi] int NULL DEFAULT 0,
    [PostaKodu] nvarchar(250) NULL
)
GO
CREATE TABLE [dbo].[CariGrupKodu] (
    [GrupKodu] nvarchar(250) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[CariRaporKod1] (
    [GrupKodu] nvarchar(250) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[CariRaporKod2] (
    [GrupKodu] nvarchar(250) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[CariRaporKod3] (
    [GrupKodu] nvarchar(250) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[CariRaporKod4] (
    [GrupKodu] nvarchar(250) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[CariRaporKod5] (
    [GrupKodu] nvarchar(250) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Plasiyer] (
    [PlasiyerKodu] nvarchar(20) NOT NULL PRIMARY KEY,
    [PlasiyerAciklama] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ServisDurumlari] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Durum] nvarchar(100) NOT NULL,
    [Gorunurluk] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ServisBelgeleri] (
    [ServisId] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [Donem] int NOT NULL,
    [BelgeNo] nvarchar(20) NULL,
    [Tarih] datetime NULL,
    [TeslimTarihi] datetime NULL,
    [Durumu] nvarchar(50) NULL,
    [CariKodu] nvarchar(50) NOT NULL,
    [PlasiyerKodu] nvarchar(20) NULL,
    [TeslimAlanKisi] nvarchar(100) NULL,
    [TeslimAlanTelefon] nvarchar(30) NULL
)
GO
CREATE TABLE [dbo].[ServisBelgeKalemleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ServisId] int NOT NULL,
    [UrunModeli] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[RezervasyonAyar] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StokKodu] nvarchar(50) NOT NULL
)
GO
CREATE TABLE [dbo].[RezervasyonAyarDetay] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RezervasyonAyarId] bigint NOT NULL,
    [BaslangicZaman] datetime NOT NULL,
    [BitisZaman] datetime NOT NULL,
    [Kapasite] int NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Bilet] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StokKodu] nvarchar(50) NOT NULL,
    [BaslangicTarihi] datetime NOT NULL,
    [Adet] int NOT NULL DEFAULT 1,
    [Aktif] bit NOT NULL DEFAULT 1,
    [BiletGuid] uniqueidentifier NULL,
    [BelgeNo] nvarchar(250) NULL,
    [BitisTarihi] datetime NULL,
    [AboneMi] bit NOT NULL DEFAULT 0,
    [Gecis] int NULL DEFAULT 0,
    [Kalan] int NULL DEFAULT 0,
    [KayitYapan] nvarchar(250) NULL,
    [KayitTarihi] datetime NULL,
    [AboneAdiSoyadi] nvarchar(250) NULL,
    [AboneTelefon] nvarchar(250) NULL,
    [AboneEmail] nvarchar(250) NULL,
    [BiletTutar] decimal(18, 4) NULL DEFAULT 0,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [StokHareketId] int NULL DEFAULT 0,
    [TcpIp] nvarchar(250) NULL,
    [Relation] nvarchar(1) NULL
)
GO
CREATE TABLE [dbo].[Kasa] (
    [KasaKodu] nvarchar(50) NOT NULL,
    [KasaAdi] nvarchar(100) NULL,
    [SonDevirTarihi] datetime NULL,
    [SonDevirTutari] decimal(18, 4) NULL DEFAULT 0,
    [DovizliKasa] bit NULL DEFAULT 0,
    [DovizTipi] int NULL DEFAULT 0,
    [DovizDegerTipi] int NULL DEFAULT 0,
    [DovizDevirTutari] decimal(18, 4) NULL DEFAULT 0,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    PRIMARY KEY ([KasaKodu])
)
GO
CREATE TABLE [dbo].[KasaHareket] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KasaKodu] nvarchar(100) NULL,
    [Tarih] datetime NULL,
    [FisNo] nvarchar(100) NULL,
    [GCKod] nvarchar(1) NULL,
    [Tip] nvarchar(1) NULL,
    [Kod] nvarchar(100) NULL,
    [Aciklama] nvarchar(250) NULL,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [DovizTip] int NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [Zaman] datetime NULL,
    [EntegreKey] nvarchar(100) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL
)
GO
CREATE TABLE [dbo].[CariHareket] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CariKodu] nvarchar(100) NULL,
    [Tarih] datetime NULL,
    [VadeTarihi] datetime NULL,
    [BelgeNo] nvarchar(100) NULL,
    [Aciklama] nvarchar(250) NULL,
    [Borc] decimal(18, 4) NULL DEFAULT 0,
    [Alacak] decimal(18, 4) NULL DEFAULT 0,
    [Bakiye] AS (CAST([Borc] - [Alacak] AS decimal(19, 4))),
    [HareketTuru] nvarchar(1) NULL,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [OdemeKodu] nvarchar(100) NULL,
    [DovizTuru] tinyint NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Puan] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[BankaHesapHareket] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [HesapKodu] nvarchar(100) NULL,
    [Tarih] datetime NULL,
    [VadeTarihi] datetime NULL,
    [BorcAlacak] nvarchar(1) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [PlasiyerKodu] nvarchar(100) NULL,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [DovizTipi] int NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [Aciklama] nvarchar(250) NULL,
    [BelgeNo] nvarchar(100) NULL,
    [HareketTipi] int NULL DEFAULT 0,
    [HareketTuru] int NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [ReferansNo] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[HizliTahsilat] (
    [GirisCikisKod] nvarchar(1) NULL,
    [FisNo] nvarchar(100) NULL,
    [Tarih] datetime NULL,
    [CariKodu] nvarchar(100) NULL,
    [ToplamTutar] decimal(18, 4) NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [KayitAciklama] nvarchar(250) NULL,
    [BelgeNo] nvarchar(100) NULL,
    [Aktarildi] bit NULL DEFAULT 0,
    [ExtraAlfaNumeric1] nvarchar(100) NULL,
    [ExtraAlfaNumeric2] nvarchar(100) NULL,
    [ExtraNumeric1] real NOT NULL DEFAULT 0,
    [ExtraNumeric2] real NOT NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Cek] (
    [CekNo] nvarchar(100) NULL,
    [CekSeri] nvarchar(100) NULL,
    [GirisTarihi] datetime NULL,
    [VadeTarihi] datetime NULL,
    [OdemeTarihi] datetime NULL,
    [CikisTarihi] datetime NULL,
    [VerenKod] nvarchar(100) NULL,
    [VerilenKod] nvarchar(100) NULL,
    [AsilBorclu] nvarchar(100) NULL,
    [AsilCiro] nvarchar(1) NOT NULL DEFAULT ' ',
    [SonDurum] nvarchar(1) NULL,
    [Yeri] nvarchar(1) NULL,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [AlindiBodroNo] nvarchar(100) NULL,
    [VerildiBodroNo] nvarchar(100) NULL,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [CekIl] nvarchar(100) NULL,
    [CekIlce] nvarchar(100) NULL,
    [CekSube] nvarchar(100) NULL,
    [Iban] nvarchar(100) NULL,
    [Aciklama1] nvarchar(250) NULL,
    [Aciklama2] nvarchar(250) NULL,
    [Aciklama3] nvarchar(250) NULL,
    [HizliTahsilatFisNo] nvarchar(100) NULL,
    [VerildiHizliTahsilatNo] nvarchar(100) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Senet] (
    [SenetNo] nvarchar(100) NULL,
    [SenetSeri] nvarchar(100) NULL,
    [GirisTarihi] datetime NULL,
    [VadeTarihi] datetime NULL,
    [OdemeTarihi] datetime NULL,
    [CikisTarihi] datetime NULL,
    [VerenKod] nvarchar(100) NULL,
    [VerilenKod] nvarchar(100) NULL,
    [AsilBorclu] nvarchar(100) NULL,
    [AsilCiro] nvarchar(1) NOT NULL DEFAULT ' ',
    [SonDurum] nvarchar(1) NULL,
    [Yeri] nvarchar(1) NULL,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [AlindiBodroNo] nvarchar(100) NULL,
    [VerildiBodroNo] nvarchar(100) NULL,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [SenetIl] nvarchar(100) NULL,
    [SenetIlce] nvarchar(100) NULL,
    [SenetSube] nvarchar(100) NULL,
    [Iban] nvarchar(100) NULL,
    [Aciklama1] nvarchar(250) NULL,
    [Aciklama2] nvarchar(250) NULL,
    [Aciklama3] nvarchar(250) NULL,
    [HizliTahsilatFisNo] nvarchar(100) NULL,
    [VerildiHizliTahsilatNo] nvarchar(100) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[BorcCek] (
    [CekNo] nvarchar(100) NULL,
    [SeriNo] nvarchar(100) NULL,
    [CikisTarihi] datetime NULL,
    [VadeTarihi] datetime NULL,
    [OdemeTarihi] datetime NULL,
    [VerildiBodroNo] nvarchar(100) NULL,
    [CekBanka] nvarchar(100) NULL,
    [HesapNo] nvarchar(100) NULL,
    [Iban] nvarchar(100) NULL,
    [Yeri] nvarchar(1) NULL,
    [SonDurum] nvarchar(1) NULL,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [VerilenKodu] nvarchar(100) NULL,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [Aciklama1] nvarchar(250) NULL,
    [Aciklama2] nvarchar(250) NULL,
    [Aciklama3] nvarchar(250) NULL,
    [HizliTahsilatFisNo] nvarchar(100) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[BorcSenet] (
    [SenetNo] nvarchar(100) NULL,
    [SenetYeri] nvarchar(100) NULL,
    [CikisTarihi] datetime NULL,
    [VadeTarihi] datetime NULL,
    [OdemeTarihi] datetime NULL,
    [VerildiBodroNo] nvarchar(100) NULL,
    [Yeri] nvarchar(1) NULL,
    [SonDurum] nvarchar(1) NULL,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [VerilenKodu] nvarchar(100) NULL,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [Aciklama1] nvarchar(250) NULL,
    [Aciklama2] nvarchar(250) NULL,
    [Aciklama3] nvarchar(250) NULL,
    [HizliTahsilatFisNo] nvarchar(100) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Banka] (
    [BankaKodu] nvarchar(50) NOT NULL,
    [BankaAdi] nvarchar(100) NULL,
    [WebAdres] nvarchar(100) NULL,
    [Durum] bit NULL DEFAULT 0,
    [Aktarildi] bit NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    PRIMARY KEY ([BankaKodu])
)
GO
CREATE TABLE [dbo].[BankaSube] (
    [BankaKodu] nvarchar(50) NOT NULL,
    [HesSubeKodu] nvarchar(50) NOT NULL,
    [HesSubeAdi] nvarchar(100) NULL,
    [UlkeKodu] nvarchar(100) NULL,
    [Adres] nvarchar(250) NULL,
    [SehirKodu] nvarchar(100) NULL,
    [Ilce] nvarchar(100) NULL,
    [Telefon] nvarchar(100) NULL,
    [Faks] nvarchar(100) NULL,
    [Aciklama1] nvarchar(250) NULL,
    [Aciklama2] nvarchar(250) NULL,
    [Aciklama3] nvarchar(250) NULL,
    [Durum] bit NULL DEFAULT 0,
    [Ilgili] nvarchar(100) NULL,
    [Aktarildi] bit NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    PRIMARY KEY ([BankaKodu], [HesSubeKodu])
)
GO
CREATE TABLE [dbo].[BankaHesap] (
    [HesapKodu] nvarchar(50) NOT NULL,
    [Aciklama] nvarchar(250) NULL,
    [BankaKodu] nvarchar(100) NULL,
    [HesSubeKodu] nvarchar(100) NULL,
    [BankaHesapNo] nvarchar(100) NULL,
    [HesapTipi] int NULL DEFAULT 0,
    [Durum] bit NULL DEFAULT 0,
    [Kilit] bit NULL DEFAULT 0,
    [BagliHesapKodu] nvarchar(100) NULL,
    [Iban] nvarchar(100) NULL,
    [DovizliHesap] bit NULL DEFAULT 0,
    [DovizTipi] int NULL DEFAULT 0,
    [SanalPos] bit NULL DEFAULT 0,
    [MuhasebeKodu] nvarchar(100) NULL,
    [YazarkasaIndex] int NULL DEFAULT 0,
    [YazarkasaBankId] nvarchar(100) NULL,
    [Aktarildi] bit NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    PRIMARY KEY ([HesapKodu])
)
GO
CREATE TABLE [dbo].[SubeBankaHesapHaricTutulacak] (
    [HesapKodu] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[GiderHareket] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Donem] int NULL DEFAULT 0,
    [GiderDonemAy] int NULL DEFAULT 0,
    [GiderDonem] nvarchar(100) NULL,
    [GiderKodu] nvarchar(100) NULL,
    [Tarih] datetime NULL,
    [FisNo] nvarchar(100) NULL,
    [AlacakliTipi] nvarchar(1) NULL,
    [AlacakliKodu] nvarchar(100) NULL,
    [BorcluTipi] nvarchar(1) NULL,
    [BorcluKodu] nvarchar(100) NULL,
    [KdvOran] decimal(18, 4) NULL DEFAULT 0,
    [KdvHaricTutar] decimal(18, 4) NULL DEFAULT 0,
    [KdvTutar] decimal(18, 4) NULL DEFAULT 0,
    [KdvDahilTutar] decimal(18, 4) NULL DEFAULT 0,
    [Aciklama] nvarchar(250) NULL,
    [EkAlan] nvarchar(250) NULL,
    [DovizTipi] int NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [DovizKur] decimal(18, 4) NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(100) NULL,
    [ProjeKodu] nvarchar(100) NULL,
    [MuhasebeEntegreKey] uniqueidentifier NULL,
    [Aktarildi] bit NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[GiderKarti] (
    [GiderKodu] nvarchar(50) NOT NULL,
    [GiderIsmi] nvarchar(100) NULL,
    PRIMARY KEY ([GiderKodu])
)
GO
CREATE TABLE [dbo].[DovizIsim] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Birim] int NULL DEFAULT 0,
    [Isim] nvarchar(100) NULL,
    [ErpId] int NULL DEFAULT 0,
    [DovizSimge] nvarchar(100) NULL,
    [Aktarildi] bit NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(100) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[DovizKur] (
    [DovizIsimId] int NULL DEFAULT 0,
    [Tarih] datetime NULL,
    [DovizAlis] decimal(18, 4) NULL DEFAULT 0,
    [DovizSatis] decimal(18, 4) NULL DEFAULT 0,
    [EffAlis] decimal(18, 4) NULL DEFAULT 0,
    [EffSatis] decimal(18, 4) NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Proje] (
    [ProjeKodu] nvarchar(50) NOT NULL,
    [ProjeAciklama] nvarchar(100) NULL,
    PRIMARY KEY ([ProjeKodu])
)
GO
CREATE TABLE [dbo].[StokKarti] (
    [PluNo] int IDENTITY(1,1) NOT NULL,
    [StokKodu] nvarchar(35) NOT NULL PRIMARY KEY,
    [StokAdi] nvarchar(200) NULL,
    [GrupKodu] nvarchar(200) NULL,
    [Kod1] nvarchar(200) NULL,
    [Kod2] nvarchar(200) NULL,
    [Kod3] nvarchar(200) NULL,
    [Kod4] nvarchar(200) NULL,
    [Kod5] nvarchar(200) NULL,
    [OlcuBirim1] nvarchar(200) NULL,
    [OlcuBirim2] nvarchar(200) NULL,
    [OlcuBirim3] nvarchar(200) NULL,
    [Pay1] decimal(18, 4) NOT NULL DEFAULT 0,
    [Payda1] decimal(18, 4) NOT NULL DEFAULT 0,
    [Pay2] decimal(18, 4) NOT NULL DEFAULT 0,
    [Payda2] decimal(18, 4) NOT NULL DEFAULT 0,
    [AzemiStok] decimal(18, 4) NOT NULL DEFAULT 0,
    [AsgariStok] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisFiyat1] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisFiyat2] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisFiyat3] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisFiyat4] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisDovizTipi] tinyint NOT NULL DEFAULT 0,
    [SatisDovizFiyat] decimal(18, 4) NOT NULL DEFAULT 0,
    [AlisDovizTipi] tinyint NOT NULL DEFAULT 0,
    [AlisDovizFiyat] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisKdvOran] decimal(18, 4) NOT NULL DEFAULT 0,
    [AlisKdvOran] decimal(18, 4) NOT NULL DEFAULT 0,
    [DepoKodu] smallint NULL,
    [Barkod1] nvarchar(200) NULL,
    [Barkod2] nvarchar(200) NULL,
    [Barkod3] nvarchar(200) NULL,
    [AlisFiyat1] decimal(18, 4) NOT NULL DEFAULT 0,
    [AlisFiyat2] decimal(18, 4) NOT NULL DEFAULT 0,
    [AlisFiyat3] decimal(18, 4) NOT NULL DEFAULT 0,
    [AlisFiyat4] decimal(18, 4) NOT NULL DEFAULT 0,
    [GirisSeri] nvarchar(1) NULL,
    [CikisSeri] nvarchar(1) NULL,
    [SeriBakiye] nvarchar(1) NULL,
    [SeriMiktar] nvarchar(1) NULL,
    [Tartili] bit NOT NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [YazarkasaAktarildi] bit NOT NULL DEFAULT 0,
    [Sira] int NULL DEFAULT 0,
    [BiletMi] bit NOT NULL DEFAULT 0,
    [BiletTipi] nvarchar(1) NULL,
    [BiletGecisCarpan] int NULL DEFAULT 0,
    [RiskAdedi] int NULL DEFAULT 0,
    [RiskSuresi] int NULL DEFAULT 0,
    [EksiBakiyeKisit] decimal(18, 4) NOT NULL DEFAULT 0,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [UreticiKodu] nvarchar(200) NULL,
    [YazarkasaDepartman] int NULL DEFAULT 0,
    [ToptanSatisKdvOrani] decimal(18, 4) NOT NULL DEFAULT 0,
    [ToptanAlisKdvOrani] decimal(18, 4) NOT NULL DEFAULT 0,
    [KarmaKoli] bit NOT NULL DEFAULT 0,
    [Puan] int NULL DEFAULT 0,
    [Aktif] bit NOT NULL DEFAULT 1,
    [Tipi] nvarchar(1) NULL,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokKartiEk] (
    [StokKodu] nvarchar(200) NULL,
    [KullaniciTanimliAlfaSaha1] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha2] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha3] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha4] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha5] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha6] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha7] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha8] nvarchar(250) NULL,
    [KullaniciTanimliAlfaSaha9] nvarchar(250) NULL,
    [KullaniciTanimliNumericSaha1] float NULL,
    [KullaniciTanimliNumericSaha2] float NULL,
    [KullaniciTanimliNumericSaha3] float NULL,
    [KullaniciTanimliNumericSaha4] float NULL,
    [KullaniciTanimliNumericSaha5] float NULL,
    [KullaniciTanimliNumericSaha6] float NULL,
    [KullaniciTanimliNumericSaha7] float NULL,
    [KullaniciTanimliNumericSaha8] float NULL,
    [KullaniciTanimliNumericSaha9] float NULL,
    [GTIP] nvarchar(200) NULL,
    [Mensei] nvarchar(200) NULL,
    [VadeGunu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokHareket] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StokKodu] nvarchar(200) NULL,
    [GcKod] nvarchar(200) NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [DepoKodu] smallint NULL,
    [Onay] bit NOT NULL DEFAULT 1,
    [Tarih] datetime NULL,
    [FisNo] nvarchar(200) NULL,
    [CariKod] nvarchar(200) NULL,
    [NetFiyat] decimal(18, 4) NULL DEFAULT 0,
    [BrutFiyat] decimal(18, 4) NULL DEFAULT 0,
    [Kdv] decimal(18, 4) NULL DEFAULT 0,
    [Aciklama] nvarchar(250) NULL,
    [Iskonto1] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto2] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto3] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto4] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto5] decimal(18, 4) NULL DEFAULT 0,
    [Iskonto6] decimal(18, 4) NULL DEFAULT 0,
    [MalFazlasi] decimal(18, 4) NULL DEFAULT 0,
    [DovizTipi] int NULL DEFAULT 0,
    [DovizFiyat] decimal(18, 4) NULL DEFAULT 0,
    [DovizKur] decimal(18, 4) NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(250) NULL,
    [EkAlan] nvarchar(250) NULL,
    [EkAlan2] nvarchar(250) NULL,
    [Tip] nvarchar(1) NULL,
    [BelgeTipi] nvarchar(1) NULL,
    [OlcuBirim] tinyint NULL DEFAULT 0,
    [FaturaTip] nvarchar(3) NULL,
    [GidenDepo] int NULL DEFAULT 0,
    [IrsaliyeNo] nvarchar(250) NULL,
    [IrsaliyeTarihi] datetime NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [Red] bit NOT NULL DEFAULT 0,
    [KampanyaKodu] nvarchar(250) NULL,
    [VergiMuafiyet] nvarchar(250) NULL,
    [TeslimTarihi] datetime NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [SiparisHareketId] int NULL,
    [FiyatKodu] nvarchar(250) NULL,
    [Puan] int NULL DEFAULT 0,
    [BiletSeansId] bigint NULL,
    [RezervasyonTarih] datetime NULL,
    [KoliStokId] int NULL,
    [KoliStokKodu] nvarchar(250) NULL,
    [VadeGunu] int NULL DEFAULT 0,
    [TevkifatKodu] nvarchar(250) NULL,
    [TevkifatOrani] decimal(18, 4) NULL DEFAULT 0,
    [TevkifatTutari] decimal(18, 4) NULL DEFAULT 0,
    [Donem] int NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [ErpId] int NULL
)
GO
CREATE TABLE [dbo].[Barkodlar] (
    [StokKodu] nvarchar(200) NULL,
    [Barkod] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[SubeStokHaricTutulacak] (
    [StokKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokDepo] (
    [DepoKodu] smallint NOT NULL,
    [DepoAdi] nvarchar(200) NULL,
    [DepoKilit] bit NOT NULL DEFAULT 0,
    [EksiBakiye] bit NOT NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokGrupKodu] (
    [GrupKodu] nvarchar(200) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokRaporKod1] (
    [GrupKodu] nvarchar(200) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokRaporKod2] (
    [GrupKodu] nvarchar(200) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokRaporKod3] (
    [GrupKodu] nvarchar(200) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokRaporKod4] (
    [GrupKodu] nvarchar(200) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokRaporKod5] (
    [GrupKodu] nvarchar(200) NOT NULL PRIMARY KEY,
    [GrupAciklama] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeStokGrupKoduHaricTutulacak] (
    [GrupKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeStokKod1HaricTutulacak] (
    [GrupKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeStokKod2HaricTutulacak] (
    [GrupKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeStokKod3HaricTutulacak] (
    [GrupKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeStokKod4HaricTutulacak] (
    [GrupKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeStokKod5HaricTutulacak] (
    [GrupKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[FiyatListesi] (
    [FiyatKodu] nvarchar(200) NULL,
    [StokKodu] nvarchar(200) NULL,
    [DovizTipi] nvarchar(200) NULL,
    [Fiyat1] decimal(18, 4) NOT NULL DEFAULT 0,
    [Fiyat2] decimal(18, 4) NOT NULL DEFAULT 0,
    [Fiyat3] decimal(18, 4) NOT NULL DEFAULT 0,
    [Fiyat4] decimal(18, 4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[FiyatListesiTanim] (
    [Kodu] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [ListeTipi] nvarchar(1) NULL,
    [BaslangicTarihi] datetime NULL,
    [BitisTarihi] datetime NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeFiyatHaricTutulacak] (
    [FiyatKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokResimleri] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StokKodu] nvarchar(200) NULL,
    [ResimYolu] nvarchar(350) NULL,
    [ResimAdi] nvarchar(200) NULL,
    [ResimBoyutu] int NULL DEFAULT 0,
    [Varsayilan] bit NOT NULL DEFAULT 0,
    [Sira] int NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[Sayim] (
    [SayimKodu] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [StokKodu] nvarchar(200) NULL,
    [DepoKodu] smallint NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [MaliyetFiyat] decimal(18, 4) NOT NULL DEFAULT 0,
    [Aciklama] nvarchar(200) NULL,
    [Tarih] datetime NULL,
    [SayimAciklama] nvarchar(200) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokSeri] (
    [SeriNo] nvarchar(200) NULL,
    [GCKod] nvarchar(1) NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [StokHareketId] int NULL DEFAULT 0,
    [Tarih] datetime NULL,
    [Aciklama1] nvarchar(200) NULL,
    [StokKodu] nvarchar(200) NULL,
    [SonKullanmaTarihi] datetime NULL,
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Aciklama2] nvarchar(250) NULL,
    [Aciklama3] nvarchar(250) NULL,
    [DepoKodu] smallint NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[StokCariEslestir] (
    [StokKodu] nvarchar(200) NOT NULL,
    [CariKodu] nvarchar(200) NOT NULL,
    [Fiyat] decimal(18, 4) NOT NULL DEFAULT 0,
    [Limit] int NOT NULL DEFAULT 0,
    [Aktif] bit NOT NULL DEFAULT 1,
    [Donem] int NULL DEFAULT 0,
    PRIMARY KEY ([StokKodu], [CariKodu])
)
GO
CREATE TABLE [dbo].[Recete] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StokKodu] nvarchar(200) NULL,
    [MamulMu] bit NOT NULL DEFAULT 0,
    [BilesenMi] bit NOT NULL DEFAULT 0,
    [OtoRecete] bit NOT NULL DEFAULT 0,
    [FormulToplami] decimal(18, 4) NOT NULL DEFAULT 0,
    [OlcuBirim] int NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [AltKirilim] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ReceteBilesen] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MamulKodu] nvarchar(200) NULL,
    [HammaddeKodu] nvarchar(200) NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [OlcuBirim] int NULL DEFAULT 0,
    [OpersayonNo] int NULL DEFAULT 0,
    [Aciklama] nvarchar(200) NULL,
    [StokMaliyet] nvarchar(200) NULL,
    [MiktarSabitle] nvarchar(200) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(200) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(200) NULL,
    [MamulAltKirilim] nvarchar(200) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [Donem] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Fatura] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FaturaTip] nvarchar(3) NULL,
    [FaturaNo] nvarchar(250) NULL,
    [CariKodu] nvarchar(250) NULL,
    [Tarih] datetime NULL,
    [Tipi] int NULL DEFAULT 0,
    [BrutTutar] decimal(18, 4) NULL DEFAULT 0,
    [SatirIskontoTutar] decimal(18, 4) NULL DEFAULT 0,
    [MalFazlasiIskontoTutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto1Tutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto2Tutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto3Tutar] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto1Oran] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto2Oran] decimal(18, 4) NULL DEFAULT 0,
    [GenelIskonto3Oran] decimal(18, 4) NULL DEFAULT 0,
    [Kdv] decimal(18, 4) NULL DEFAULT 0,
    [Aciklama] nvarchar(250) NULL,
    [OdemeGunu] int NULL DEFAULT 0,
    [OdemeTarihi] datetime NULL,
    [KdvDahilMi] bit NOT NULL DEFAULT 0,
    [FaturaKalemAdedi] int NULL DEFAULT 0,
    [TeslimTarihi] datetime NULL,
    [GenelToplam] decimal(18, 4) NULL DEFAULT 0,
    [TevkifatTutar] decimal(18, 4) NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(250) NULL,
    [DovizTip] tinyint NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [KasaKodu] nvarchar(250) NULL,
    [ProjeKodu] nvarchar(250) NULL,
    [FiyatTarihi] datetime NULL,
    [GibFaturaNo] nvarchar(250) NULL,
    [ErpBelgeNo] nvarchar(250) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [ZId] int NULL,
    [IadeFaturaId] int NULL,
    [IptalTarih] datetime NULL,
    [IptalFaturaNo] nvarchar(250) NULL,
    [FisMi] bit NOT NULL DEFAULT 0,
    [InternetSatisi] bit NOT NULL DEFAULT 0,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0,
    [SubelerArasiTransfer] bit NOT NULL DEFAULT 0,
    [GidenSubeKodu] int NULL,
    [FiyatKodu] nvarchar(250) NULL,
    [ToplamPuan] int NULL DEFAULT 0,
    [Islem] bit NOT NULL DEFAULT 0,
    [Donem] int NULL
)
GO
CREATE TABLE [dbo].[FaturaEk] (
    [FaturaId] int NULL DEFAULT 0,
    [EkAciklama1] nvarchar(250) NULL,
    [EkAciklama2] nvarchar(250) NULL,
    [EkAciklama3] nvarchar(250) NULL,
    [EkAciklama4] nvarchar(250) NULL,
    [EkAciklama5] nvarchar(250) NULL,
    [EkAciklama6] nvarchar(250) NULL,
    [EkAciklama7] nvarchar(250) NULL,
    [EkAciklama8] nvarchar(250) NULL,
    [EkAciklama9] nvarchar(250) NULL,
    [EkAciklama10] nvarchar(250) NULL,
    [EFaturaNo] nvarchar(250) NULL,
    [EFaturaUUID] uniqueidentifier NULL,
    [StatusCode] int NULL,
    [StatusDescription] nvarchar(250) NULL,
    [IsEFatura] bit NOT NULL DEFAULT 0,
    [OdemeSekli] int NULL,
    [OdemeSekliAciklama] nvarchar(250) NULL,
    [InternetSiteKodu] nvarchar(250) NULL,
    [KargoFirmaKodu] nvarchar(250) NULL,
    [YazarKasaSicilNo] nvarchar(250) NULL,
    [YazarKasaZNo] int NULL,
    [YazarkasaBilgiFisNo] int NULL
)
GO
CREATE TABLE [dbo].[Tahsilat] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SozlesmeKodu] nvarchar(250) NULL,
    [TaksitSayisi] int NULL DEFAULT 0,
    [DovizTip] tinyint NULL DEFAULT 0,
    [DovizTutar] decimal(18, 4) NULL DEFAULT 0,
    [Kur] decimal(18, 4) NULL DEFAULT 0,
    [Tutar] decimal(18, 4) NULL DEFAULT 0,
    [KartNo] nvarchar(250) NULL,
    [ProjeKodu] nvarchar(250) NULL,
    [PlasiyerKodu] nvarchar(250) NULL,
    [Aciklama] nvarchar(250) NULL,
    [KasaKodu] nvarchar(250) NULL,
    [FaturaId] int NULL DEFAULT 0,
    [SiparisId] int NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(250) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(250) NULL,
    [Iptal] bit NOT NULL DEFAULT 0,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[CariKartiEk] (
    [CariKodu] nvarchar(250) NULL,
    [KVKKTipi] int NULL,
    [KVKKBelgeNo] nvarchar(250) NULL
)
GO
CREATE TABLE [dbo].[CariRiskBilgisi] (
    [CariKodu] nvarchar(250) NULL,
    [SiparisRiskKontrol] bit NOT NULL DEFAULT 0,
    [IrsaliyeRiskKontrol] bit NOT NULL DEFAULT 0,
    [FaturaRiskKontrol] bit NOT NULL DEFAULT 0,
    [RiskLimiti] decimal(18, 4) NULL DEFAULT 0,
    [Teminati] decimal(18, 4) NULL DEFAULT 0,
    [CariHareketBakiyeRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [TeminatRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [SenetAsilRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [SenetCiroRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [CekAsilRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [CekCiroRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [SiparisRiskOrani] decimal(18, 4) NULL DEFAULT 0,
    [IrsaliyeRiskOrani] decimal(18, 4) NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariHaricTutulacak] (
    [CariKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariGrupKoduHaricTutulacak] (
    [GrupKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariKod1HaricTutulacak] (
    [GrupKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariKod2HaricTutulacak] (
    [GrupKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariKod3HaricTutulacak] (
    [GrupKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariKod4HaricTutulacak] (
    [GrupKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[SubeCariKod5HaricTutulacak] (
    [GrupKodu] nvarchar(250) NULL,
    [SirketKodu] int NULL DEFAULT 0,
    [SubeKodu] int NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[EFaturaMukellef] (
    [IDENTIFIER] nvarchar(250) NULL,
    [TITLE] nvarchar(250) NULL,
    [ALIAS] nvarchar(250) NULL,
    [TYPE] nvarchar(250) NULL
)
GO
CREATE TABLE [dbo].[EIrsaliyeMukellef] (
    [vkntckn] nvarchar(250) NULL,
    [name] nvarchar(250) NULL,
    [alias] nvarchar(250) NULL,
    [type] nvarchar(250) NULL
)
GO
CREATE TABLE [dbo].[EmaarOracleDefaultMapping] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BooksId] int NOT NULL DEFAULT 0,
    [Company] nvarchar(50) NULL,
    [CompanyDescription] nvarchar(200) NULL,
    [Lob] nvarchar(50) NULL,
    [LobDescription] nvarchar(200) NULL,
    [CostCenter] nvarchar(50) NULL,
    [CostCenterDescription] nvarchar(200) NULL,
    [ProjectCode] nvarchar(50) NULL,
    [ProjectCodeDescription] nvarchar(200) NULL,
    [Feature1] nvarchar(50) NULL,
    [Feature1Description] nvarchar(200) NULL,
    [Feature2] nvarchar(50) NULL,
    [Feature2Description] nvarchar(200) NULL,
    [EFaturaSeri] nvarchar(10) NULL,
    [EArsivSeri] nvarchar(10) NULL,
    [EFaturaNumara] int NOT NULL DEFAULT 0,
    [EArsivNumara] int NOT NULL DEFAULT 0,
    [EFaturaVarMi] bit NOT NULL DEFAULT 0,
    [EArsivVarMi] bit NOT NULL DEFAULT 0,
    [EFaturaInternetSeri] nvarchar(10) NULL,
    [EArsivInternetSeri] nvarchar(10) NULL,
    [SatisMaliyetKumulatif] bit NOT NULL DEFAULT 0,
    [EFaturaAcikSeri] nvarchar(10) NULL,
    [EArsivAcikSeri] nvarchar(10) NULL,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL
)
GO
-- Connect: channel (marketplace, web shop, third-party API) settings, their orders and the B2C catalogue.
CREATE TABLE [dbo].[ConnectApiAyarlari] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Tip] int NOT NULL DEFAULT 0,
    [PlatformId] int NOT NULL,
    [DukkanAdi] nvarchar(200) NULL,
    [PlatformInfo] nvarchar(max) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ConnectSiparis] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisNo] nvarchar(100) NULL,
    [SiparisTarihi] datetime NULL,
    [MusteriIsim] nvarchar(200) NULL,
    [MusteriEmail] nvarchar(200) NULL,
    [VergiNumarasi] nvarchar(20) NULL,
    [TcKimlikNo] nvarchar(20) NULL,
    [ToplamIskonto] decimal(18, 4) NOT NULL DEFAULT 0,
    [Toplam] decimal(18, 4) NOT NULL DEFAULT 0,
    [ParaBirimi] nvarchar(10) NULL,
    [TeslimTarihi] datetime NULL,
    [TicariFatura] bit NOT NULL DEFAULT 0,
    [OdemeTipi] nvarchar(50) NULL,
    [Durum] int NOT NULL DEFAULT 0,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL
)
GO
CREATE TABLE [dbo].[ConnectSiparisEk] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisId] bigint NOT NULL,
    [Platform] int NOT NULL DEFAULT 0,
    [PlatformApiId] int NOT NULL DEFAULT 0,
    [PlatformSiparisNo] nvarchar(100) NULL,
    [PlatformDurum] nvarchar(100) NULL,
    [KargoTakipKodu] nvarchar(100) NULL,
    [KargoTakipLinki] nvarchar(500) NULL,
    [KargoGonderiKodu] nvarchar(100) NULL,
    [KargoAdi] nvarchar(100) NULL,
    [FaturaLinki] nvarchar(500) NULL,
    [Hediye] bit NOT NULL DEFAULT 0,
    [Aciklama] nvarchar(max) NULL,
    [KargoApiId] int NULL,
    [KargoStatus] nvarchar(10) NULL,
    [Faturalandi] bit NOT NULL DEFAULT 0,
    [FaturaNo] nvarchar(50) NULL,
    [FaturaAciklama] nvarchar(max) NULL,
    [KargoUcreti] decimal(18, 4) NOT NULL DEFAULT 0,
    [KargoOdemeTipi] nvarchar(50) NULL,
    [KargoUcretiSatici] decimal(18, 4) NOT NULL DEFAULT 0,
    [KargoUcretiSaticiIndirim] decimal(18, 4) NOT NULL DEFAULT 0,
    [KargoUcretiAliciIndirim] decimal(18, 4) NOT NULL DEFAULT 0,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [ErpBelgeNo] nvarchar(50) NULL,
    [ErpHataMesaj] nvarchar(max) NULL,
    [PaymentInfo] nvarchar(200) NULL,
    [CouponCodes] nvarchar(200) NULL,
    [AppTalimat] bit NOT NULL DEFAULT 0,
    [CariKodu] nvarchar(35) NULL,
    [OdemeTarihi] date NULL,
    [Komisyon] decimal(18, 4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectSiparisKalemleri] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisId] bigint NOT NULL,
    [ResimLink] nvarchar(500) NULL,
    [UrunKodu] nvarchar(100) NULL,
    [StokKodu] nvarchar(35) NULL,
    [Barkod] nvarchar(100) NULL,
    [UrunAdi] nvarchar(300) NULL,
    [Miktar] int NOT NULL DEFAULT 0,
    [IptalMiktar] int NOT NULL DEFAULT 0,
    [Fiyat] decimal(18, 4) NOT NULL DEFAULT 0,
    [Tutar] decimal(18, 4) NOT NULL DEFAULT 0,
    [Iskonto] decimal(18, 4) NOT NULL DEFAULT 0,
    [ParaBirimi] nvarchar(10) NULL,
    [Kdv] decimal(18, 4) NOT NULL DEFAULT 0,
    [Durum] int NOT NULL DEFAULT 0,
    [PlatformSatirId] nvarchar(100) NULL,
    [PlatformStatus] nvarchar(100) NULL,
    [PaketNo] nvarchar(100) NULL,
    [IptalTarihi] datetime NULL,
    [IptalEden] nvarchar(100) NULL,
    [IptalSebebi] nvarchar(500) NULL,
    [KuponIndirimi] decimal(18, 4) NOT NULL DEFAULT 0,
    [Komisyon] decimal(18, 4) NOT NULL DEFAULT 0,
    [IlanLinki] nvarchar(500) NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL
)
GO
CREATE TABLE [dbo].[ConnectSiparisTeslimatAdres] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisId] bigint NOT NULL,
    [Adi] nvarchar(100) NULL,
    [Soyadi] nvarchar(100) NULL,
    [AdiSoyadi] nvarchar(200) NULL,
    [Firma] nvarchar(200) NULL,
    [Adres1] nvarchar(500) NULL,
    [Adres2] nvarchar(500) NULL,
    [TamAdres] nvarchar(1000) NULL,
    [Mahalle] nvarchar(100) NULL,
    [Ilce] nvarchar(100) NULL,
    [Sehir] nvarchar(100) NULL,
    [PostaKodu] nvarchar(20) NULL,
    [UlkeKodu] nvarchar(10) NULL,
    [Telefon] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ConnectSiparisFaturaAdres] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisId] bigint NOT NULL,
    [Adi] nvarchar(100) NULL,
    [Soyadi] nvarchar(100) NULL,
    [AdiSoyadi] nvarchar(200) NULL,
    [Firma] nvarchar(200) NULL,
    [Adres1] nvarchar(500) NULL,
    [Adres2] nvarchar(500) NULL,
    [TamAdres] nvarchar(1000) NULL,
    [Mahalle] nvarchar(100) NULL,
    [Ilce] nvarchar(100) NULL,
    [Sehir] nvarchar(100) NULL,
    [PostaKodu] nvarchar(20) NULL,
    [UlkeKodu] nvarchar(10) NULL,
    [Telefon] nvarchar(50) NULL,
    [VergiDairesi] nvarchar(100) NULL,
    [VergiNumarasi] nvarchar(20) NULL
)
GO
CREATE TABLE [dbo].[ConnectPlasiyerEslestir] (
    [PlatformApiId] int NOT NULL,
    [PlasiyerKodu] nvarchar(35) NULL
)
GO
CREATE TABLE [dbo].[ConnectProjeEslestir] (
    [PlatformApiId] int NOT NULL,
    [ProjeKodu] nvarchar(35) NULL
)
GO
CREATE TABLE [dbo].[ConnectPlatformCariEslestir] (
    [PlatformApiId] int NOT NULL,
    [CariKodu] nvarchar(35) NULL
)
GO
CREATE TABLE [dbo].[ConnectKargoCariEslestir] (
    [PlatformApiId] int NOT NULL,
    [CariKodu] nvarchar(35) NULL,
    [StokKodu] nvarchar(35) NULL,
    [HizmetBedeliNakit] nvarchar(35) NULL,
    [HizmetBedeliKredi] nvarchar(35) NULL
)
GO
CREATE TABLE [dbo].[ConnectSiparisKalemKodEslestir] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisStokKodu] nvarchar(100) NOT NULL,
    [StokKodu] nvarchar(35) NOT NULL
)
GO
CREATE TABLE [dbo].[ConnectMarkalar] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MarkaAdi] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ConnectKategoriler] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KategoriAdi] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ConnectMarkaEslestir] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MarkaId] int NOT NULL,
    [Platform] int NOT NULL,
    [PlatformMarkaId] nvarchar(100) NULL,
    [PlatformMarkaAdi] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ConnectKategoriEslestir] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [KategoriId] int NOT NULL,
    [Platform] int NOT NULL,
    [PlatformKategoriId] nvarchar(100) NULL,
    [PlatformKategoriAdi] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ConnectUrunler] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NULL,
    [StokKodu] nvarchar(35) NOT NULL,
    [UrunAdi] nvarchar(300) NULL,
    [KategoriId] int NULL,
    [MarkaId] int NULL,
    [Cinsiyet] nvarchar(50) NULL,
    [ListeFiyati] decimal(18, 4) NULL,
    [SatisFiyati] decimal(18, 4) NULL,
    [Resim1] nvarchar(500) NULL,
    [Resim5] nvarchar(500) NULL,
    [Desi] decimal(18, 4) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [Secenekli] bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectUrunVaryasyonlar] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NOT NULL,
    [VaryasyonKodu] nvarchar(35) NOT NULL,
    [VaryasyonAdi] nvarchar(300) NULL,
    [SatisFiyati] decimal(18, 4) NOT NULL DEFAULT 0,
    [Resim1] nvarchar(500) NULL,
    [Resim2] nvarchar(500) NULL,
    [Resim3] nvarchar(500) NULL,
    [Resim4] nvarchar(500) NULL,
    [Resim5] nvarchar(500) NULL,
    [Sira] int NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectUrunResimler] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NOT NULL,
    [Sira] int NOT NULL DEFAULT 0,
    [Resim] nvarchar(500) NULL
)
GO
CREATE TABLE [dbo].[ConnectUrunEtiketler] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NOT NULL,
    [Etiket] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[ConnectUrunAciklama] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NOT NULL,
    [Aciklama] nvarchar(max) NULL
)
GO
CREATE TABLE [dbo].[ConnectUrunPlatform] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NOT NULL,
    [Platform] int NOT NULL,
    [Yayin] bit NOT NULL DEFAULT 0,
    [ListeFiyati] decimal(18, 4) NOT NULL DEFAULT 0,
    [SatisFiyati] decimal(18, 4) NOT NULL DEFAULT 0,
    [DusulecekMiktar] int NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectUrunAttributes] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UrunId] bigint NOT NULL,
    [VaryasyonId] bigint NULL,
    [Platform] int NOT NULL,
    [KategoriId] int NOT NULL,
    [NameId] nvarchar(100) NULL,
    [Name] nvarchar(200) NULL,
    [ValueId] nvarchar(100) NULL,
    [Value] nvarchar(200) NULL,
    [Required] bit NOT NULL DEFAULT 0,
    [AllowCustom] bit NOT NULL DEFAULT 0,
    [Sira] int NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectUrunPlatformEslestir] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PlatformId] int NOT NULL,
    [UrunId] bigint NOT NULL,
    [VaryasyonId] bigint NULL,
    [PlatformStockCode] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[ConnectVaryasyonPlatformFiyat] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [VaryasyonId] bigint NOT NULL,
    [Platform] int NOT NULL,
    [SatisFiyati] decimal(18, 4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectPlatformMuhasebeKodEslestir] (
    [PlatformApiId] int NOT NULL,
    [MuhasebeHesapKodu] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ConnectDepoEslestir] (
    [PlatformApiId] int NOT NULL,
    [DepoKodu] int NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[ConnectTahsilatEslestir] (
    [PlatformApiId] int NOT NULL,
    [SozlesmeKodu] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ConnectFaturaSerileri] (
    [PlatformApiId] int NOT NULL,
    [EFaturaSeri] nvarchar(10) NULL,
    [EArsivSeri] nvarchar(10) NULL,
    [EIrsaliyeSeri] nvarchar(10) NULL,
    [DatSeri] nvarchar(10) NULL,
    [NormalSeri] nvarchar(10) NULL
)
GO
-- Where each description field of an invoice made from a channel order takes its text from.
CREATE TABLE [dbo].[ConnectFaturaAciklamalari] (
    [FaturaAciklama] nvarchar(200) NULL,
    [Aciklama1] nvarchar(200) NULL,
    [Aciklama2] nvarchar(200) NULL,
    [Aciklama3] nvarchar(200) NULL,
    [Aciklama4] nvarchar(200) NULL,
    [Aciklama5] nvarchar(200) NULL,
    [Aciklama6] nvarchar(200) NULL,
    [Aciklama7] nvarchar(200) NULL,
    [Aciklama8] nvarchar(200) NULL,
    [Aciklama9] nvarchar(200) NULL,
    [Aciklama10] nvarchar(200) NULL,
    [Aciklama11] nvarchar(200) NULL,
    [Aciklama12] nvarchar(200) NULL,
    [Aciklama13] nvarchar(200) NULL,
    [Aciklama14] nvarchar(200) NULL,
    [Aciklama15] nvarchar(200) NULL,
    [Aciklama16] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[ConnectSettings] (
    [SettingKey] nvarchar(100) NOT NULL,
    [SettingValue] nvarchar(200) NULL
)
GO
-- Depo: picking lists, packages of orders and their serials.
CREATE TABLE [dbo].[SiparisToplama] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Donem] int NULL,
    [BelgeNo] nvarchar(50) NULL,
    [Tarih] datetime NULL,
    [PlasiyerKodu] nvarchar(35) NULL,
    [ProjeKodu] nvarchar(35) NULL,
    [Durum] int NOT NULL DEFAULT 0,
    [Aciklama] nvarchar(500) NULL,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[SiparisToplamaHareket] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SiparisToplamaId] bigint NOT NULL,
    [SiparisId] bigint NOT NULL,
    [SiparisTipi] nvarchar(1) NULL,
    [SiparisNo] nvarchar(100) NULL,
    [StokKodu] nvarchar(35) NULL,
    [Aciklama] nvarchar(300) NULL,
    [DepoKodu] int NOT NULL DEFAULT 0,
    [PlasiyerKodu] nvarchar(35) NULL,
    [SiparisMiktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [ToplananMiktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [ToplamaTarihi] datetime NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[SiparisToplamaHareketSeri] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ToplamaHareketId] bigint NOT NULL,
    [SeriNo] nvarchar(200) NULL,
    [StokKodu] nvarchar(35) NULL,
    [Tarih] datetime NULL,
    [Aciklama1] nvarchar(200) NULL,
    [Aciklama2] nvarchar(200) NULL,
    [Aciklama3] nvarchar(200) NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [GCKod] nvarchar(1) NULL,
    [SonKullanmaTarihi] datetime NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [DepoKodu] int NOT NULL DEFAULT 0,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[SiparisPaket] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Donem] int NULL,
    [Tarih] datetime NULL,
    [SiparisTipi] nvarchar(1) NULL,
    [SiparisId] bigint NOT NULL,
    [PaketStokKodu] nvarchar(35) NULL,
    [Aciklama] nvarchar(300) NULL,
    [PlasiyerKodu] nvarchar(35) NULL,
    [ProjeKodu] nvarchar(35) NULL,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[SiparisPaketIcerik] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PaketId] bigint NOT NULL,
    [StokKodu] nvarchar(35) NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [Aciklama] nvarchar(300) NULL,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL,
    [DuzeltmeTarihi] datetime NULL,
    [DuzeltmeYapan] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[SiparisPaketIcerikSeri] (
    [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PaketIcerikId] bigint NOT NULL,
    [SeriNo] nvarchar(200) NULL,
    [StokKodu] nvarchar(35) NULL,
    [Tarih] datetime NULL,
    [Aciklama1] nvarchar(200) NULL,
    [Aciklama2] nvarchar(200) NULL,
    [Aciklama3] nvarchar(200) NULL,
    [Miktar] decimal(18, 4) NOT NULL DEFAULT 0,
    [GCKod] nvarchar(1) NULL,
    [SonKullanmaTarihi] datetime NULL,
    [Aktarildi] bit NOT NULL DEFAULT 0,
    [DepoKodu] int NOT NULL DEFAULT 0,
    [SirketKodu] int NULL,
    [SubeKodu] int NULL,
    [KayitTarihi] datetime NULL,
    [KayitYapan] nvarchar(50) NULL
)
GO
-- Print designs (layouts) per document type and branch.
CREATE TABLE [dbo].[Dizayn] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DizaynAdi] nvarchar(100) NULL,
    [DizaynTipi] nvarchar(100) NULL,
    [Aciklama] nvarchar(300) NULL,
    [Dizayn] nvarchar(max) NULL,
    [DizaynYolu] nvarchar(500) NULL,
    [YaziciAdi] nvarchar(200) NULL,
    [BaskiOnizleme] bit NOT NULL DEFAULT 0,
    [EntegratorDizayn] bit NOT NULL DEFAULT 0,
    [KopyaSayisi] smallint NOT NULL DEFAULT 1,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL
)
GO
-- Places: city, district, area and neighbourhood lists.
CREATE TABLE [dbo].[Sehir] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UlkeKodu] nvarchar(10) NULL,
    [Sehir] nvarchar(100) NULL,
    [PlakaNo] int NULL,
    [TelefonKodu] nvarchar(10) NULL
)
GO
CREATE TABLE [dbo].[Ilce] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SehirId] int NOT NULL,
    [Ilce] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[Semt] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IlceId] int NOT NULL,
    [Semt] nvarchar(100) NULL
)
GO
CREATE TABLE [dbo].[MahalleKoy] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SemtId] int NOT NULL,
    [MahalleKoy] nvarchar(200) NULL,
    [PostaKodu] int NULL
)
GO
-- The serial numbers of a document's lines, comma separated, for its printed form
-- (FaturaController.FaturaUrunSerileri and the print designs).
CREATE FUNCTION [dbo].[FuncSeriDizayn] (@FaturaNo nvarchar(15), @FaturaTip nvarchar(3))
RETURNS nvarchar(max)
AS
BEGIN
    RETURN (SUBSTRING((SELECT ', ' + StokSeri.SeriNo AS [text()]
                       FROM StokSeri INNER JOIN StokHareket ON StokSeri.StokHareketId = StokHareket.Id
                       WHERE StokHareket.FisNo = @FaturaNo AND StokHareket.FaturaTip = @FaturaTip
                       ORDER BY StokSeri.Id
                       FOR XML PATH('')), 3, 4000))
END
GO
-- A line's unit price after its six line discounts and the document's three general discounts,
-- each taken on what the one before left (the order FaturaController.HesaplamalariYap uses).
CREATE FUNCTION [dbo].[IskontoDusulmusFiyatHesapla] (@NetFiyat decimal(18, 6), @Iskonto1 decimal(18, 6), @Iskonto2 decimal(18, 6),
    @Iskonto3 decimal(18, 6), @Iskonto4 decimal(18, 6), @Iskonto5 decimal(18, 6), @Iskonto6 decimal(18, 6),
    @GenelIskonto1 decimal(18, 6), @GenelIskonto2 decimal(18, 6), @GenelIskonto3 decimal(18, 6))
RETURNS decimal(18, 6)
AS
BEGIN
    RETURN (CAST(@NetFiyat * (1 - @Iskonto1 / 100) * (1 - @Iskonto2 / 100) * (1 - @Iskonto3 / 100) * (1 - @Iskonto4 / 100)
        * (1 - @Iskonto5 / 100) * (1 - @Iskonto6 / 100) * (1 - @GenelIskonto1 / 100) * (1 - @GenelIskonto2 / 100) * (1 - @GenelIskonto3 / 100) AS decimal(18, 6)))
END
GO
-- The sales channel of a web-shop setting (the order list's shop label for platform 105): the
-- SalesChannelName member of its PlatformInfo JSON.
CREATE FUNCTION [dbo].[GetSalesChannelName] (@PlatformInfo nvarchar(max))
RETURNS nvarchar(200)
AS
BEGIN
    RETURN (JSON_VALUE(@PlatformInfo, '$.SalesChannelName'))
END
GO
-- User reports: the T-SQL of each report (RaporQuery), who sees it, and the branches and users it is hidden from.
CREATE TABLE [dbo].[KullaniciRaporlari] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RaporAdi] nvarchar(200) NULL,
    [Aktif] bit NOT NULL DEFAULT 1,
    [RaporQuery] nvarchar(max) NULL,
    [PivotForm] bit NOT NULL DEFAULT 0,
    [SirketKodu] int NOT NULL DEFAULT -1,
    [SubeKodu] int NOT NULL DEFAULT -1,
    [KullaniciKodu] nvarchar(50) NOT NULL DEFAULT '-1'
)
GO
CREATE TABLE [dbo].[SubeRaporHaricTutulacak] (
    [RaporId] int NOT NULL,
    [SirketKodu] int NOT NULL,
    [SubeKodu] int NOT NULL
)
GO
CREATE TABLE [dbo].[RaporKullaniciHaricTutulacak] (
    [RaporId] int NOT NULL,
    [KullaniciAdi] nvarchar(50) NOT NULL
)
GO
-- Aging of a customer's credits (Alacak): each credit movement and what of it is still open once the
-- customer's debits (Borc) have closed the oldest credits first.
CREATE FUNCTION [dbo].[tblFuncAlacakYaslandirma] (@CariKodu nvarchar(100))
RETURNS TABLE
AS
RETURN (
    SELECT TARIH, BELGE_NO, VADE_TARIHI, ACIKLAMA, BELGE_TUTAR,
        CASE WHEN KUMULATIF - BELGE_TUTAR >= KAPANAN THEN BELGE_TUTAR ELSE KUMULATIF - KAPANAN END AS TUTAR
    FROM (SELECT h.Tarih AS TARIH, h.BelgeNo AS BELGE_NO, ISNULL(h.VadeTarihi, h.Tarih) AS VADE_TARIHI, h.Aciklama AS ACIKLAMA, h.Alacak AS BELGE_TUTAR,
              SUM(h.Alacak) OVER (ORDER BY h.Tarih, h.Id) AS KUMULATIF,
              (SELECT ISNULL(SUM(b.Borc), 0) FROM CariHareket b WHERE b.CariKodu = @CariKodu) AS KAPANAN
          FROM CariHareket h WHERE h.CariKodu = @CariKodu AND h.Alacak > 0) AS A
    WHERE KUMULATIF > KAPANAN
)
GO
-- Aging of a customer's debits (Borc), the mirror of tblFuncAlacakYaslandirma.
CREATE FUNCTION [dbo].[tblFuncBorcYaslandirma] (@CariKodu nvarchar(100))
RETURNS TABLE
AS
RETURN (
    SELECT TARIH, BELGE_NO, VADE_TARIHI, ACIKLAMA, BELGE_TUTAR,
        CASE WHEN KUMULATIF - BELGE_TUTAR >= KAPANAN THEN BELGE_TUTAR ELSE KUMULATIF - KAPANAN END AS TUTAR
    FROM (SELECT h.Tarih AS TARIH, h.BelgeNo AS BELGE_NO, ISNULL(h.VadeTarihi, h.Tarih) AS VADE_TARIHI, h.Aciklama AS ACIKLAMA, h.Borc AS BELGE_TUTAR,
              SUM(h.Borc) OVER (ORDER BY h.Tarih, h.Id) AS KUMULATIF,
              (SELECT ISNULL(SUM(a.Alacak), 0) FROM CariHareket a WHERE a.CariKodu = @CariKodu) AS KAPANAN
          FROM CariHareket h WHERE h.CariKodu = @CariKodu AND h.Borc > 0) AS B
    WHERE KUMULATIF > KAPANAN
)
GO
-- The printed form of a document (api/rapor/{token}/RaporPDF): the document (Data1), its lines (Data2), the
-- column that joins them (Data3), and the layout file, named after the report.
CREATE PROCEDURE [dbo].[RaporPDF]
    @RaporId nvarchar(50), @SirketKodu nvarchar(10), @SubeKodu nvarchar(10), @PlasiyerKodu nvarchar(35), @CariKodu nvarchar(35),
    @StokKodu nvarchar(35), @DepoKodu nvarchar(10), @BaslamaTarihi nvarchar(30), @BitisTarihi nvarchar(30), @BelgeTip nvarchar(3),
    @BelgeNo nvarchar(50), @DizaynDosyaAdi nvarchar(255) OUTPUT
AS
BEGIN
    SET @DizaynDosyaAdi = 'Rapor' + @RaporId + '.repx'
    SELECT F.FaturaNo, F.Tarih, F.CariKodu, C.CariIsim, F.GenelToplam
    FROM Fatura F LEFT JOIN CariKarti C ON C.CariKodu = F.CariKodu
    WHERE F.FaturaTip = @BelgeTip AND F.FaturaNo = @BelgeNo AND F.SirketKodu = @SirketKodu AND F.SubeKodu = @SubeKodu
    SELECT H.FisNo AS FaturaNo, H.StokKodu, S.StokAdi, H.Miktar, H.NetFiyat
    FROM StokHareket H LEFT JOIN StokKarti S ON S.StokKodu = H.StokKodu
    WHERE H.FaturaTip = @BelgeTip AND H.FisNo = @BelgeNo AND H.SirketKodu = @SirketKodu AND H.SubeKodu = @SubeKodu
    SELECT FaturaNo FROM Fatura WHERE 1 = 0
END
GO
