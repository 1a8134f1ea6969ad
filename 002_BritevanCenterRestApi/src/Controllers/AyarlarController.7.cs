/*
 * Three POST endpoints save per-branch settings: ticket parameters, customer display settings and
 * accounting transfer settings. Each runs the same gate in order: model validation, then token
 * resolution into a security model, then a permission check that admins skip. Each then either
 * updates or inserts a single row keyed by the company and branch codes taken from the token,
 * never from the request body. The accounting endpoint also replaces its VAT account rows before
 * saving its main record. Every outcome, including exceptions, comes back as an IResult rather
 * than as an HTTP error status.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Resources;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Threading.Tasks;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Collections;
using System.Collections.Generic;
using static Britevan.Center.RestApi.Resources.Helpers.Enums;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        #region Bilet Parametreleri
        /// <summary>
        /// Sistem çalışma durumuna göre Bilet Parametreleri
        /// </summary>

        [HttpPost]
        [Route("api/ayarlar/{token}/biletParametreleri/kaydet")]
        [System.Web.Http.Description.ResponseType(typeof(Result))]
        public async Task<IResult> BiletParametreleriKaydet(string token, [FromBody] BiletParametreleri biletParametreleri)
        {
            // Any exception from validation, token lookup or database calls falls through to the
            // catch at the end and is returned as an ErrorResult carrying the exception message.
            try
            {
                // Checked before the token so that a malformed body is rejected without any
                // database round trip.
                if (!ModelState.IsValid)
                {
                    string aciklama = Resource.ModelHata;
                    // Builds a map from each model-state key to its error messages; keys with no
                    // errors map to empty arrays and stay in the map sent back to the client.
                    var err = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(
                            e => e.ErrorMessage).ToArray());

                    // The first key with at least one message supplies the description. For
                    // example, keys "a" with no errors and "b" with ["Field required"] give
                    // aciklama = "Field required". If no key has a message, the generic
                    // Resource.ModelHata text is kept.
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        aciklama = errValues[0];
                    }

                    return new ErrorResult(err, aciklama);
                }

                string error = "";
                // The token is resolved into both an error text and a security model; a null
                // security model is the only signal of a failed token that this method acts on.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    // The token check's own error text is passed through instead of a resource
                    // message.
                    return new ErrorResult(true, error);
                }

                // Admins skip the lookup entirely. Other users need the InsertIslem flag on the
                // "Ayarlar" permission, even when the save ends up as an update of an existing
                // row.
                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    // A missing permission record is treated the same as a record with insert
                    // rights turned off.
                    if (yetki == null || !yetki.InsertIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ": " + Resource.KullaniciBiletParametreKaydetYetkiYok);
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();

                // data holds the column values to write; parameters holds only the company and
                // branch keys that select the row.
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                data["@BiletUygulamasiVarMi"] = biletParametreleri.BiletUygulamasiVarMi;
                data["@BiletSatisNoktasindaKantinSatisiVarMi"] = biletParametreleri.BiletSatisNoktasindaKantinSatisiVarMi;
                data["@BiletSatisGrupKodu"] = biletParametreleri.BiletSatisGrupKodu;
                data["@NormalBiletGecerlilikSuresi"] = biletParametreleri.NormalBiletGecerlilikSuresi;
                data["@AbonmanBiletGunlukGecerlilikAdedi"] = biletParametreleri.AbonmanBiletGunlukGecerlilikAdedi;
                data["@KisiBazindaBiletBasimi"] = biletParametreleri.KisiBazindaBiletBasimi;
                data["@InternetBiletSatisiVarMi"] = biletParametreleri.InternetBiletSatisiVarMi;
                data["@InternetBiletGecerlilikSuresi"] = biletParametreleri.InternetBiletGecerlilikSuresi;
                data["@InternetBiletSorgulamaSuresi"] = biletParametreleri.InternetBiletSorgulamaSuresi;
                data["@InternetBiletApiLinki"] = biletParametreleri.InternetBiletApiLinki;
                // The Guid comes from the request body on both the update and the insert path, so
                // the client decides the value written.
                data["@Guid"] = biletParametreleri.Guid;
                data["@OtoCariHesapKarti"] = biletParametreleri.OtoCariHesapKarti;
                data["@OtoCariHesapKodSeri"] = biletParametreleri.OtoCariHesapKodSeri;

                int sonuc = 0;

                // The company and branch come from the token's security model, so a caller can
                // only write the row for the branch its token belongs to.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                // Only whether a row exists matters here; the returned columns are not read.
                // NOLOCK means this read takes no shared locks.
                string query = "SELECT * FROM BiletParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                DataTable gp = await db.GetDataTable(query, parameters);

                // One row per company and branch is the expected shape, so any match leads to an
                // update and no match leads to an insert.
                if (gp.Rows.Count > 0)
                {
                    // The same company and branch parameters that found the row are handed to
                    // Update with the new column values.
                    sonuc = await db.Update("BiletParametreleri", data, parameters);

                    // A count of zero or less is reported as an unexpected correction failure.
                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resource.DuzeltmeYapilamadi + ": " + Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
                else
                {
                    // The key columns are added to data only on the insert path, because a new row
                    // needs them as values while the update path passes them separately in
                    // parameters.
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;

                    // Insert receives the whole security model, not only the keys already placed
                    // in data.
                    sonuc = await db.Insert(security, "BiletParametreleri", data);

                    // As with the update, only a positive result counts as success.
                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resource.KayitBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resource.KayitYapilamadi + ": " + Resource.KayitBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }
        #endregion

        #region Müşteri Ekranı
        /// <summary>
        /// Müşteri Ekranı Ayarları 
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/musteriEkrani/kaydet")]
        [System.Web.Http.Description.ResponseType(typeof(Result))]
        public async Task<IResult> MusteriEkraniKaydet(string token, [FromBody] MusteriEkrani musteriEkrani)
        {
            // The gate sequence and upsert pattern match the ticket parameters endpoint above;
            // only the model, table, columns and permission-denied message differ.
            try
            {
                if (!ModelState.IsValid)
                {
                    string aciklama = Resource.ModelHata;
                    var err = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(
                            e => e.ErrorMessage).ToArray());

                    // Picks the first non-empty error list in dictionary order and shows its first
                    // message, falling back to Resource.ModelHata.
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        aciklama = errValues[0];
                    }

                    return new ErrorResult(err, aciklama);
                }

                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                // A null security model ends the request with the token check's own error text.
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    // Non-admin users without insert rights on "Ayarlar" get the
                    // customer-display-specific denial message.
                    if (yetki == null || !yetki.InsertIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ": " + Resource.KullaniciMusteriEkraniKaydetYetkisiYok);
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                // Every field of the customer display model listed here is written on both paths,
                // so an omitted field in the body is saved as that property's default value.
                data["@MusteriEkraniVarMi"] = musteriEkrani.MusteriEkraniVarMi;
                data["@MusteriEkraniOtoAcilsin"] = musteriEkrani.MusteriEkraniOtoAcilsin;
                data["@MedyaTipi"] = musteriEkrani.MedyaTipi;
                data["@MedyaYolu"] = musteriEkrani.MedyaYolu;
                data["@ResimMedyaGecisSuresi"] = musteriEkrani.ResimMedyaGecisSuresi;
                data["@Guid"] = musteriEkrani.Guid;
                data["@KayanYazi"] = musteriEkrani.KayanYazi;

                int sonuc = 0;

                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                // Used only as an existence test for this company and branch.
                string query = "SELECT * FROM MusteriEkrani WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                DataTable gp = await db.GetDataTable(query, parameters);

                if (gp.Rows.Count > 0)
                {
                    // The update path writes only data and leaves the key columns to parameters.
                    sonuc = await db.Update("MusteriEkrani", data, parameters);

                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resource.DuzeltmeYapilamadi + ": " + Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
                else
                {
                    // The keys become column values only for a new row.
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;

                    sonuc = await db.Insert(security, "MusteriEkrani", data);

                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resource.KayitBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resource.KayitYapilamadi + ": " + Resource.KayitBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }
        #endregion

        #region Muhasebe Aktarım Ayarlarını Düzenle
        /// <summary>
        /// Muhasebe Aktarım Ayarlarını Düzenle
        /// </summary>
        /// <param name="token">API token</param>
        /// <param name="muhasebeParametreleri">Muhasebe parametreleri</param>
        [HttpPost]
        [Route("api/ayarlar/{token}/muhasebeParametreleri/kaydet")]
        [System.Web.Http.Description.ResponseType(typeof(Result))]
        public async Task<IResult> MuhasebeParametreleriKaydet(string token, [FromBody] MuhasebeParametreleri muhasebeParametreleri)
        {
            // Same gate and upsert as the other endpoints, plus a replace-all step for VAT rows
            // that runs before the main record is read.
            try
            {
                if (!ModelState.IsValid)
                {
                    string aciklama = Resource.ModelHata;
                    var err = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(
                            e => e.ErrorMessage).ToArray());

                    string[] errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        aciklama = errValues[0];
                    }

                    return new ErrorResult(err, aciklama);
                }

                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");

                    // Non-admins need insert rights on "Ayarlar", checked before any VAT row is
                    // touched.
                    if (yetki == null || !yetki.InsertIslem)
                    {
                        return new ErrorResult(Resource.YetkisizIslem + ": " + Resource.KullanicininMuhasebeParametreKaydetmeYetkiYok);
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                // parameters is built before data here because the VAT delete below needs the
                // company and branch keys as well.
                int sonuc = 0;

                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                data["@OnMuhasebeEntegre"] = muhasebeParametreleri.OnMuhasebeEntegre;
                data["@SatisFaturaEntegre"] = muhasebeParametreleri.SatisFaturaEntegre;
                data["@AlisFaturaEntegre"] = muhasebeParametreleri.AlisFaturaEntegre;
                data["@DatEntegre"] = muhasebeParametreleri.DatEntegre;
                data["@FaturaMiktarEntegre"] = muhasebeParametreleri.FaturaMiktarEntegre;
                // TarihAralikGun is passed through as given; no range check is made on it here.
                data["@TarihAralikGun"] = muhasebeParametreleri.TarihAralikGun;

                data["@SatisFaturaIskontoEntegre"] = muhasebeParametreleri.SatisFaturaIskontoEntegre;
                data["@SatisSatirIskontoHesabi"] = muhasebeParametreleri.SatisSatirIskontoHesabi;
                data["@SatisMalFazlasiIskontoHesabi"] = muhasebeParametreleri.SatisMalFazlasiIskontoHesabi;
                data["@SatisGenelIskontoHesabi"] = muhasebeParametreleri.SatisGenelIskontoHesabi;

                data["@SatisEkMaliyet12Hesabi"] = muhasebeParametreleri.SatisEkMaliyet12Hesabi;
                data["@SatisEkMaliyet3Hesabi"] = muhasebeParametreleri.SatisEkMaliyet3Hesabi;
                data["@SatisOtvHesabi"] = muhasebeParametreleri.SatisOtvHesabi;
                data["@SatisIadeOtvHesabi"] = muhasebeParametreleri.SatisIadeOtvHesabi;
                data["@SatisOtvTevkifatHesabi"] = muhasebeParametreleri.SatisOtvTevkifatHesabi;
                data["@SatisIadeOtvTevkifatHesabi"] = muhasebeParametreleri.SatisIadeOtvTevkifatHesabi;

                data["@AlisFaturaIskontoEntegre"] = muhasebeParametreleri.AlisFaturaIskontoEntegre;
                data["@AlisSatirIskontoHesabi"] = muhasebeParametreleri.AlisSatirIskontoHesabi;
                data["@AlisMalFazlasiIskontoHesabi"] = muhasebeParametreleri.AlisMalFazlasiIskontoHesabi;
                data["@AlisGenelIskontoHesabi"] = muhasebeParametreleri.AlisGenelIskontoHesabi;

                data["@AlisEkMaliyet12Hesabi"] = muhasebeParametreleri.AlisEkMaliyet12Hesabi;
                data["@AlisEkMaliyet3Hesabi"] = muhasebeParametreleri.AlisEkMaliyet3Hesabi;
                data["@AlisOtvHesabi"] = muhasebeParametreleri.AlisOtvHesabi;
                data["@AlisIadeOtvHesabi"] = muhasebeParametreleri.AlisIadeOtvHesabi;
                data["@AlisOtvTevkifatHesabi"] = muhasebeParametreleri.AlisOtvTevkifatHesabi;
                data["@AlisIadeOtvTevkifatHesabi"] = muhasebeParametreleri.AlisIadeOtvTevkifatHesabi;
                data["@YuvarlamaFarkHesabi"] = muhasebeParametreleri.YuvarlamaFarkHesabi;
                // The rounding difference account and the rounding basis are stored as given, next
                // to the purchase VAT accounts.
                data["@AktarimYuvarlamaBazi"] = muhasebeParametreleri.AktarimYuvarlamaBazi;

                data["@MalAlisHesabiDetayli"] = muhasebeParametreleri.MalAlisHesabiDetayli;
                data["@MalAlisHesabi"] = muhasebeParametreleri.MalAlisHesabi;
                data["@SatistanIadeHesabi"] = muhasebeParametreleri.SatistanIadeHesabi;
                data["@MalSatisHesabiDetayli"] = muhasebeParametreleri.MalSatisHesabiDetayli;
                data["@MalSatisHesabi"] = muhasebeParametreleri.MalSatisHesabi;
                data["@AlistanIadeHesabi"] = muhasebeParametreleri.AlistanIadeHesabi;

                data["@MusteriHesabiDetayli"] = muhasebeParametreleri.MusteriHesabiDetayli;
                data["@MusteriHesabi"] = muhasebeParametreleri.MusteriHesabi;
                data["@SaticiHesabiDetayli"] = muhasebeParametreleri.SaticiHesabiDetayli;
                data["@SaticiHesabi"] = muhasebeParametreleri.SaticiHesabi;

                data["@MusteriSenetleriEntegre"] = muhasebeParametreleri.MusteriSenetleriEntegre;
                data["@MusteriSenetleriHesabi"] = muhasebeParametreleri.MusteriSenetleriHesabi;
                data["@BorcSenetleriEntegre"] = muhasebeParametreleri.BorcSenetleriEntegre;
                data["@BorcSenetleriHesabi"] = muhasebeParametreleri.BorcSenetleriHesabi;

                data["@MusteriCekleriEntegre"] = muhasebeParametreleri.MusteriCekleriEntegre;
                data["@MusteriCekleriHesabi"] = muhasebeParametreleri.MusteriCekleriHesabi;
                data["@BorcCekleriEntegre"] = muhasebeParametreleri.BorcCekleriEntegre;
                data["@BorcCekleriHesabi"] = muhasebeParametreleri.BorcCekleriHesabi;

                // These three filter fields are saved along with the account codes in the same
                // main record.
                data["@SadeceMuhasebelesmemisler"] = muhasebeParametreleri.SadeceMuhasebelesmemisler;
                data["@ProjeKodunaGoreFiltre"] = muhasebeParametreleri.ProjeKodunaGoreFiltre;
                data["@SeciliProjeKodlari"] = muhasebeParametreleri.SeciliProjeKodlari;

                // Every save clears all VAT rows for this company and branch, so the lists in the
                // request become the complete new set; empty lists leave the branch with no VAT
                // rows.
                await db.Delete("MuhasebeKdvParametreleri", parameters);

                // All VAT rows are collected first and inserted together in one transaction rather
                // than one call per row.
                List<InsertList> insertLists = new List<InsertList>();
                Hashtable dataKdv = new Hashtable();
                // A null Kdvs or IadeKdvs list throws here, and the catch returns the exception
                // message.
                foreach (var item in muhasebeParametreleri.Kdvs)
                {
                    // A fresh Hashtable is needed for each row because every InsertList keeps a
                    // reference to its Data; reusing one table would make every entry carry the
                    // last row's values.
                    dataKdv = new Hashtable();
                    dataKdv["@SirketKodu"] = security.SirketKodu;
                    dataKdv["@SubeKodu"] = security.SubeKodu;
                    dataKdv["@KdvTipi"] = item.KdvTipi;
                    dataKdv["@KdvOrani"] = item.KdvOrani;
                    dataKdv["@HesaplananKdvHesabi"] = item.HesaplananKdvHesabi;
                    dataKdv["@IndirilecekKdvHesabi"] = item.IndirilecekKdvHesabi;

                    // Example: two entries in Kdvs and one in IadeKdvs produce three InsertList
                    // entries, all aimed at MuhasebeKdvParametreleri.
                    insertLists.Add(new InsertList() { TableName = "MuhasebeKdvParametreleri", Data = dataKdv });
                }

                // Return VAT entries go to the same table with the same columns as the normal VAT
                // entries.
                foreach (var item in muhasebeParametreleri.IadeKdvs)
                {
                    dataKdv = new Hashtable();
                    dataKdv["@SirketKodu"] = security.SirketKodu;
                    dataKdv["@SubeKodu"] = security.SubeKodu;
                    dataKdv["@KdvTipi"] = item.KdvTipi;
                    dataKdv["@KdvOrani"] = item.KdvOrani;
                    dataKdv["@HesaplananKdvHesabi"] = item.HesaplananKdvHesabi;
                    dataKdv["@IndirilecekKdvHesabi"] = item.IndirilecekKdvHesabi;

                    insertLists.Add(new InsertList() { TableName = "MuhasebeKdvParametreleri", Data = dataKdv });
                }

                // The transaction call is skipped when both lists are empty, so nothing is
                // inserted after the delete.
                if (insertLists.Count > 0)
                {
                    // A failed insert is reported, and the main record below is left as it was.
                    if (await db.InsertTransaction(security, insertLists) == 0)
                        return new ErrorResult(Resource.KayitYapilamadi + ": " + Resource.KayitBeklenmeyenHata);
                }

                // The existence check for the main record runs only after the VAT rows have been
                // saved.
                string query = "SELECT * FROM MuhasebeParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                DataTable gp = await db.GetDataTable(query, parameters);

                if (gp.Rows.Count > 0)
                {
                    // The main record is updated with the account codes and flags. Its result
                    // alone decides the message, because the VAT insert has already succeeded by
                    // this point.
                    sonuc = await db.Update("MuhasebeParametreleri", data, parameters);

                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resource.DuzeltmeYapilamadi + ": " + Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
                else
                {
                    // The keys are added as column values only when the main record is new.
                    data["@SirketKodu"] = security.SirketKodu;
                    data["@SubeKodu"] = security.SubeKodu;

                    // A successful VAT insert followed by a failed main insert leaves the new VAT
                    // rows saved and returns the failure message.
                    sonuc = await db.Insert(security, "MuhasebeParametreleri", data);

                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resource.KayitBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resource.KayitYapilamadi + ": " + Resource.KayitBeklenmeyenHata);
                    }
                }
            }
            catch (Exception ex)
            {
                // Database and null-reference failures from any step above all end here as their
                // raw exception message.
                return new ErrorResult(ex.Message);
            }
        }
        #endregion
    }
}
