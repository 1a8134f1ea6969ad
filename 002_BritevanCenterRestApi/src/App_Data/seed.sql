-- What a new installation needs: one company, branch and period, the administrator (user name
-- admin, password Yonetici.2026, stored as Helper.ToSifrele gives it), and the modules that the
-- permission checks name.
INSERT INTO [dbo].[Sirket] ([SirketKodu], [FirmaAdi], [UlkeKodu], [MerkezMi], [Aktif]) VALUES (1, N'Merkez Şirket', N'TR', 1, 1)
GO
INSERT INTO [dbo].[Sube] ([SirketKodu], [SubeKodu], [SubeAdi], [UlkeKodu], [MerkezMi], [Aktif]) VALUES (1, 1, N'Merkez Şube', N'TR', 1, 1)
GO
INSERT INTO [dbo].[Donem] ([SirketKodu], [SubeKodu], [Donem], [Kilit]) VALUES (1, 1, 2026, 0)
GO
INSERT INTO [dbo].[Kullanicilar] ([KullaniciAdi], [AdiSoyadi], [Sifre], [Admin], [Aktif], [SirketKodu], [SubeKodu], [Email]) VALUES (N'admin', N'Yönetici', N'9WFA1egxMusx6yJnn9KFTQ==', 1, 1, 1, 1, N'admin@localhost')
GO
INSERT INTO [dbo].[Modul] ([ParentId], [Child]) VALUES
    (0, N'Alış Faturası'),
    (0, N'Alış İrsaliyesi'),
    (0, N'Ayarlar'),
    (0, N'Banka Hesap Tanımla'),
    (0, N'Banka Tanımla'),
    (0, N'Banka Şube Tanımla'),
    (0, N'Biletler'),
    (0, N'Cari Genel Borç/Alacak Raporu'),
    (0, N'Cari Hareket Raporu'),
    (0, N'Connect Api Ayarları'),
    (0, N'Connect Siparişler'),
    (0, N'Dashboard'),
    (0, N'Depo Tanımlama'),
    (0, N'Depolar arası transfer'),
    (0, N'Döviz Kur'),
    (0, N'Döviz İsim'),
    (0, N'Fiyat Gör'),
    (0, N'Gider Fişi'),
    (0, N'Hızlı Tahsilat'),
    (0, N'Kasa Hareketleri'),
    (0, N'Kasa Tanımla'),
    (0, N'Kullanıcı İşlemleri'),
    (0, N'Müşteri Siparişi'),
    (0, N'Paket Icerik'),
    (0, N'Paket Listesi'),
    (0, N'Paketleme Detay'),
    (0, N'Paketleme Listesi'),
    (0, N'Raporlar'),
    (0, N'Resim Yöneticisi'),
    (0, N'Reçete'),
    (0, N'Satıcı Siparişi'),
    (0, N'Satış Faturası'),
    (0, N'Satış İrsaliyesi'),
    (0, N'Sayım'),
    (0, N'Seri Listesi'),
    (0, N'Servis Listesi'),
    (0, N'Stok Hareket Raporu'),
    (0, N'Stok Hareketleri'),
    (0, N'Stok Kart'),
    (0, N'Stok Seri Kayıtları'),
    (0, N'Stok kod-1'),
    (0, N'Stok kod-2'),
    (0, N'Stok kod-3'),
    (0, N'Stok kod-4'),
    (0, N'Stok kod-5'),
    (0, N'Stok kodları'),
    (0, N'Toplama Listesi')
GO
-- The branch's general, sales and e-invoice settings (all defaults), which the cash, expense and
-- document jobs read.
INSERT INTO [dbo].[GenelParametreler] ([SirketKodu], [SubeKodu]) VALUES (1, 1)
GO
INSERT INTO [dbo].[SatisParametreleri] ([SirketKodu], [SubeKodu]) VALUES (1, 1)
GO
INSERT INTO [dbo].[EFaturaParametreleri] ([SirketKodu], [SubeKodu]) VALUES (1, 1)
GO
-- The address stock images are served from (the program's own uploads folder); change it where the program runs elsewhere.
INSERT INTO [dbo].[OzelParametreler] ([GrupKodu], [Anahtar], [Deger]) VALUES (N'RESIMSITEPATH', N'http://127.0.0.1:8080/uploads', N'')
