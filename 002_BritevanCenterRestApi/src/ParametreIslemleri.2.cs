/*
 * Reads company and branch settings from SQL Server tables and copies them into model objects for
 * the rest of the API. Each method creates its own MsSQLDatabase and puts the codes into a
 * Hashtable as named parameters. It then runs one SELECT with the NOLOCK hint and maps the columns
 * by name with Convert calls. The single-record readers map only the first row and return null
 * when no row comes back, while the list readers return one entry per row. Every method catches
 * any exception and returns null. The class has no fields, so no state is shared and the methods
 * can be called in any order.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Britevan.Center.RestApi
{
    /// <summary>
    /// Bütün sistemdeki Parametre çekme işlemlerini içeren sınıf
    /// </summary>
    public class ParametreIslemleri
    {
        /// <summary>
        /// GenelParametreler tablosunu okuyan metot
        /// </summary>
        public GenelParametreler GenelParametreOku(int sirketKodu, int subeKodu)
        {
            // Starts as an empty model. It is returned only if a row is found and every column
            // converts; otherwise it is replaced with null below.
            var modelBilgileri = new GenelParametreler();
            try
            {
                // A new database helper is created on each call, so no connection or other state
                // is kept between methods of this class.
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                // Parameter keys carry the @ prefix and must match the placeholders in the query
                // text, because the query and this table are passed to GetDataTable together.
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                // WITH(NOLOCK) reads without taking shared locks, so a row that another
                // transaction is changing can come back with uncommitted values. The query has no
                // ORDER BY, so if a company and branch pair has several rows, the query does not
                // fix which one comes first.
                string qry = "SELECT * FROM GenelParametreler WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                var tablo = _msSqlDatabase.GetDataTable(qry, ht);
                // A missing row is not raised as an error. The method returns null, which is the
                // same result the catch block gives on a failure.
                if (tablo.Rows.Count > 0)
                {
                    // Only row 0 is mapped, and any further rows for the same company and branch
                    // are ignored. The query uses SELECT *, so every column named below must exist
                    // in the table; a missing one makes the DataRow lookup throw ArgumentException
                    // and the method returns null.
                    var dr = tablo.Rows[0];
                    // Convert.ToInt32 and Convert.ToBoolean throw on DBNull, while
                    // Convert.ToString returns an empty string for it. So a NULL in any integer or
                    // bit column read here makes the whole read return null, but a NULL text
                    // column just becomes "".
                    modelBilgileri.Id = Convert.ToInt32(dr["Id"]);

                    // Convert.ToBoolean accepts a bit value, a number (non-zero is true) or the
                    // text "True"/"False" in any letter case. Other text throws and nulls the
                    // result.
                    modelBilgileri.PlasiyerUygulamasi = Convert.ToBoolean(dr["PlasiyerUygulamasi"]);
                    modelBilgileri.ProjeUygulamasi = Convert.ToBoolean(dr["ProjeUygulamasi"]);
                    // The cost system and the three decimal-place counts are copied as plain
                    // integers, and their range is not checked here.
                    modelBilgileri.MaliyetSistemi = Convert.ToInt32(dr["MaliyetSistemi"]);
                    modelBilgileri.MiktarOndalik = Convert.ToInt32(dr["MiktarOndalik"]);
                    modelBilgileri.FiyatOndalik = Convert.ToInt32(dr["FiyatOndalik"]);
                    modelBilgileri.TutarOndalik = Convert.ToInt32(dr["TutarOndalik"]);
                    modelBilgileri.DepoUygulamasi = Convert.ToBoolean(dr["DepoUygulamasi"]);
                    modelBilgileri.VarsayilanDepo = Convert.ToInt32(dr["VarsayilanDepo"]);
                    modelBilgileri.DepoErpSubesiMi = Convert.ToBoolean(dr["DepoErpSubesiMi"]);
                    // The column name KapaliFaturalarCariyeIslensin differs from the property name
                    // KapaliFaturalarCariHareketlerineIslensin. A rename on either side has to
                    // keep this pairing by hand.
                    modelBilgileri.KapaliFaturalarCariHareketlerineIslensin = Convert.ToBoolean(dr["KapaliFaturalarCariyeIslensin"]);
                    modelBilgileri.SatisFiyat1Aciklama = Convert.ToString(dr["SatisFiyat1Aciklama"]);
                    modelBilgileri.SatisFiyat2Aciklama = Convert.ToString(dr["SatisFiyat2Aciklama"]);
                    modelBilgileri.SatisFiyat3Aciklama = Convert.ToString(dr["SatisFiyat3Aciklama"]);
                    modelBilgileri.SatisFiyat4Aciklama = Convert.ToString(dr["SatisFiyat4Aciklama"]);
                    modelBilgileri.AlisFiyat1Aciklama = Convert.ToString(dr["AlisFiyat1Aciklama"]);
                    modelBilgileri.AlisFiyat2Aciklama = Convert.ToString(dr["AlisFiyat2Aciklama"]);
                    modelBilgileri.AlisFiyat3Aciklama = Convert.ToString(dr["AlisFiyat3Aciklama"]);
                    modelBilgileri.AlisFiyat4Aciklama = Convert.ToString(dr["AlisFiyat4Aciklama"]);
                    modelBilgileri.SiparislerCariyeIslensin = Convert.ToBoolean(dr["SiparislerCariyeIslensin"]);
                    modelBilgileri.OzelFiyatSistemi = Convert.ToBoolean(dr["OzelFiyatSistemi"]);
                    modelBilgileri.KullanicilarSifreYenilesin = Convert.ToBoolean(dr["KullanicilarSifreYenilesin"]);
                    modelBilgileri.SifreYenilemeAralik = Convert.ToInt32(dr["SifreYenilemeAralik"]);
                    modelBilgileri.SmtpSunucu = Convert.ToString(dr["SmtpSunucu"]);
                    // This is the only column in this method with a fallback. It is read as text
                    // first, so a NULL or empty value gives 25 instead of throwing. For example,
                    // NULL becomes "" and yields 25, and "587" yields 587. Text that is not a
                    // number still throws and nulls the whole result.
                    modelBilgileri.SmtpPort = !string.IsNullOrEmpty(Convert.ToString(dr["SmtpPort"])) ? Convert.ToInt32(dr["SmtpPort"]) : 25;
                    modelBilgileri.SmtpGuvenlik = Convert.ToString(dr["SmtpGuvenlik"]);
                    modelBilgileri.EmailAdres = Convert.ToString(dr["EmailAdres"]);
                    modelBilgileri.EmailSifre = Convert.ToString(dr["EmailSifre"]);
                    // The column name contains a non-ASCII letter. The lookup succeeds only if the
                    // table column is spelled with exactly the same character; otherwise it throws
                    // and the method returns null.
                    modelBilgileri.GönderilecekEmailAdresleri = Convert.ToString(dr["GönderilecekEmailAdresleri"]);
                    modelBilgileri.CariKartiKullaniciTanimliSahaKullanilsinMi = Convert.ToBoolean(dr["CariKartiKullaniciTanimliSahaKullanilsinMi"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha1 = Convert.ToString(dr["CariKartiAlfaSayisalSaha1"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha2 = Convert.ToString(dr["CariKartiAlfaSayisalSaha2"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha3 = Convert.ToString(dr["CariKartiAlfaSayisalSaha3"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha4 = Convert.ToString(dr["CariKartiAlfaSayisalSaha4"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha5 = Convert.ToString(dr["CariKartiAlfaSayisalSaha5"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha6 = Convert.ToString(dr["CariKartiAlfaSayisalSaha6"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha7 = Convert.ToString(dr["CariKartiAlfaSayisalSaha7"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha8 = Convert.ToString(dr["CariKartiAlfaSayisalSaha8"]);
                    modelBilgileri.CariKartiAlfaSayisalSaha9 = Convert.ToString(dr["CariKartiAlfaSayisalSaha9"]);
                    modelBilgileri.CariKartiSayisalSaha1 = Convert.ToString(dr["CariKartiSayisalSaha1"]);
                    modelBilgileri.CariKartiSayisalSaha2 = Convert.ToString(dr["CariKartiSayisalSaha2"]);
                    modelBilgileri.CariKartiSayisalSaha3 = Convert.ToString(dr["CariKartiSayisalSaha3"]);
                    modelBilgileri.CariKartiSayisalSaha4 = Convert.ToString(dr["CariKartiSayisalSaha4"]);
                    modelBilgileri.CariKartiSayisalSaha5 = Convert.ToString(dr["CariKartiSayisalSaha5"]);
                    modelBilgileri.CariKartiSayisalSaha6 = Convert.ToString(dr["CariKartiSayisalSaha6"]);
                    modelBilgileri.CariKartiSayisalSaha7 = Convert.ToString(dr["CariKartiSayisalSaha7"]);
                    modelBilgileri.CariKartiSayisalSaha8 = Convert.ToString(dr["CariKartiSayisalSaha8"]);
                    modelBilgileri.CariKartiSayisalSaha9 = Convert.ToString(dr["CariKartiSayisalSaha9"]);
                    modelBilgileri.ServisUygulamasiVarMi = Convert.ToBoolean(dr["ServisUygulamasiVarMi"]);
                    modelBilgileri.VardiyaUygulamasiVarMi = Convert.ToBoolean(dr["VardiyaUygulamasiVarMi"]);
                    modelBilgileri.StokKartiKullaniciTanimliSahaKullanilsinMi = Convert.ToBoolean(dr["StokKartiKullaniciTanimliSahaKullanilsinMi"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha1 = Convert.ToString(dr["StokKartiAlfaSayisalSaha1"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha2 = Convert.ToString(dr["StokKartiAlfaSayisalSaha2"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha3 = Convert.ToString(dr["StokKartiAlfaSayisalSaha3"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha4 = Convert.ToString(dr["StokKartiAlfaSayisalSaha4"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha5 = Convert.ToString(dr["StokKartiAlfaSayisalSaha5"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha6 = Convert.ToString(dr["StokKartiAlfaSayisalSaha6"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha7 = Convert.ToString(dr["StokKartiAlfaSayisalSaha7"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha8 = Convert.ToString(dr["StokKartiAlfaSayisalSaha8"]);
                    modelBilgileri.StokKartiAlfaSayisalSaha9 = Convert.ToString(dr["StokKartiAlfaSayisalSaha9"]);
                    modelBilgileri.StokKartiSayisalSaha1 = Convert.ToString(dr["StokKartiSayisalSaha1"]);
                    modelBilgileri.StokKartiSayisalSaha2 = Convert.ToString(dr["StokKartiSayisalSaha2"]);
                    modelBilgileri.StokKartiSayisalSaha3 = Convert.ToString(dr["StokKartiSayisalSaha3"]);
                    modelBilgileri.StokKartiSayisalSaha4 = Convert.ToString(dr["StokKartiSayisalSaha4"]);
                    modelBilgileri.StokKartiSayisalSaha5 = Convert.ToString(dr["StokKartiSayisalSaha5"]);
                    modelBilgileri.StokKartiSayisalSaha6 = Convert.ToString(dr["StokKartiSayisalSaha6"]);
                    modelBilgileri.StokKartiSayisalSaha7 = Convert.ToString(dr["StokKartiSayisalSaha7"]);
                    modelBilgileri.StokKartiSayisalSaha8 = Convert.ToString(dr["StokKartiSayisalSaha8"]);
                    modelBilgileri.StokKartiSayisalSaha9 = Convert.ToString(dr["StokKartiSayisalSaha9"]);
                    modelBilgileri.KVKKUygulansin = Convert.ToBoolean(dr["KVKKUygulansin"]);
                    modelBilgileri.KVKKBelgenoSadeceBarkod = Convert.ToBoolean(dr["KVKKBelgenoSadeceBarkod"]);
                    modelBilgileri.KVKKVerileriniSifrele = Convert.ToBoolean(dr["KVKKVerileriniSifrele"]);
                    modelBilgileri.KVKKSeri = Convert.ToString(dr["KVKKSeri"]);
                    modelBilgileri.ETTKSeri = Convert.ToString(dr["ETTKSeri"]);
                    modelBilgileri.KullaniciRaporRead = Convert.ToBoolean(dr["KullaniciRaporRead"]);
                    modelBilgileri.DinamikDepo = Convert.ToBoolean(dr["DinamikDepo"]);
                    modelBilgileri.VarsayilanDepoHucre = Convert.ToString(dr["VarsayilanDepoHucre"]);
                    modelBilgileri.KVKKZorunluMu = Convert.ToBoolean(dr["KVKKZorunluMu"]);
                    modelBilgileri.SmsSaglayici = Convert.ToString(dr["SmsSaglayici"]);
                    modelBilgileri.SmsKullaniciAdi = Convert.ToString(dr["SmsKullaniciAdi"]);
                    modelBilgileri.SmsSifre = Convert.ToString(dr["SmsSifre"]);
                    modelBilgileri.SmsBaslik = Convert.ToString(dr["SmsBaslik"]);
                    modelBilgileri.SayimKoduKullanilsin = Convert.ToBoolean(dr["SayimKoduKullanilsin"]);
                    modelBilgileri.VarsayilanFiyatListesi = Convert.ToString(dr["VarsayilanFiyatListesi"]);
                    
                }
                else
                {
                    // There is no default settings object, so callers must check for null.
                    modelBilgileri = null;
                }

            }
            catch (Exception ex)
            {
                // The exception is discarded, so the caller sees a missing column, a NULL in a
                // typed column and a connection error all as the same null result.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// SatisParametreleri tablosunu okuyan metot
        /// </summary>
        public SatisParametre SatisParametreOku(int sirketKodu, int subeKodu)
        {
            // Follows the same pattern as GenelParametreOku: the new model is kept only if a row
            // is found and all of its columns convert.
            var modelBilgileri = new SatisParametre();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                // Filters on both company and branch, so each branch has its own sales settings
                // row and the first match is used.
                string qry = "SELECT * FROM SatisParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                var tablo = _msSqlDatabase.GetDataTable(qry, ht);
                if (tablo.Rows.Count > 0)
                {
                    // As above, only the first row is mapped, and every column named below must be
                    // present in the SELECT * result or the lookup throws.
                    var dr = tablo.Rows[0];
                    modelBilgileri.Id = Convert.ToInt32(dr["Id"]);
                    modelBilgileri.MalCikisindaEksiBakiyeGosterilsin = Convert.ToBoolean(dr["MalCikisindaEksiBakiyeGosterilsin"]);
                    modelBilgileri.EksiBakiyedeIslemDurdurulsun = Convert.ToBoolean(dr["EksiBakiyedeIslemDurdurulsun"]);
                    modelBilgileri.FarkliBirimlerdenMalCikisiYapilsin = Convert.ToBoolean(dr["FarkliBirimlerdenMalCikisiYapilsin"]);
                    modelBilgileri.UretimOtomatikOlsun = Convert.ToBoolean(dr["UretimOtomatikOlsun"]);
                    modelBilgileri.IrsaliyeFaturadaFiyatDegismesin = Convert.ToBoolean(dr["IrsaliyeFaturadaFiyatDegismesin"]);
                    modelBilgileri.DovizTakibiYapilsin = Convert.ToBoolean(dr["DovizTakibiYapilsin"]);
                    modelBilgileri.DovizTipi = Convert.ToInt32(dr["DovizTipi"]);
                    modelBilgileri.MalFazlasiIskontosuUygulansin = Convert.ToBoolean(dr["MalFazlasiIskontosuUygulansin"]);
                    modelBilgileri.MalBaziIskontosuUygulansin = Convert.ToBoolean(dr["MalBaziIskontosuUygulansin"]);
                    modelBilgileri.IskontoKademe = Convert.ToInt32(dr["IskontoKademe"]);
                    modelBilgileri.GenelIskonto1 = Convert.ToBoolean(dr["GenelIskonto1"]);
                    modelBilgileri.GenelIskonto2 = Convert.ToBoolean(dr["GenelIskonto2"]);
                    modelBilgileri.GenelIskonto3 = Convert.ToBoolean(dr["GenelIskonto3"]);
                    modelBilgileri.EkMaliyet1 = Convert.ToBoolean(dr["EkMaliyet1"]);
                    // The four description columns fall back to fixed labels when they are NULL or
                    // empty. For example, a NULL GenelIskonto1Aciklama becomes "" through
                    // Convert.ToString, fails the IsNullOrEmpty test and is replaced by
                    // "FAT.ALT.ISK1". A value made only of spaces is not empty, so it is kept as
                    // stored.
                    modelBilgileri.GenelIskonto1Aciklama = !string.IsNullOrEmpty(Convert.ToString(dr["GenelIskonto1Aciklama"])) ? Convert.ToString(dr["GenelIskonto1Aciklama"]) : "FAT.ALT.ISK1";
                    modelBilgileri.GenelIskonto2Aciklama = !string.IsNullOrEmpty(Convert.ToString(dr["GenelIskonto2Aciklama"])) ? Convert.ToString(dr["GenelIskonto2Aciklama"]) : "FAT.ALT.ISK2";
                    modelBilgileri.GenelIskonto3Aciklama = !string.IsNullOrEmpty(Convert.ToString(dr["GenelIskonto3Aciklama"])) ? Convert.ToString(dr["GenelIskonto3Aciklama"]) : "FAT.ALT.ISK3";
                    modelBilgileri.EkMaliyet1Aciklama = !string.IsNullOrEmpty(Convert.ToString(dr["EkMaliyet1Aciklama"])) ? Convert.ToString(dr["EkMaliyet1Aciklama"]) : "FAT.ALTM1";
                    // The numerator and the denominator are kept as two separate decimals and no
                    // division happens here, so a zero denominator causes no error at this point.
                    // A NULL in either column throws and nulls the result.
                    modelBilgileri.TevkifatPay = Convert.ToDecimal(dr["TevkifatPay"]);
                    modelBilgileri.TevkifatPayda = Convert.ToDecimal(dr["TevkifatPayda"]);
                    modelBilgileri.GenellikleKdvHaric = Convert.ToBoolean(dr["GenellikleKdvHaric"]);
                    modelBilgileri.KdvDahilHaricHerFaturadaSorulsunMu = Convert.ToBoolean(dr["KdvDahilHaricHerFaturadaSorulsunMu"]);
                    modelBilgileri.HerSatirdaKdvSorulsunMu = Convert.ToBoolean(dr["HerSatirdaKdvSorulsunMu"]);
                    modelBilgileri.SatisFiyati = Convert.ToInt32(dr["SatisFiyati"]);
                    modelBilgileri.NakitSatisYapilsin = Convert.ToBoolean(dr["NakitSatisYapilsin"]);
                    modelBilgileri.NakitSatisKasaKodu = Convert.ToString(dr["NakitSatisKasaKodu"]);
                    modelBilgileri.KrediKartiSatisYapilsin = Convert.ToBoolean(dr["KrediKartiSatisYapilsin"]);
                    modelBilgileri.AcikHesapSatisYapilsin = Convert.ToBoolean(dr["AcikHesapSatisYapilsin"]);
                    modelBilgileri.OzelKartSatisYapilsin = Convert.ToBoolean(dr["OzelKartSatisYapilsin"]);
                    // Uses the same fallback rule as the discount labels: a NULL or empty value
                    // becomes "ÖZEL KART", and any stored text is used unchanged.
                    modelBilgileri.OzelKartAciklama = !string.IsNullOrEmpty(Convert.ToString(dr["OzelKartAciklama"])) ? Convert.ToString(dr["OzelKartAciklama"]) : "ÖZEL KART";
                    // Read as a decimal, so the rate keeps the exact scale stored in the column.
                    modelBilgileri.OzelKartIndirimOrani = Convert.ToDecimal(dr["OzelKartIndirimOrani"]);
                    modelBilgileri.TarihDegistirilmesin = Convert.ToBoolean(dr["TarihDegistirilmesin"]);
                    modelBilgileri.BelgeNoDegistirilmesin = Convert.ToBoolean(dr["BelgeNoDegistirilmesin"]);
                    modelBilgileri.TevkifatVarMi = Convert.ToBoolean(dr["TevkifatVarMi"]);
                    modelBilgileri.IadeAlinsinMi = Convert.ToBoolean(dr["IadeAlinsinMi"]);
                    modelBilgileri.BedelsizSatilsinMi = Convert.ToBoolean(dr["BedelsizSatilsinMi"]);
                    modelBilgileri.HizliSatisGrup = Convert.ToInt32(dr["HizliSatisGrup"]);
                    modelBilgileri.HizliSatisBarkodsuzGrup = Convert.ToInt32(dr["HizliSatisBarkodsuzGrup"]);
                    modelBilgileri.HizliSatisBarkodsuzGrupKodu = Convert.ToString(dr["HizliSatisBarkodsuzGrupKodu"]);
                    modelBilgileri.HizliSatisOtoAcilsin = Convert.ToBoolean(dr["HizliSatisOtoAcilsin"]);
                    modelBilgileri.MuhtelifFaturadaCariGirisi = Convert.ToBoolean(dr["MuhtelifFaturadaCariGirisi"]);
                    modelBilgileri.EkAciklamaVarMi = Convert.ToBoolean(dr["EkAciklamaVarMi"]);
                    modelBilgileri.EkAciklama1 = Convert.ToString(dr["EkAciklama1"]);
                    modelBilgileri.EkAciklama2 = Convert.ToString(dr["EkAciklama2"]);
                    modelBilgileri.EkAciklama3 = Convert.ToString(dr["EkAciklama3"]);
                    modelBilgileri.EkAciklama4 = Convert.ToString(dr["EkAciklama4"]);
                    modelBilgileri.EkAciklama5 = Convert.ToString(dr["EkAciklama5"]);
                    modelBilgileri.EkAciklama6 = Convert.ToString(dr["EkAciklama6"]);
                    modelBilgileri.EkAciklama7 = Convert.ToString(dr["EkAciklama7"]);
                    modelBilgileri.EkAciklama8 = Convert.ToString(dr["EkAciklama8"]);
                    modelBilgileri.EkAciklama9 = Convert.ToString(dr["EkAciklama9"]);
                    modelBilgileri.EkAciklama10 = Convert.ToString(dr["EkAciklama10"]);
                    modelBilgileri.SerbestUretim = Convert.ToBoolean(dr["SerbestUretim"]);
                    modelBilgileri.FaturaSeri = Convert.ToString(dr["FaturaSeri"]);
                    modelBilgileri.FisSeri = Convert.ToString(dr["FisSeri"]);
                    modelBilgileri.GenellikleFisSatisi = Convert.ToBoolean(dr["GenellikleFisSatisi"]);
                    modelBilgileri.DatYapilsin = Convert.ToBoolean(dr["DatYapilsin"]);
                    modelBilgileri.TumGrupSeviye = Convert.ToBoolean(dr["TumGrupSeviye"]);
                    modelBilgileri.MuhtelifFatCariKaydetSecenek = Convert.ToBoolean(dr["MuhtelifFatCariKaydetSecenek"]);
                    modelBilgileri.MuhtelifFatOtoCariKod = Convert.ToBoolean(dr["MuhtelifFatOtoCariKod"]);
                    modelBilgileri.MuhtelifFatOtoCariKodSeri = Convert.ToString(dr["MuhtelifFatOtoCariKodSeri"]);
                    modelBilgileri.HavaleEftSatisYapilabilsin = Convert.ToBoolean(dr["HavaleEftSatisYapilabilsin"]);
                    modelBilgileri.MusteriTakipEkrani = Convert.ToBoolean(dr["MusteriTakipEkrani"]);
                    modelBilgileri.SiparisSeri = Convert.ToString(dr["SiparisSeri"]);
                    modelBilgileri.PuanUygulamasi = Convert.ToBoolean(dr["PuanUygulamasi"]);
                    modelBilgileri.HizliSatisCalismaModu = Convert.ToString(dr["HizliSatisCalismaModu"]);
                    modelBilgileri.HizliSatisMuhtelifCariKodu = Convert.ToString(dr["HizliSatisMuhtelifCariKodu"]);
                    modelBilgileri.DepolarArasiTransferFiyati = Convert.ToInt32(dr["DepolarArasiTransferFiyati"]);
                    modelBilgileri.GenellikleSiparisSatisi = Convert.ToBoolean(dr["GenellikleSiparisSatisi"]);
                    modelBilgileri.EkAciklama1TeslimCariAdres = Convert.ToBoolean(dr["EkAciklama1TeslimCariAdres"]);
                    modelBilgileri.ZorunluAcik1 = Convert.ToBoolean(dr["ZorunluAcik1"]);
                    modelBilgileri.ZorunluAcik2 = Convert.ToBoolean(dr["ZorunluAcik2"]);
                    modelBilgileri.ZorunluAcik3 = Convert.ToBoolean(dr["ZorunluAcik3"]);
                    modelBilgileri.ZorunluAcik4 = Convert.ToBoolean(dr["ZorunluAcik4"]);
                    modelBilgileri.ZorunluAcik5 = Convert.ToBoolean(dr["ZorunluAcik5"]);
                    modelBilgileri.ZorunluAcik6 = Convert.ToBoolean(dr["ZorunluAcik6"]);
                    modelBilgileri.ZorunluAcik7 = Convert.ToBoolean(dr["ZorunluAcik7"]);
                    modelBilgileri.ZorunluAcik8 = Convert.ToBoolean(dr["ZorunluAcik8"]);
                    modelBilgileri.ZorunluAcik9 = Convert.ToBoolean(dr["ZorunluAcik9"]);
                    modelBilgileri.ZorunluAcik10 = Convert.ToBoolean(dr["ZorunluAcik10"]);
                    modelBilgileri.DatSeri = Convert.ToString(dr["DatSeri"]);
                    modelBilgileri.HizliSatisAktifBelgeTips = Convert.ToString(dr["HizliSatisAktifBelgeTips"]);
                }
                else
                {
                    // No sales settings row for this company and branch gives null, not a default
                    // model.
                    modelBilgileri = null;
                }

            }
            catch (Exception ex)
            {
                // Any conversion or database error is reported to the caller only as a null
                // result.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// EFatura/EArsiv/EIrsaliye entegrasyonu için gerekli parametreleri çeken metot
        /// </summary>
        public EFaturaParametre EFaturaParametreOku(int sirketKodu, int subeKodu)
        {
            // Reads the e-document integration settings for one company and branch. As in the
            // readers above, the first row wins, and a missing row or any error gives null.
            var modelBilgileri = new EFaturaParametre();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                // Credentials, series and feature switches all come from this one row, so they are
                // read together or not at all.
                string qry = "SELECT * FROM EFaturaParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                var tablo = _msSqlDatabase.GetDataTable(qry, ht);
                if (tablo.Rows.Count > 0)
                {
                    var dr = tablo.Rows[0];
                    modelBilgileri.Id = Convert.ToInt32(dr["Id"]);
                    // Only the company code is copied back from the row. The branch code used in
                    // the filter is not stored on the model.
                    modelBilgileri.SirketKodu = Convert.ToInt32(dr["SirketKodu"]);
                    modelBilgileri.Entegrator = Convert.ToString(dr["Entegrator"]);
                    modelBilgileri.KisaKod = Convert.ToString(dr["KisaKod"]);
                    modelBilgileri.KullaniciAdi = Convert.ToString(dr["KullaniciAdi"]);
                    modelBilgileri.Sifre = Convert.ToString(dr["Sifre"]);
                    modelBilgileri.EFatura = Convert.ToBoolean(dr["EFatura"]);
                    modelBilgileri.EArsiv = Convert.ToBoolean(dr["EArsiv"]);
                    modelBilgileri.EFaturaSeri = Convert.ToString(dr["EFaturaSeri"]);
                    modelBilgileri.EArsivSeri = Convert.ToString(dr["EArsivSeri"]);
                    modelBilgileri.EArsivInternetSeri = Convert.ToString(dr["EArsivInternetSeri"]);
                    modelBilgileri.Test = Convert.ToBoolean(dr["Test"]);
                    // Aciklama1 to Aciklama10 are read as booleans, not as text, so these columns
                    // must hold values that Convert.ToBoolean accepts.
                    modelBilgileri.Aciklama1 = Convert.ToBoolean(dr["Aciklama1"]);
                    modelBilgileri.Aciklama2 = Convert.ToBoolean(dr["Aciklama2"]);
                    modelBilgileri.Aciklama3 = Convert.ToBoolean(dr["Aciklama3"]);
                    modelBilgileri.Aciklama4 = Convert.ToBoolean(dr["Aciklama4"]);
                    modelBilgileri.Aciklama5 = Convert.ToBoolean(dr["Aciklama5"]);
                    modelBilgileri.Aciklama6 = Convert.ToBoolean(dr["Aciklama6"]);
                    modelBilgileri.Aciklama7 = Convert.ToBoolean(dr["Aciklama7"]);
                    modelBilgileri.Aciklama8 = Convert.ToBoolean(dr["Aciklama8"]);
                    modelBilgileri.Aciklama9 = Convert.ToBoolean(dr["Aciklama9"]);
                    modelBilgileri.Aciklama10 = Convert.ToBoolean(dr["Aciklama10"]);
                    modelBilgileri.Plasiyer = Convert.ToBoolean(dr["Plasiyer"]);
                    modelBilgileri.UrunSeri = Convert.ToBoolean(dr["UrunSeri"]);
                    modelBilgileri.TahsilatBilgisi = Convert.ToBoolean(dr["TahsilatBilgisi"]);
                    // The last update time is nullable. A NULL column becomes "" through
                    // Convert.ToString and maps to null instead of throwing. Any other value goes
                    // through Convert.ToDateTime, which returns a stored DateTime unchanged and
                    // parses text values.
                    modelBilgileri.SonMukellefGuncelZaman = !string.IsNullOrEmpty(Convert.ToString(dr["SonMukellefGuncelZaman"])) ? Convert.ToDateTime(dr["SonMukellefGuncelZaman"]) : (DateTime?)null;
                    modelBilgileri.MukellefGuncellemeCalisiyor = Convert.ToBoolean(dr["MukellefGuncellemeCalisiyor"]);
                    // These three field settings are read as integers. A NULL in any of them
                    // throws and nulls the whole parameter set.
                    modelBilgileri.KamuIbanBilgiAlani = Convert.ToInt32(dr["KamuIbanBilgiAlani"]);
                    modelBilgileri.KamuOdemeKoduAlani = Convert.ToInt32(dr["KamuOdemeKoduAlani"]);
                    modelBilgileri.KamuOdemeAciklamaAlani = Convert.ToInt32(dr["KamuOdemeAciklamaAlani"]);
                    modelBilgileri.EIrsaliye = Convert.ToBoolean(dr["EIrsaliye"]);
                    modelBilgileri.EIrsaliyeSeri = Convert.ToString(dr["EIrsaliyeSeri"]);
                    modelBilgileri.EIrsaliyeFiyatGonderilsin = Convert.ToBoolean(dr["EIrsaliyeFiyatGonderilsin"]);
                }
                else
                {
                    // With no row, the model is null, so the caller has no integration settings to
                    // work with.
                    modelBilgileri = null;
                }

            }
            catch (Exception ex)
            {
                // A failure here also yields null and cannot be told apart from a missing row.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// Reads one default mapping row for a company and branch. It follows the same first-row,
        /// null-on-miss and null-on-error rules as the readers above.
        /// </summary>
        public DefaultMappingDTO DefaultMappingOku(int sirketKodu, int subeKodu)
        {
            var modelBilgileri = new DefaultMappingDTO();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                // Filtered on company and branch like the other settings tables, and read with
                // NOLOCK and without ORDER BY.
                string qry = "SELECT * FROM BrimerixOracleDefaultMapping WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                var tablo = _msSqlDatabase.GetDataTable(qry, ht);
                if (tablo.Rows.Count > 0)
                {
                    var dr = tablo.Rows[0];
                    modelBilgileri.Id = Convert.ToInt32(dr["Id"]);
                    modelBilgileri.BooksId = Convert.ToInt32(dr["BooksId"]);
                    modelBilgileri.Company = Convert.ToString(dr["Company"]);
                    modelBilgileri.CompanyDescription = Convert.ToString(dr["CompanyDescription"]);
                    modelBilgileri.Lob = Convert.ToString(dr["Lob"]);
                    modelBilgileri.LobDescription = Convert.ToString(dr["LobDescription"]);
                    modelBilgileri.CostCenter = Convert.ToString(dr["CostCenter"]);
                    modelBilgileri.CostCenterDescription = Convert.ToString(dr["CostCenterDescription"]);
                    modelBilgileri.ProjectCode = Convert.ToString(dr["ProjectCode"]);
                    modelBilgileri.ProjectCodeDescription = Convert.ToString(dr["ProjectCodeDescription"]);
                    modelBilgileri.Feature1 = Convert.ToString(dr["Feature1"]);
                    modelBilgileri.Feature1Description = Convert.ToString(dr["Feature1Description"]);
                    modelBilgileri.Feature2 = Convert.ToString(dr["Feature2"]);
                    modelBilgileri.Feature2Description = Convert.ToString(dr["Feature2Description"]);
                    modelBilgileri.EFaturaSeri = Convert.ToString(dr["EFaturaSeri"]);
                    modelBilgileri.EArsivSeri = Convert.ToString(dr["EArsivSeri"]);
                    // Both numbers are read with Convert.ToInt32. A stored value outside the Int32
                    // range throws OverflowException, and a NULL throws InvalidCastException;
                    // either one returns null.
                    modelBilgileri.EFaturaNumara = Convert.ToInt32(dr["EFaturaNumara"]);
                    modelBilgileri.EArsivNumara = Convert.ToInt32(dr["EArsivNumara"]);
                    modelBilgileri.EFaturaVarMi = Convert.ToBoolean(dr["EFaturaVarMi"]);
                    modelBilgileri.EArsivVarMi = Convert.ToBoolean(dr["EArsivVarMi"]);
                    modelBilgileri.EFaturaInternetSeri = Convert.ToString(dr["EFaturaInternetSeri"]);
                    modelBilgileri.EArsivInternetSeri = Convert.ToString(dr["EArsivInternetSeri"]);
                    modelBilgileri.SatisMaliyetKumulatif = Convert.ToBoolean(dr["SatisMaliyetKumulatif"]);
                    modelBilgileri.EFaturaAcikSeri = Convert.ToString(dr["EFaturaAcikSeri"]);
                    modelBilgileri.EArsivAcikSeri = Convert.ToString(dr["EArsivAcikSeri"]);

                }
                else
                {
                    // A missing mapping row gives null rather than an empty DTO.
                    modelBilgileri = null;
                }

            }
            catch (Exception ex)
            {
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// Özel parametreleri çeken metot
        /// </summary>
        public List<OzelParametreDTO> OzelParametreOku()
        {
            // Unlike the single-record readers, this list starts empty and stays empty when the
            // table has no rows. Only an exception turns it into null.
            var modelBilgileri = new List<OzelParametreDTO>();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();

                // There is no company or branch filter, so every row of the table goes to every
                // caller.
                string qry = "select * from OzelParametreler with(nolock)";
                // The overload without a Hashtable is used because this query has no parameters.
                var tablo = _msSqlDatabase.GetDataTable(qry);
                if (tablo.Rows.Count > 0)
                {
                    // Each row becomes one DTO with three text fields. Convert.ToString turns
                    // NULLs into empty strings, so this projection does not fail on NULL values.
                    // Rows with the same group and key stay as separate entries.
                    modelBilgileri = tablo.AsEnumerable().Select(q => new OzelParametreDTO { GrupKodu = Convert.ToString(q["GrupKodu"]), Anahtar = Convert.ToString(q["Anahtar"]), Deger = Convert.ToString(q["Deger"]) }).ToList();
                    
                }

            }
            catch (Exception ex)
            {
                // Only a failure gives null here; an empty table gives an empty list.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// StokKarti üzerindeki en çok kullanılan ölçü birimlerini ve Fatura Birim Sınıflandırma kodu eşleşmelerini getir
        /// </summary>
        public List<EFaturaOlcuBirimi> EFaturaQuantityCodes()
        {
            // Unlike the other list readers, an empty result is replaced with null below, so this
            // method returns either a non-empty list or null.
            var modelBilgileri = new List<EFaturaOlcuBirimi>();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                DataTable tablo;
                // The inner part takes each distinct unit used in any of StokKarti's three unit
                // columns and left-joins it to the code table, so a unit without a code still
                // appears with a NULL QuantityCode. The outer UNION ALL adds every row of the code
                // table, including units no stock card uses. The final GROUP BY removes the
                // duplicate that a mapped unit gets from both halves. The WHERE drops the NULL
                // unit produced when stock cards leave a unit column empty.
                string qry = @"select * from (
                                 select 
                                 	o.olcu AS OlcuBirim,
                                 	q.QuantityCode
                                 from (
                                 SELECT OlcuBirim1 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim1
                                 union all
                                 SELECT OlcuBirim2 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim2
                                 union all
                                 SELECT OlcuBirim3 as olcu FROM StokKarti WITH(NOLOCK) group by OlcuBirim3
                                 ) as o
                                 left join EFaturaQuantityCode q with(nolock) on o.olcu = q.OlcuBirim
                                 group by o.olcu, q.QuantityCode
                                 union all
                                 select OlcuBirim, QuantityCode from EFaturaQuantityCode q with(nolock)
                                 ) as rapor where OlcuBirim is not null group by OlcuBirim, QuantityCode";
                // For example, suppose stock cards use ADET and KG, and the code table maps ADET
                // to CODE1 and LTR to CODE2. The result rows are then ADET/CODE1, KG/NULL and
                // LTR/CODE2. A unit mapped to two codes gives two rows.
                tablo = _msSqlDatabase.GetDataTable(qry);

                if (tablo.Rows.Count > 0)
                {
                    // A NULL QuantityCode becomes "" through Convert.ToString, so an unmapped unit
                    // appears with an empty e-invoice code. Every entry gets Sil set to the
                    // constant "X".
                    modelBilgileri = tablo.AsEnumerable().Select(q => new EFaturaOlcuBirimi { CenterOlcuBirim = Convert.ToString(q["OlcuBirim"]), EFaturaOlcuBirim = Convert.ToString(q["QuantityCode"]), Sil = "X" }).ToList();

                }
                else
                {
                    // An empty result gives null, so from the return value alone a caller cannot
                    // tell "no units" apart from a failure.
                    modelBilgileri = null;
                }

            }
            catch (Exception ex)
            {
                // Any error in this query or in the mapping also gives null.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// EFatura Açıklamalarını getiren metot
        /// </summary>
        public List<EFaturaAciklama> EFaturaAciklamaOku(int sirketKodu, int subeKodu)
        {
            // Returns every description row for the company and branch. An empty table gives an
            // empty list, and an error gives null.
            var modelBilgileri = new List<EFaturaAciklama>();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                DataTable tablo;
                string qry = "select * from EFaturaAciklama with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                tablo = _msSqlDatabase.GetDataTable(qry, ht);

                // With no rows, the list created above is returned as it is, empty.
                if (tablo.Rows.Count > 0)
                {
                    // Each row becomes an entry with its Id, its text and Sil set to the constant
                    // "X". A NULL text becomes "", but a NULL Id throws and turns the whole list
                    // into null.
                    modelBilgileri = tablo.AsEnumerable().Select(q => new EFaturaAciklama { Id = Convert.ToInt32(q["Id"]) , Aciklama = Convert.ToString(q["Aciklama"]), Sil = "X" }).ToList();

                }

            }
            catch (Exception ex)
            {
                // A single bad row is enough to discard every row, because the exception replaces
                // the whole list with null.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// EArsiv Açıklamalarını getiren metot
        /// </summary>
        public List<EFaturaAciklama> EArsivAciklamaOku(int sirketKodu, int subeKodu)
        {
            // Works like EFaturaAciklamaOku but reads the e-archive description table. Both return
            // the same EFaturaAciklama type, so callers tell them apart only by which method they
            // called.
            var modelBilgileri = new List<EFaturaAciklama>();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                DataTable tablo;
                // Filtered on company and branch, with no ORDER BY, so the list order is whatever
                // the server returns.
                string qry = "select * from EArsivAciklama with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                tablo = _msSqlDatabase.GetDataTable(qry, ht);

                if (tablo.Rows.Count > 0)
                {
                    // Uses the same projection as the e-invoice reader: Id, text and Sil "X" per
                    // row. A NULL Id nulls the whole list.
                    modelBilgileri = tablo.AsEnumerable().Select(q => new EFaturaAciklama { Id = Convert.ToInt32(q["Id"]), Aciklama = Convert.ToString(q["Aciklama"]), Sil = "X" }).ToList();

                }

            }
            catch (Exception ex)
            {
                // Errors give null, while an empty table gives an empty list.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// EIrsaliye Açıklamalarını getiren metot
        /// </summary>
        public List<EFaturaAciklama> EIrsaliyeAciklamaOku(int sirketKodu, int subeKodu)
        {
            // A third description reader, for the e-dispatch description table, with the same
            // empty-list and null rules as the two above.
            var modelBilgileri = new List<EFaturaAciklama>();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                DataTable tablo;
                // Uses the same company and branch filter and the same NOLOCK read as the other
                // description queries.
                string qry = "select * from EIrsaliyeAciklama with(nolock) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";

                tablo = _msSqlDatabase.GetDataTable(qry, ht);

                if (tablo.Rows.Count > 0)
                {
                    // Each row maps to Id, text and Sil "X", exactly as in the e-invoice and
                    // e-archive readers.
                    modelBilgileri = tablo.AsEnumerable().Select(q => new EFaturaAciklama { Id = Convert.ToInt32(q["Id"]), Aciklama = Convert.ToString(q["Aciklama"]), Sil = "X" }).ToList();

                }

            }
            catch (Exception ex)
            {
                // Errors give null here too, while a missing row gives an empty list.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// Şube Bilgilerini getiren metot
        /// </summary>
        public SubeModel SubeBilgiOku(int subeKodu)
        {
            // Reads one branch by its code alone. The company code is not part of the filter; it
            // is read from the row.
            var modelBilgileri = new SubeModel();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // Only the branch code is bound, so the query must select by SubeKodu alone.
                ht["@SubeKodu"] = subeKodu;
                DataTable tablo;
                // The columns are listed by name rather than with *. Any column added to the
                // mapping below must also be added to this select list, or the DataRow lookup
                // throws and the method returns null.
                string qry = @"SELECT [SubeKodu]
                                       ,[SirketKodu]
                                       ,[SubeAdi]
                                       ,[Adres]
                                       ,[UlkeKodu]
                                       ,[Ilce]
                                       ,[Il]
                                       ,[TcKimlikNo]
                                       ,[VergiDairesi]
                                       ,[VergiNumarasi]
                                       ,[MersisNo]
                                       ,[TicaretSicilNo]
                                       ,[Telefon]
                                       ,[Email]
                                       ,[WebSite]
                                       ,[MerkezMi]
                                       ,[Aktif]
                                       ,[MagazaAdi]
                                   FROM [dbo].[Sube]  WITH(NOLOCK) WHERE SubeKodu = @SubeKodu";

                tablo = _msSqlDatabase.GetDataTable(qry, ht);

                if (tablo.Rows.Count > 0)
                {
                    // Only the first row is used; with SubeKodu as the only filter, any further
                    // rows for the same code are ignored.
                    var dr = tablo.Rows[0];
                    // The branch code and the company code are each read from their own column.
                    modelBilgileri.SubeKodu = Convert.ToInt32(dr["SubeKodu"]);
                    modelBilgileri.SirketKodu = Convert.ToInt32(dr["SirketKodu"]);
                    modelBilgileri.SubeAdi = Convert.ToString(dr["SubeAdi"]);
                    modelBilgileri.Adres = Convert.ToString(dr["Adres"]);
                    modelBilgileri.Il = Convert.ToString(dr["Il"]);
                    modelBilgileri.Ilce = Convert.ToString(dr["Ilce"]);
                    modelBilgileri.UlkeKodu = Convert.ToString(dr["UlkeKodu"]);
                    // TcKimlikNo is parsed as a decimal and left null when the column is NULL or
                    // empty. For example, a stored 100 becomes 100m. A value that
                    // Convert.ToDecimal cannot parse throws and nulls the whole branch result.
                    modelBilgileri.TcKimlikNo = !string.IsNullOrEmpty(Convert.ToString(dr["TcKimlikNo"])) ? Convert.ToDecimal(dr["TcKimlikNo"]) : (decimal?)null;
                    modelBilgileri.VergiDairesi = Convert.ToString(dr["VergiDairesi"]);
                    modelBilgileri.VergiNumarasi = Convert.ToString(dr["VergiNumarasi"]);
                    modelBilgileri.MersisNo = Convert.ToString(dr["MersisNo"]);
                    modelBilgileri.TicaretSicilNo = Convert.ToString(dr["TicaretSicilNo"]);
                    modelBilgileri.Telefon = Convert.ToString(dr["Telefon"]);
                    modelBilgileri.Email = Convert.ToString(dr["Email"]);
                    modelBilgileri.WebSite = Convert.ToString(dr["WebSite"]);
                    // Both flags go through Convert.ToBoolean, so a NULL in either one throws and
                    // the method returns null.
                    modelBilgileri.MerkezMi = Convert.ToBoolean(dr["MerkezMi"]);
                    modelBilgileri.Aktif = Convert.ToBoolean(dr["Aktif"]);
                    modelBilgileri.MagazaAdi = Convert.ToString(dr["MagazaAdi"]);
                }
                else
                {
                    // An unknown branch code gives null.
                    modelBilgileri = null;
                }
            }
            catch (Exception ex)
            {
                // Conversion and database errors are also reported only as null.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// E-Belge Serilerini getiren metot
        /// </summary>
        public List<EBelgeSerileriDTO> EBelgeSerileriOku(int sirketKodu, int subeKodu,EBelgeTip eBelgeTip)
        {
            // Returns the document series rows for one document type, company and branch. No rows
            // gives an empty list, and any error gives null.
            List<EBelgeSerileriDTO> modelBilgileri = new List<EBelgeSerileriDTO>();
            try
            {
                MsSQLDatabase _msSqlDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // The enum is passed as its underlying int, so the Tip column holds these numbers;
                // for example, EBelgeTip.EIrsaliye is sent as 3. Changing an enum member's value
                // would make existing rows match a different type.
                ht["@Tip"] = (int)eBelgeTip;
                ht["@SirketKodu"] = sirketKodu;
                ht["@SubeKodu"] = subeKodu;
                DataTable tablo;
                // Three filters apply together, so a series is returned only for an exact match of
                // type, company and branch.
                string qry = @"select * from EBelgeSerileri with(nolock) where Tip = @Tip and SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                tablo = _msSqlDatabase.GetDataTable(qry, ht);

                if (tablo.Rows.Count > 0)
                {
                    // Each row yields its Id, series text, description and user code, with Sil set
                    // to "X". NULL text columns become empty strings, but a NULL Id throws and the
                    // whole result becomes null.
                    modelBilgileri = tablo.AsEnumerable().Select(q => new EBelgeSerileriDTO { Id = Convert.ToInt32(q["Id"]), Seri = Convert.ToString(q["Seri"]), Aciklama = Convert.ToString(q["Aciklama"]), KullaniciKodu = Convert.ToString(q["KullaniciKodu"]), Sil = "X" }).ToList();

                }
            }
            catch (Exception ex)
            {
                // One unconvertible row discards the whole list, because the exception replaces it
                // with null.
                modelBilgileri = null;
            }

            return modelBilgileri;
        }

        /// <summary>
        /// Lists the document types whose integer values are stored in the Tip column of the series
        /// table. The enum is nested in ParametreIslemleri, so code outside the class refers to it
        /// as ParametreIslemleri.EBelgeTip.
        /// </summary>
        public enum EBelgeTip
        {
            /// <summary>
            /// The explicit values fix each member's number no matter where it sits in the list,
            /// and they run from 0 to 7 with no gaps.
            /// </summary>
            EFatura = 0,
            EArsiv = 1,
            EArsivInternet = 2,
            EIrsaliye = 3,
            Fatura = 4,
            Fis = 5,
            Dat = 6,
            Siparis = 7
        }
    }
}
