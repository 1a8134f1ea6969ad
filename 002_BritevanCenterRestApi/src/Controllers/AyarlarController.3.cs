/*
 * Five read-only GET endpoints return the settings records for the company and branch tied to a
 * login token. Each one follows the same steps: it resolves the token through Helper.TokenKontrol,
 * lets admins through, checks the "Ayarlar" read permission for everyone else, and then loads the
 * record through a new ParametreIslemleri instance. The data comes back as SuccessDataResult, and
 * refusals come back as ErrorDataResult. Every exception is caught and returned as ErrorDataResult
 * instead of escaping to the framework. The accounting endpoint also looks up account names for
 * each VAT rate row before responding.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class AyarlarController : ApiController
    {
        /// <summary>
        /// Verilen tokenın üretim parametrelerini döner
        /// </summary>
        /// <remarks>
        /// token: Login sırasında üretilen token
        /// </remarks>
        [HttpGet, Route("api/ayarlar/{token}/uretimParametreleri/oku"), ResponseType(typeof(UretimParametreleri))]
        public async Task<IDataResult<UretimParametreleri>> UretimParametreleriOku(string token)
        {
            // Everything sits inside the try, so a failure anywhere (token check, permission
            // lookup or data load) turns into an ErrorDataResult in the response body.
            try
            {
                string error = "";
                // TokenKontrol hands back a pair, and a null security part means the token was
                // rejected. In that case the error part holds the reason, which is passed on
                // unchanged below.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                // Only this token-failure path uses the ErrorDataResult constructor that takes a
                // leading true flag along with the error text.
                if (security == null)
                    return new ErrorDataResult<UretimParametreleri>(true, error);

                // Admins skip the permission lookup entirely and always reach the data load.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    // A null yetki means no permission record was found, and the code then falls
                    // through and allows the read. Only a record with ReadIslem explicitly false
                    // denies access.
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            // The message is the general unauthorized text, then a colon and a
                            // newline, then the text for this particular setting.
                            return new ErrorDataResult<UretimParametreleri>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciUretimParametreOkumaYetkiYok);
                        }
                    }
                }

                // A fresh ParametreIslemleri is built on every request, so no state is kept
                // between calls to this endpoint.
                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();

                // Company and branch codes come from the token's security data, never from the
                // route, so a caller can only read the record for their own company and branch.
                var up = await parametreIslemleri.UretimParametreOku(security.SirketKodu, security.SubeKodu);
                // A null record means nothing is stored for this company and branch, and the
                // client gets the shared "general parameter not found" message.
                if (up == null)
                {
                    return new ErrorDataResult<UretimParametreleri>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<UretimParametreleri>(up);
            }
            catch (Exception ex)
            {
                // The exception object itself is wrapped, so how its details appear to the client
                // depends on ErrorDataResult.
                return new ErrorDataResult<UretimParametreleri>(ex);
            }
        }

        /// <summary>
        /// Verilen tokenın bilet parametrelerini döner
        /// </summary>
        /// <remarks>
        /// token: Login sırasında üretilen token
        /// </remarks>
        [HttpGet, Route("api/ayarlar/{token}/biletParametreleri/oku"), ResponseType(typeof(BiletParametreleri))]
        public async Task<IDataResult<BiletParametreleri>> BiletParametreleriOku(string token)
        {
            try
            {
                string error = "";
                // Same token resolution as the production-parameters endpoint: a null security
                // part ends the request with the token error.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                    return new ErrorDataResult<BiletParametreleri>(true, error);

                // The permission area is again "Ayarlar", so a single read permission covers every
                // settings endpoint in this controller. Only the denial message differs.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<BiletParametreleri>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciBiletParametreleriOku);
                        }
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();

                // Ticket parameters are loaded with the token's company and branch codes. Null
                // gives the same not-found message used by the other endpoints.
                var bp = await parametreIslemleri.BiletParametreOku(security.SirketKodu, security.SubeKodu);
                if (bp == null)
                {
                    return new ErrorDataResult<BiletParametreleri>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<BiletParametreleri>(bp);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<BiletParametreleri>(ex);
            }
        }

        /// <summary>
        /// Verilen tokenın müşteri ekranı ayarlarını döner
        /// </summary>
        /// <remarks>
        /// token: Login sırasında üretilen token
        /// </remarks>
        [HttpGet, Route("api/ayarlar/{token}/musteriEkrani/oku"), ResponseType(typeof(MusteriEkrani))]
        public async Task<IDataResult<MusteriEkrani>> MusteriEkraniOku(string token)
        {
            try
            {
                string error = "";
                // The token and permission sequence is identical here. Only the denial text and
                // the loader called below change.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                    return new ErrorDataResult<MusteriEkrani>(true, error);

                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<MusteriEkrani>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciMusteriEkraniOku);
                        }
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();

                // Customer screen settings use the same company and branch scoping and the same
                // null handling as the other reads.
                var me = await parametreIslemleri.MusteriEkraniOku(security.SirketKodu, security.SubeKodu);
                if (me == null)
                {
                    return new ErrorDataResult<MusteriEkrani>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<MusteriEkrani>(me);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<MusteriEkrani>(ex);
            }
        }

        /// <summary>
        /// Verilen tokenın muhasebe  ayarlarını döner
        /// </summary>
        /// <remarks>
        /// token: Login sırasında üretilen token
        /// </remarks>
        [HttpGet, Route("api/ayarlar/{token}/muhasebeParametreleri/oku"), ResponseType(typeof(MuhasebeParametreleri))]
        public async Task<IDataResult<MuhasebeParametreleri>> MuhasebeParametreleriOku(string token)
        {
            try
            {
                string error = "";
                // The token step matches the other endpoints. This method differs only after the
                // permission check, where it enriches the loaded data.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                    return new ErrorDataResult<MuhasebeParametreleri>(true, error);

                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<MuhasebeParametreleri>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullanicininMuhasebeParametreOkuYetkiYok);
                        }
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // mp starts as an empty instance and is replaced only when the loader returns a
                // record.
                MuhasebeParametreleri mp = new MuhasebeParametreleri();
                var muhasebeParametreleri = await parametreIslemleri.MuhasebeParametreleriOku(security.SirketKodu, security.SubeKodu);
                if (muhasebeParametreleri != null)
                {
                    // The Select takes an async lambda, so it yields one task per VAT row. ToList
                    // starts all of them at once, so the rows run concurrently. Inside each row,
                    // the two HesapAdiBul lookups run one after the other. For example, three Kdvs
                    // rows give three tasks and six name lookups.
                    var kdvOranlariTasks = muhasebeParametreleri.Kdvs.Select(async s =>
                    {
                        var d = new MuhasebeKdvParametreDTO();
                        d.KdvOrani = s.KdvOrani;
                        d.HesaplananKdv = s.HesaplananKdvHesabi;
                        d.IndirilecekKdv = s.IndirilecekKdvHesabi;
                        // The account code is copied as-is, and its name is fetched separately so
                        // the client gets both the code and the readable description.
                        d.HesaplananKdvAciklama = await ParametreIslemleri.HesapAdiBul(s.HesaplananKdvHesabi);
                        d.IndirilecekKdvAciklama = await ParametreIslemleri.HesapAdiBul(s.IndirilecekKdvHesabi);
                        // Every row gets Sil set to "X", whatever its data.
                        d.Sil = "X";
                        return d;
                    }).ToList();
                    // Task.WhenAll returns results in the same order as the source rows, so the
                    // enriched list lines up index by index with Kdvs. If any lookup throws,
                    // WhenAll rethrows it and the outer catch returns an error result. A null Kdvs
                    // makes Select throw, which ends the same way.
                    var kdvOranlariList = await Task.WhenAll(kdvOranlariTasks);                    

                    // Return VAT rows get the same enrichment, but only after every regular VAT
                    // row has finished, because of the await just above.
                    var iadeOranlariTasks = muhasebeParametreleri.IadeKdvs.Select(async s =>
                    {
                        var d = new MuhasebeKdvParametreDTO();
                        d.KdvOrani = s.KdvOrani;
                        d.HesaplananKdv = s.HesaplananKdvHesabi;
                        d.IndirilecekKdv = s.IndirilecekKdvHesabi;
                        d.HesaplananKdvAciklama = await ParametreIslemleri.HesapAdiBul(s.HesaplananKdvHesabi);
                        d.IndirilecekKdvAciklama = await ParametreIslemleri.HesapAdiBul(s.IndirilecekKdvHesabi);
                        d.Sil = "X";
                        return d;
                    }).ToList();
                    var iadeOranlariList = await Task.WhenAll(iadeOranlariTasks);

                    // Every flag and account code is copied field by field from the loaded record.
                    // SirketKodu and SubeKodu come from the token instead. The raw Kdvs and
                    // IadeKdvs lists are passed along next to their enriched copies, so adding a
                    // field to the model means adding it here too, or it will not reach the
                    // client.
                    mp = new MuhasebeParametreleri
                    {
                        SirketKodu = security.SirketKodu,
                        SubeKodu = security.SubeKodu,
                        OnMuhasebeEntegre = muhasebeParametreleri.OnMuhasebeEntegre,
                        SatisFaturaEntegre = muhasebeParametreleri.SatisFaturaEntegre,
                        AlisFaturaEntegre = muhasebeParametreleri.AlisFaturaEntegre,
                        DatEntegre = muhasebeParametreleri.DatEntegre,
                        FaturaMiktarEntegre = muhasebeParametreleri.FaturaMiktarEntegre,
                        TarihAralikGun = muhasebeParametreleri.TarihAralikGun,
                        SatisFaturaIskontoEntegre = muhasebeParametreleri.SatisFaturaIskontoEntegre,
                        SatisSatirIskontoHesabi = muhasebeParametreleri.SatisSatirIskontoHesabi,
                        SatisMalFazlasiIskontoHesabi = muhasebeParametreleri.SatisMalFazlasiIskontoHesabi,
                        SatisGenelIskontoHesabi = muhasebeParametreleri.SatisGenelIskontoHesabi,
                        SatisEkMaliyet12Hesabi = muhasebeParametreleri.SatisEkMaliyet12Hesabi,
                        SatisEkMaliyet3Hesabi = muhasebeParametreleri.SatisEkMaliyet3Hesabi,
                        SatisOtvHesabi = muhasebeParametreleri.SatisOtvHesabi,
                        SatisIadeOtvHesabi = muhasebeParametreleri.SatisIadeOtvHesabi,
                        SatisOtvTevkifatHesabi = muhasebeParametreleri.SatisOtvTevkifatHesabi,
                        SatisIadeOtvTevkifatHesabi = muhasebeParametreleri.SatisIadeOtvTevkifatHesabi,
                        AlisFaturaIskontoEntegre = muhasebeParametreleri.AlisFaturaIskontoEntegre,
                        AlisSatirIskontoHesabi = muhasebeParametreleri.AlisSatirIskontoHesabi,
                        AlisMalFazlasiIskontoHesabi = muhasebeParametreleri.AlisMalFazlasiIskontoHesabi,
                        AlisGenelIskontoHesabi = muhasebeParametreleri.AlisGenelIskontoHesabi,
                        AlisEkMaliyet12Hesabi = muhasebeParametreleri.AlisEkMaliyet12Hesabi,
                        AlisEkMaliyet3Hesabi = muhasebeParametreleri.AlisEkMaliyet3Hesabi,
                        AlisOtvHesabi = muhasebeParametreleri.AlisOtvHesabi,
                        AlisIadeOtvHesabi = muhasebeParametreleri.AlisIadeOtvHesabi,
                        AlisOtvTevkifatHesabi = muhasebeParametreleri.AlisOtvTevkifatHesabi,
                        AlisIadeOtvTevkifatHesabi = muhasebeParametreleri.AlisIadeOtvTevkifatHesabi,
                        YuvarlamaFarkHesabi = muhasebeParametreleri.YuvarlamaFarkHesabi,
                        AktarimYuvarlamaBazi = muhasebeParametreleri.AktarimYuvarlamaBazi,
                        MalAlisHesabiDetayli = muhasebeParametreleri.MalAlisHesabiDetayli,
                        MalAlisHesabi = muhasebeParametreleri.MalAlisHesabi,
                        SatistanIadeHesabi = muhasebeParametreleri.SatistanIadeHesabi,
                        MalSatisHesabiDetayli = muhasebeParametreleri.MalSatisHesabiDetayli,
                        MalSatisHesabi = muhasebeParametreleri.MalSatisHesabi,
                        AlistanIadeHesabi = muhasebeParametreleri.AlistanIadeHesabi,
                        MusteriHesabiDetayli = muhasebeParametreleri.MusteriHesabiDetayli,
                        MusteriHesabi = muhasebeParametreleri.MusteriHesabi,
                        SaticiHesabiDetayli = muhasebeParametreleri.SaticiHesabiDetayli,
                        SaticiHesabi = muhasebeParametreleri.SaticiHesabi,
                        MusteriSenetleriEntegre = muhasebeParametreleri.MusteriSenetleriEntegre,
                        MusteriSenetleriHesabi = muhasebeParametreleri.MusteriSenetleriHesabi,
                        BorcSenetleriEntegre = muhasebeParametreleri.BorcSenetleriEntegre,
                        BorcSenetleriHesabi = muhasebeParametreleri.BorcSenetleriHesabi,
                        MusteriCekleriEntegre = muhasebeParametreleri.MusteriCekleriEntegre,
                        MusteriCekleriHesabi = muhasebeParametreleri.MusteriCekleriHesabi,
                        BorcCekleriEntegre = muhasebeParametreleri.BorcCekleriEntegre,
                        BorcCekleriHesabi = muhasebeParametreleri.BorcCekleriHesabi,
                        SadeceMuhasebelesmemisler = muhasebeParametreleri.SadeceMuhasebelesmemisler,
                        ProjeKodunaGoreFiltre = muhasebeParametreleri.ProjeKodunaGoreFiltre,
                        SeciliProjeKodlari = muhasebeParametreleri.SeciliProjeKodlari,
                        Kdvs = muhasebeParametreleri.Kdvs,
                        IadeKdvs = muhasebeParametreleri.IadeKdvs,
                        _kdvOrans = kdvOranlariList.ToList(),
                        _iadeKdvOrans = iadeOranlariList.ToList()
                    };
                }

                if (mp == null)
                {
                    return new ErrorDataResult<MuhasebeParametreleri>(Resources.Resource.GenelParametreBulunamadi);
                }

                // On success the response carries the rebuilt object, not the instance the loader
                // returned.
                return new SuccessDataResult<MuhasebeParametreleri>(mp);
            }
            catch (Exception ex)
            {
                // Any exception from the concurrent account-name lookups also lands here, so a
                // single failing lookup fails the whole request.
                return new ErrorDataResult<MuhasebeParametreleri>(ex);
            }
        }

        /// <summary>
        /// Verilen tokenın yazarkasa parametrelerini döner
        /// </summary>
        /// <remarks>
        /// token: Login sırasında üretilen token
        /// </remarks>
        [HttpGet, Route("api/ayarlar/{token}/yazarkasaParametreleri/oku"), ResponseType(typeof(YazarkasaParametreleri))]
        public async Task<IDataResult<YazarkasaParametreleri>> YazarkasaParametreleriOku(string token)
        {
            try
            {
                string error = "";
                // The cash register endpoint repeats the same token step: a null security part
                // returns the token error with the true flag.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security == null)
                    return new ErrorDataResult<YazarkasaParametreleri>(true, error);

                // Non-admin users need "Ayarlar" read permission. A missing permission record
                // still lets the request through, the same as in the other endpoints.
                if (security.Admin == false)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Ayarlar");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new ErrorDataResult<YazarkasaParametreleri>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullanicininYazarKasaParametreOkumaYetkiYok);
                        }
                    }
                }

                ParametreIslemleri parametreIslemleri = new ParametreIslemleri();
                // Cash register parameters are read for the token's company and branch, and the
                // loaded object is returned directly with no extra enrichment.
                var yp = await parametreIslemleri.YazarkasaParametreleriOku(security.SirketKodu, security.SubeKodu);
                if (yp == null)
                {
                    return new ErrorDataResult<YazarkasaParametreleri>(Resources.Resource.GenelParametreBulunamadi);
                }

                return new SuccessDataResult<YazarkasaParametreleri>(yp);
            }
            catch (Exception ex)
            {
                // Models.Ayarlar.YazarkasaParametreleri is the same type as the unqualified
                // YazarkasaParametreleri used elsewhere in this method, written with its namespace
                // prefix.
                return new ErrorDataResult<Models.Ayarlar.YazarkasaParametreleri>(ex);
            }
        }
    }
}
