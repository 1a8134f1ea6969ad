/*
 * Saves three kinds of settings through POST endpoints: sales parameters, purchase parameters, and
 * a single custom parameter value stored under a group code and key. Every action runs the same
 * gate in the same order. It checks model binding first, then the token through
 * Helper.TokenKontrol, then, for non-admin users, the "Ayarlar" permission record. Each action
 * then uses one MsSQLDatabase instance to read whether the target row exists and either updates it
 * or inserts it. The result is a SuccessResult or ErrorResult carrying a localized resource
 * message. Any exception thrown along the way becomes an ErrorResult with the exception message,
 * so callers always get a result object instead of a fault.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        /// <summary>
        /// Upserts the single sales-parameter row that belongs to the caller's company and branch,
        /// taken from the token and never from the request body. The token is a route segment, so
        /// it is checked on every call rather than read from a header.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/satisParametreleri/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> SatisParametreleriKaydet(string token, [FromBody] SatisParametre satisParametreleri)
        {
            // The try spans validation, the token check, the permission check and the database
            // work, so a failure in any of them ends up as the ErrorResult in the catch below.
            try
            {
                // Binding and validation errors are reported before the token is checked, so an
                // invalid body gets a model error even when the token is also bad.
                if (!ModelState.IsValid)
                {
                    string _description = Resources.Resource.ModelHata;
                    // Builds a map from each ModelState key to its error messages; keys with no
                    // errors map to an empty array and are still included in the map.
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Picks the first key that has at least one message. For example, with {"a":
                    // [], "b": ["Required"]} this yields ["Required"], and the description becomes
                    // "Required"; if every array is empty, the generic ModelHata text stays.
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length != 0);
                    if (errValues != null)
                    {
                        _description = errValues[0];
                    }

                    // The whole error map is returned along with the single description, so a
                    // client can show one message or inspect every field.
                    return new RestApi.Results.ErrorResult(err, _description);
                }
                string error = "";
                // TokenKontrol reports failure by leaving security null and putting the reason in
                // error; the initial empty string is always overwritten here.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                // A null security model means the token was rejected, and nothing after this point
                // runs for that caller.
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }
                // Kullanici yetki kontrol // Admin degilse yetkisi var mı diye bakiliyor.
                if (!security.Admin)
                {
                    // Only non-admin users reach this lookup; admins skip the permission check
                    // entirely.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    // Only a permission record whose InsertIslem is false rejects the call. When
                    // KullaniciYetkiKontrol returns null, execution continues to the save. The
                    // same InsertIslem flag governs both the update path and the insert path
                    // below.
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciSatisParametreKaydetYetkiYok);
                        }
                    }
                }

                // data holds the column values to write, and parameters holds the values that pick
                // the row. Both are keyed with an "@" prefix to match the SQL parameter names.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();


                // Every property of the request model is copied under a key named after its
                // column. Adding a setting means adding a key here with the exact column name, or
                // the value is never stored. Properties left unset in the body are copied as their
                // default values, so a save overwrites every listed column.
                data["@MalCikisindaEksiBakiyeGosterilsin"] = satisParametreleri.MalCikisindaEksiBakiyeGosterilsin;
                data["@EksiBakiyedeIslemDurdurulsun"] = satisParametreleri.EksiBakiyedeIslemDurdurulsun;
                data["@FarkliBirimlerdenMalCikisiYapilsin"] = satisParametreleri.FarkliBirimlerdenMalCikisiYapilsin;
                data["@UretimOtomatikOlsun"] = satisParametreleri.UretimOtomatikOlsun;
                data["@IrsaliyeFaturadaFiyatDegismesin"] = satisParametreleri.IrsaliyeFaturadaFiyatDegismesin;
                data["@DovizTakibiYapilsin"] = satisParametreleri.DovizTakibiYapilsin;
                data["@DovizTipi"] = satisParametreleri.DovizTipi;
                data["@MalFazlasiIskontosuUygulansin"] = satisParametreleri.MalFazlasiIskontosuUygulansin;
                data["@MalBaziIskontosuUygulansin"] = satisParametreleri.MalBaziIskontosuUygulansin;
                data["@IskontoKademe"] = satisParametreleri.IskontoKademe;
                data["@GenelIskonto1"] = satisParametreleri.GenelIskonto1;
                data["@GenelIskonto2"] = satisParametreleri.GenelIskonto2;
                data["@GenelIskonto3"] = satisParametreleri.GenelIskonto3;
                data["@EkMaliyet1"] = satisParametreleri.EkMaliyet1;
                data["@GenelIskonto1Aciklama"] = satisParametreleri.GenelIskonto1Aciklama;
                data["@GenelIskonto2Aciklama"] = satisParametreleri.GenelIskonto2Aciklama;
                data["@GenelIskonto3Aciklama"] = satisParametreleri.GenelIskonto3Aciklama;
                data["@EkMaliyet1Aciklama"] = satisParametreleri.EkMaliyet1Aciklama;
                data["@TevkifatVarMi"] = satisParametreleri.TevkifatVarMi;
                data["@TevkifatPay"] = satisParametreleri.TevkifatPay;
                data["@TevkifatPayda"] = satisParametreleri.TevkifatPayda;
                data["@GenellikleKdvHaric"] = satisParametreleri.GenellikleKdvHaric;
                data["@KdvDahilHaricHerFaturadaSorulsunMu"] = satisParametreleri.KdvDahilHaricHerFaturadaSorulsunMu;
                data["@HerSatirdaKdvSorulsunMu"] = satisParametreleri.HerSatirdaKdvSorulsunMu;
                data["@SatisFiyati"] = satisParametreleri.SatisFiyati;
                data["@NakitSatisYapilsin"] = satisParametreleri.NakitSatisYapilsin;
                data["@NakitSatisKasaKodu"] = satisParametreleri.NakitSatisKasaKodu;
                data["@KrediKartiSatisYapilsin"] = satisParametreleri.KrediKartiSatisYapilsin;
                data["@AcikHesapSatisYapilsin"] = satisParametreleri.AcikHesapSatisYapilsin;
                data["@OzelKartSatisYapilsin"]= satisParametreleri.OzelKartSatisYapilsin;
                data["@OzelKartAciklama"]= satisParametreleri.OzelKartAciklama;
                data["@OzelKartIndirimOrani"]= satisParametreleri.OzelKartIndirimOrani;
                data["@TarihDegistirilmesin"] = satisParametreleri.TarihDegistirilmesin;
                data["@BelgeNoDegistirilmesin"] = satisParametreleri.BelgeNoDegistirilmesin;
                data["@IadeAlinsinMi"] = satisParametreleri.IadeAlinsinMi;
                data["@BedelsizSatilsinMi"] = satisParametreleri.BedelsizSatilsinMi;
                data["@HizliSatisGrup"] = satisParametreleri.HizliSatisGrup;
                data["@HizliSatisBarkodsuzGrup"] = satisParametreleri.HizliSatisBarkodsuzGrup;
                data["@HizliSatisBarkodsuzGrupKodu"] = satisParametreleri.HizliSatisBarkodsuzGrupKodu;
                data["@HizliSatisOtoAcilsin"] = satisParametreleri.HizliSatisOtoAcilsin;
                data["@MuhtelifFaturadaCariGirisi"] = satisParametreleri.MuhtelifFaturadaCariGirisi;
                data["@EkAciklamaVarMi"] = satisParametreleri.EkAciklamaVarMi;
                data["@EkAciklama1"] = satisParametreleri.EkAciklama1;
                data["@EkAciklama2"] = satisParametreleri.EkAciklama2;
                data["@EkAciklama3"] = satisParametreleri.EkAciklama3;
                data["@EkAciklama4"] = satisParametreleri.EkAciklama4;
                data["@EkAciklama5"] = satisParametreleri.EkAciklama5;
                data["@EkAciklama6"] = satisParametreleri.EkAciklama6;
                data["@EkAciklama7"] = satisParametreleri.EkAciklama7;
                data["@EkAciklama8"] = satisParametreleri.EkAciklama8;
                data["@EkAciklama9"] = satisParametreleri.EkAciklama9;
                data["@EkAciklama10"] = satisParametreleri.EkAciklama10;
                data["@SerbestUretim"] = satisParametreleri.SerbestUretim;
                data["@FaturaSeri"] = satisParametreleri.FaturaSeri;
                data["@FisSeri"] = satisParametreleri.FisSeri;
                data["@GenellikleFisSatisi"] = satisParametreleri.GenellikleFisSatisi;
                data["@DatYapilsin"] = satisParametreleri.DatYapilsin;
                data["@TumGrupSeviye"] = satisParametreleri.TumGrupSeviye;
                data["@MuhtelifFatCariKaydetSecenek"] = satisParametreleri.MuhtelifFatCariKaydetSecenek;
                data["@MuhtelifFatOtoCariKod"] = satisParametreleri.MuhtelifFatOtoCariKod;
                data["@MuhtelifFatOtoCariKodSeri"] = satisParametreleri.MuhtelifFatOtoCariKodSeri;
                data["@HavaleEftSatisYapilabilsin"] = satisParametreleri.HavaleEftSatisYapilabilsin;
                data["@MusteriTakipEkrani"] = satisParametreleri.MusteriTakipEkrani;
                data["@SiparisSeri"] = satisParametreleri.SiparisSeri;
                data["@PuanUygulamasi"] = satisParametreleri.PuanUygulamasi;
                data["@HizliSatisCalismaModu"] = satisParametreleri.HizliSatisCalismaModu;
                data["@HizliSatisMuhtelifCariKodu"] = satisParametreleri.HizliSatisMuhtelifCariKodu;
                data["@DepolarArasiTransferFiyati"] = satisParametreleri.DepolarArasiTransferFiyati;
                data["@GenellikleSiparisSatisi"] = satisParametreleri.GenellikleSiparisSatisi;
                data["@EkAciklama1TeslimCariAdres"] = satisParametreleri.EkAciklama1TeslimCariAdres;
                data["@ZorunluAcik1"] = satisParametreleri.ZorunluAcik1;
                data["@ZorunluAcik2"] = satisParametreleri.ZorunluAcik2;
                data["@ZorunluAcik3"] = satisParametreleri.ZorunluAcik3;
                data["@ZorunluAcik4"] = satisParametreleri.ZorunluAcik4;
                data["@ZorunluAcik5"] = satisParametreleri.ZorunluAcik5;
                data["@ZorunluAcik6"] = satisParametreleri.ZorunluAcik6;
                data["@ZorunluAcik7"] = satisParametreleri.ZorunluAcik7;
                data["@ZorunluAcik8"] = satisParametreleri.ZorunluAcik8;
                data["@ZorunluAcik9"] = satisParametreleri.ZorunluAcik9;
                data["@ZorunluAcik10"] = satisParametreleri.ZorunluAcik10;
                data["@DatSeri"] = satisParametreleri.DatSeri;
                data["@HizliSatisAktifBelgeTips"] = satisParametreleri.HizliSatisAktifBelgeTips;
                data["@TaxfreeVarMi"] = satisParametreleri.TaxfreeVarMi;
                data["@TaxfreeKullaniciAdi"] = satisParametreleri.TaxfreeKullaniciAdi;
                // This credential value is written to the table exactly as it arrives in the body;
                // nothing here transforms it.
                data["@TaxfreeSifre"] = satisParametreleri.TaxfreeSifre;
                data["@TaxfreeDil"] = satisParametreleri.TaxfreeDil;
                data["@TaxfreeShopId"] = satisParametreleri.TaxfreeShopId;
                data["@TaxfreeTest"] = satisParametreleri.TaxfreeTest;
                data["@SatirBazliPlasiyerKodu"] = satisParametreleri.SatirBazliPlasiyerKodu;
                data["@SatirBazliProjeKodu"] = satisParametreleri.SatirBazliProjeKodu;
                data["@SeriTakibiOtoUretilsin"] = satisParametreleri.SeriTakibiOtoUretilsin;
                data["@SeriTakibiSonKullanmaTarihiBosGecilmesin"] = satisParametreleri.SeriTakibiSonKullanmaTarihiBosGecilmesin;
                data["@MalFazlasiFarkliKalemOlsun"] = satisParametreleri.MalFazlasiFarkliKalemOlsun;
                data["@SatirBazliVadeGunu"] = satisParametreleri.SatirBazliVadeGunu;
                data["@HizliSatisLogTakibi"] = satisParametreleri.HizliSatisLogTakibi;
                data["@HizliSatisKurusIskontosu"] = satisParametreleri.HizliSatisKurusIskontosu;
                data["@HizliSatisKurusIskontoBarem"] = satisParametreleri.HizliSatisKurusIskontoBarem;
                data["@IrsaliyeFaturadaTutarDegismesin"] = satisParametreleri.IrsaliyeFaturadaTutarDegismesin;
                data["@SatisFiyatAltLimit"] = satisParametreleri.SatisFiyatAltLimit;
                data["@CariKartiIskontoMalBazli"] = satisParametreleri.CariKartiIskontoMalBazli;
                data["@HizliSatisOdemeTumuOtoYazilsin"] = satisParametreleri.HizliSatisOdemeTumuOtoYazilsin;
                data["@BasimYapilsinIsaretsizGelsin"] = satisParametreleri.BasimYapilsinIsaretsizGelsin;

                // sonuc receives the count returned by Update or Insert, and only a value above
                // zero is treated as success.
                int sonuc = 0;

                // The row is chosen from the token's company and branch codes, so one caller
                // cannot address another company's or branch's row through the body.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                // This read only decides between update and insert; its columns are never used.
                string query = "SELECT * FROM SatisParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                DataTable gp = await db.GetDataTable(query, parameters);
                // Any matching row, even more than one, sends the request down the update path.
                if (gp.Rows.Count > 0)
                {
                    // On this path data carries only the setting columns; the company and branch
                    // codes travel separately in parameters.
                    sonuc = await db.Update("SatisParametreleri", data, parameters);

                    // A zero count means the update touched no row and is reported as an
                    // unexpected correction error rather than success.
                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
                // The key columns are added to data only when inserting, so the new row is stamped
                // with the token's company and branch codes.
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;

                // Insert also receives the security model, unlike Update, so the caller's identity
                // is passed along with the new row.
                sonuc = await db.Insert(security, "SatisParametreleri", data);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                // A non-positive insert count falls through to this generic save failure.
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);

            }
            catch (Exception ex)
            {
                // Any exception ends up here, including one raised if the body binds to null and
                // the first property read fails. The raw exception message is returned to the
                // client.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Upserts the purchase-parameter row for the caller's company and branch, following the
        /// same gate and branching as the sales action but against AlisParametreleri.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/alisParametreleri/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> AlisParametreleriKaydet(string token, [FromBody] AlisParametre alisParametreleri)
        {
            try
            {
                // Same validation reporting as the sales action: the first non-empty message list
                // supplies the description, and the full map goes back with it.
                if (!ModelState.IsValid)
                {
                    string _description = Resources.Resource.ModelHata;
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length != 0);
                    if (errValues != null)
                    {
                        _description = errValues[0];
                    }

                    return new RestApi.Results.ErrorResult(err, _description);
                }
                string error = "";
                // A rejected token gives back a null security model and the reason text, which is
                // returned as is.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }
                // Kullanici yetki kontrol // Admin degilse yetkisi var mı diye bakiliyor.
                if (!security.Admin)
                {
                    // A permission record with InsertIslem false blocks the save with the
                    // purchase-specific message; a null record lets the request continue.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciAlisParametreKaydetYetkiYok);
                        }
                    }
                }

                // A fresh database helper and two tables are created per request, so nothing is
                // shared between calls.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();


                // A purchase row has a smaller column set than a sales row. For example,
                // TevkifatVarMi is not written here, and the flag is named HerSatirdaKdvSorulsun
                // rather than ending in "Mu". The keys must match the AlisParametreleri columns
                // exactly.
                data["@FarkliBirimlerdenMalGirisiYapilsin"] = alisParametreleri.FarkliBirimlerdenMalGirisiYapilsin;
                data["@IrsaliyeFaturadaTutarDegismesin"] = alisParametreleri.IrsaliyeFaturadaTutarDegismesin;
                data["@IrsaliyeFaturadaFiyatDegismesin"] = alisParametreleri.IrsaliyeFaturadaFiyatDegismesin;
                data["@DovizTakibiYapilsin"] = alisParametreleri.DovizTakibiYapilsin;
                data["@DovizTipi"] = alisParametreleri.DovizTipi;
                data["@MalFazlasiIskontosuUygulansin"] = alisParametreleri.MalFazlasiIskontosuUygulansin;
                data["@MalBaziIskontosuUygulansin"] = alisParametreleri.MalBaziIskontosuUygulansin;
                data["@IskontoKademe"] = alisParametreleri.IskontoKademe;
                data["@GenelIskonto1"] = alisParametreleri.GenelIskonto1;
                data["@GenelIskonto2"] = alisParametreleri.GenelIskonto2;
                data["@GenelIskonto3"] = alisParametreleri.GenelIskonto3;
                data["@EkMaliyet1"] = alisParametreleri.EkMaliyet1;
                data["@GenelIskonto1Aciklama"] = alisParametreleri.GenelIskonto1Aciklama;
                data["@GenelIskonto2Aciklama"] = alisParametreleri.GenelIskonto2Aciklama;
                data["@GenelIskonto3Aciklama"] = alisParametreleri.GenelIskonto3Aciklama;
                data["@EkMaliyet1Aciklama"] = alisParametreleri.EkMaliyet1Aciklama;
                data["@TevkifatPay"] = alisParametreleri.TevkifatPay;
                data["@TevkifatPayda"] = alisParametreleri.TevkifatPayda;
                data["@GenellikleKdvHaric"] = alisParametreleri.GenellikleKdvHaric;
                data["@KdvDahilHaricHerFaturadaSorulsunMu"] = alisParametreleri.KdvDahilHaricHerFaturadaSorulsunMu;
                data["@HerSatirdaKdvSorulsun"] = alisParametreleri.HerSatirdaKdvSorulsun;
                data["@AlisFiyatiSonGirisFiyatiOlsun"] = alisParametreleri.AlisFiyatiSonGirisFiyatiOlsun;
                data["@AlisFiyati"] = alisParametreleri.AlisFiyati;
                data["@EkAciklamaVarMi"] = alisParametreleri.EkAciklamaVarMi;
                data["@EkAciklama1"] = alisParametreleri.EkAciklama1;
                data["@EkAciklama2"] = alisParametreleri.EkAciklama2;
                data["@EkAciklama3"] = alisParametreleri.EkAciklama3;
                data["@EkAciklama4"] = alisParametreleri.EkAciklama4;
                data["@EkAciklama5"] = alisParametreleri.EkAciklama5;
                data["@EkAciklama6"] = alisParametreleri.EkAciklama6;
                data["@EkAciklama7"] = alisParametreleri.EkAciklama7;
                data["@EkAciklama8"] = alisParametreleri.EkAciklama8;
                data["@EkAciklama9"] = alisParametreleri.EkAciklama9;
                data["@EkAciklama10"] = alisParametreleri.EkAciklama10;
                data["@SeriTakibiOtoUretilsin"] = alisParametreleri.SeriTakibiOtoUretilsin;
                data["@SeriTakibiSonKullanmaTarihiBosGecilmesin"] = alisParametreleri.SeriTakibiSonKullanmaTarihiBosGecilmesin;
                data["@SatirBazliVadeGunu"] = alisParametreleri.SatirBazliVadeGunu;
                data["@CariKartiIskontoMalBazli"] = alisParametreleri.CariKartiIskontoMalBazli;
                data["@SatirBazliPlasiyerKodu"] = alisParametreleri.SatirBazliPlasiyerKodu;
                data["@SatirBazliProjeKodu"] = alisParametreleri.SatirBazliProjeKodu;


                // sonuc stays zero unless Update or Insert reports affected rows.
                int sonuc = 0;

                // The token, not the body, supplies the company and branch that pick the purchase
                // row.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                string query = "SELECT * FROM AlisParametreleri WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                // The read only tells the method whether a row exists for this company and branch.
                DataTable gp = await db.GetDataTable(query, parameters);
                if (gp.Rows.Count > 0)
                {
                    // On update, data carries only the purchase settings, and the row is located
                    // by the company and branch codes in parameters.
                    sonuc = await db.Update("AlisParametreleri", data, parameters);

                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    else
                    {
                        return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                    }
                }
                // The company and branch codes become columns only on the insert path, tying the
                // new row to the token's scope.
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;

                // As in the sales action, Insert is given the security model along with the table
                // name and values.
                sonuc = await db.Insert(security, "AlisParametreleri", data);
                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                // A non-positive count from Insert ends in the generic save failure message.
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);

            }
            catch (Exception ex)
            {
                // Any exception, including a null body, is returned as its message inside an
                // ErrorResult.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Stores one value for a group code and key pair in OzelParametreler, updating the value
        /// when the pair already exists and inserting a new row otherwise.
        /// </summary>
        [HttpPost]
        [Route("api/ayarlar/{token}/ozelParametreler/kaydet")]
        [ResponseType(typeof(Result))]
        public async Task<IResult> OzelParametreleriKaydet(string token, [FromBody] OzelParametreDTO ozelParametre)
        {
            try
            {
                // Validation runs first, exactly as in the other two actions, before any token or
                // permission work.
                if (!ModelState.IsValid)
                {
                    string _description = Resources.Resource.ModelHata;
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    string[] errValues = err.Values.FirstOrDefault(q => q.Length != 0);
                    if (errValues != null)
                    {
                        _description = errValues[0];
                    }

                    return new RestApi.Results.ErrorResult(err, _description);
                }
                string error = "";
                // The token is checked only for authorization here. Its company and branch codes
                // are not used to choose the row.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }
                // Kullanici yetki kontrol // Admin degilse yetkisi var mı diye bakiliyor.
                if (!security.Admin)
                {
                    // Non-admin callers need InsertIslem on "Ayarlar"; a missing permission record
                    // does not stop the request.
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem)
                        {
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.KullaniciOzelParametreKaydetYetkiYok);
                        }
                    }
                }

                int sonuc = 0;

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                // The row is identified only by GrupKodu and Anahtar from the body. The same pair
                // always addresses the same row, whichever company or branch the caller belongs
                // to.
                parameters["@GrupKodu"] = ozelParametre.GrupKodu;
                parameters["@Anahtar"] = ozelParametre.Anahtar;

                // This read only decides between update and insert; its columns are never used.
                string query = "select * from OzelParametreler with(nolock) where GrupKodu = @GrupKodu AND Anahtar = @Anahtar";

                DataTable dt = await db.GetDataTable(query,parameters);

                // Deger is the only column written on update. The group code and key stay in
                // parameters, where they select the row.
                data["@Deger"] = ozelParametre.Deger;

                // Any existing row with this group code and key is updated in place, so two saves
                // with the same pair change one row rather than adding a second.
                if (dt.Rows.Count > 0)
                {
                    sonuc = await db.Update("OzelParametreler", data, parameters);

                    if (sonuc > 0)
                    {
                        return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                    }
                    // An update that affects no row is reported as an unexpected correction error.
                    return new ErrorResult(Resources.Resource.DuzeltmeYapilamadi + ": " + Resources.Resource.DuzeltmeBeklenmeyenHata);
                }

                // The identifying pair is copied into data only when inserting, so the new row
                // holds the group code, the key and the value together.
                data["@GrupKodu"] = ozelParametre.GrupKodu;
                data["@Anahtar"] = ozelParametre.Anahtar;
                // Insert receives the security model, as in the other actions, even though the row
                // itself carries no company or branch columns here.
                sonuc = await db.Insert(security, "OzelParametreler", data);

                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }
                // A non-positive insert count ends in the generic save failure message.
                return new ErrorResult(Resources.Resource.KayitYapilamadi + ": " + Resources.Resource.KayitBeklenmeyenHata);

            }
            catch (Exception ex)
            {
                // Failures anywhere in the action, including a body that binds to null, come back
                // as an ErrorResult holding the exception message.
                return new ErrorResult(ex.Message);
            }
        }
    }
}
