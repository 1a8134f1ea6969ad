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
    [SubeKodu] int NULL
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
    [EkAciklama7] nvarchar(200) NULL
)
GO
CREATE TABLE [dbo].[SiparisHareket] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FisNo] nvarchar(15) NULL,
    [StokKodu] nvarchar(35) NULL,
    [Miktar] decimal(18, 4) NULL,
    [EkAlan2] nvarchar(50) NULL,
    [Tarih] datetime NULL
)
GO
