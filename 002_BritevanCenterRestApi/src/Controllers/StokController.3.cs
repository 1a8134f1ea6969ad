/*
 * Looks up a single stock card by stock code or barcode for a caller identified by a token in the
 * URL, and returns it with its extra user-defined fields and a stock balance computed from stock
 * movements. The request first passes a token check and, for non-admin users, a read-permission
 * check on "Stok Kart". It then runs one parameterised SQL query narrowed by a company/branch
 * filter from GetStokGenelFilter, maps the first row into a StokModel, and wraps the outcome in a
 * success or error data result. Every failure, including a thrown exception, comes back as an
 * ErrorDataResult rather than an HTTP error.
 */
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using static Britevan.Center.RestApi.Models.Stok.StokModel;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        #region [ STOK KARTI OKU V1 ]

        /// <summary>
        /// GET endpoint: the token is part of the route path, while stokKodu comes from the query
        /// string and defaults to an empty string when omitted. ResponseType only tells Web API
        /// description tooling what the payload type is. The method actually returns an IDataResult
        /// wrapper, whose serialized shape is decided by the result classes.
        /// </summary>
        [HttpGet]
        [Route("api/stok/{token}/oku")]
        [ResponseType(typeof(StokModel))]
        public IDataResult<StokModel> StokOku(string token, [FromUri]string stokKodu = "")
        {
            // The whole body sits in one try block, so database errors and conversion errors
            // raised while mapping the row are all turned into an error result by the catch at the
            // end.
            try
            {
                string hata;
                SecurityModel someModel;
                // TokenKontrol reports through out parameters. A null security model is the only
                // signal this method checks for a failed token, and in that case hata carries the
                // message passed back to the caller.
                Helper.TokenKontrol(token, out hata, out someModel);
                if (someModel == null)
                    return new ErrorDataResult<StokModel>(true, hata);

                // Stays null for admins, who skip the permission lookup entirely.
                YetkiModel yetkiModel = null;
                if (!someModel.Admin)
                {
                    // The permission record is looked up by user id and the screen name "Stok
                    // Kart". Changing this string changes which permission row governs the
                    // endpoint.
                    yetkiModel = Helper.KullaniciYetkiKontrol(someModel.KullaniciId, "Stok Kart");

                    //Kullanıcı yetkisine göre devam ediyor
                    if (yetkiModel != null)
                    {
                        // Only a returned permission record whose ReadIslem is false stops the
                        // request here. When the lookup returns null, execution continues to the
                        // query exactly as it does for admins.
                        if (!yetkiModel.ReadIslem)
                            return new ErrorDataResult<StokModel>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokGoruntulemeYetkisiYok);
                    }
                }

                // A fresh database helper is created for each request. Nothing from it is kept on
                // the controller.
                MsSQLDatabase msSqldb = new MsSQLDatabase();

                // The query's named parameters are supplied through this Hashtable, keyed by the
                // exact placeholder names used in the SQL text below. A key that does not match a
                // placeholder would leave that placeholder unbound.
                Hashtable mshParameters = new Hashtable();
                // The same input value is bound to all four placeholders, because the caller may
                // send either a stock code or any of the card's barcodes. For example, stokKodu
                // "869001" matches a card whose StokKodu, Barkod1, Barkod2 or Barkod3 equals
                // "869001", or a card that has "869001" in the Barkodlar table. With the empty
                // default, only cards with an empty code or barcode can match.
                mshParameters["@StokKodu"] = stokKodu;
                mshParameters["@Barkod1"] = stokKodu;
                mshParameters["@Barkod2"] = stokKodu;
                mshParameters["@Barkod3"] = stokKodu;
                
                // The filter is built from the caller's company and branch codes in the security
                // model. Its text is spliced into the SQL directly after the closing parenthesis
                // of the match condition and before GROUP BY, so it has to be empty or a fragment
                // that continues the WHERE clause.
                string filter = GetStokGenelFilter(someModel.SirketKodu, someModel.SubeKodu);

                // Bakiye is the sum of movement quantities, where rows with GcKod 'G' count as
                // positive and every other GcKod counts as negative. For example, movements G 10,
                // C 3 and G 5 give 10 - 3 + 5 = 12. A card with no movements gets NULL from SUM
                // over the LEFT JOIN, and isnull turns that into 0. Because of this aggregate,
                // every non-aggregated column in the SELECT list must also appear in the GROUP BY
                // list below. Adding a column to one list without the other makes the query fail.
                // The LEFT JOIN to StokKartiEk keeps cards that have no extra-field row; those
                // fields then come back as NULL. The Barkodlar subquery lets a barcode stored
                // outside the three fixed barcode columns still find the card.
                string whereSql = @"SELECT StokKarti.[PluNo]
                                       ,StokKarti.[StokKodu]
                                       ,StokKarti.[StokAdi]
                                       ,StokKarti.[GrupKodu]
                                       ,StokKarti.[Kod1]
                                       ,StokKarti.[Kod2]
                                       ,StokKarti.[Kod3]
                                       ,StokKarti.[Kod4]
                                       ,StokKarti.[Kod5]
                                       ,StokKarti.[OlcuBirim1]
                                       ,StokKarti.[OlcuBirim2]
                                       ,StokKarti.[Pay1]
                                       ,StokKarti.[Payda1]
                                       ,StokKarti.[OlcuBirim3]
                                       ,StokKarti.[Pay2]
                                       ,StokKarti.[Payda2]
                                       ,StokKarti.[AzemiStok]
                                       ,StokKarti.[AsgariStok]
                                       ,StokKarti.[SatisFiyat1]
                                       ,StokKarti.[SatisFiyat2]
                                       ,StokKarti.[SatisFiyat3]
                                       ,StokKarti.[SatisFiyat4]
                                       ,StokKarti.[SatisDovizTipi]
                                       ,StokKarti.[SatisDovizFiyat]
                                       ,StokKarti.[AlisDovizTipi]
                                       ,StokKarti.[AlisDovizFiyat]
                                       ,StokKarti.[SatisKdvOran]
                                       ,StokKarti.[AlisKdvOran]
                                       ,StokKarti.[DepoKodu]
                                       ,StokKarti.[Barkod1]
                                       ,StokKarti.[Barkod2]
                                       ,StokKarti.[Barkod3]
                                       ,StokKarti.[AlisFiyat1]
                                       ,StokKarti.[AlisFiyat2]
                                       ,StokKarti.[AlisFiyat3]
                                       ,StokKarti.[AlisFiyat4]
                                       ,StokKarti.[GirisSeri]
                                       ,StokKarti.[CikisSeri]
                                       ,StokKarti.[SeriBakiye]
                                       ,StokKarti.[SeriMiktar]
                                       ,StokKarti.[Tartili]
                                       ,StokKarti.[KayitTarihi]
                                       ,StokKarti.[KayitYapan]
                                       ,StokKarti.[DuzeltmeTarihi]
                                       ,StokKarti.[DuzeltmeYapan]
                                       ,StokKarti.[Aktarildi]
                                       ,StokKarti.[YazarkasaAktarildi]
                                       ,StokKarti.[Sira]
                                       ,StokKarti.[BiletMi]
                                       ,StokKarti.[BiletTipi]
                                       ,StokKarti.[BiletGecisCarpan]
                                       ,StokKarti.[RiskAdedi]
                                       ,StokKarti.[RiskSuresi]
                                       ,StokKarti.[EksiBakiyeKisit]
                                       ,StokKarti.[SirketKodu]
                                       ,StokKarti.[SubeKodu]
                                       ,StokKarti.[UreticiKodu]
                                       ,StokKarti.[YazarkasaDepartman]
                                       ,StokKarti.[ToptanSatisKdvOrani]
                                       ,StokKarti.[ToptanAlisKdvOrani]
                                       ,StokKarti.[KarmaKoli]
                                       ,StokKarti.[Puan]
                                       ,StokKarti.[Aktif]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha1]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha2]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha3]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha4]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha5]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha6]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha7]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha8]
                                       ,StokKartiEk.[KullaniciTanimliAlfaSaha9]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha1]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha2]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha3]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha4]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha5]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha6]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha7]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha8]
                                       ,StokKartiEk.[KullaniciTanimliNumericSaha9]
                                       ,isnull(sum(case when StokHareket.GcKod = 'G' then StokHareket.Miktar else -StokHareket.Miktar end), 0) as Bakiye
                                  FROM [dbo].[StokKarti] WITH(NOLOCK) 
                                  LEFT JOIN [dbo].[StokKartiEk] WITH(NOLOCK) ON StokKarti.StokKodu = StokKartiEk.StokKodu
                                  LEFT JOIN [dbo].[StokHareket] WITH(NOLOCK) ON StokKarti.StokKodu = StokHareket.StokKodu
                                  WHERE (StokKarti.StokKodu = @StokKodu 
                                      OR StokKarti.Barkod1 = @Barkod1 
                                      OR StokKarti.Barkod2 = @Barkod2 
                                      OR StokKarti.Barkod3 = @Barkod3
                                      OR @StokKodu IN (SELECT Barkod FROM Barkodlar WITH(NOLOCK) WHERE Barkodlar.StokKodu = StokKarti.StokKodu)) " + filter + @"
                                    group by StokKarti.[PluNo]
                                     ,StokKarti.[StokKodu]
                                     ,StokKarti.[StokAdi]
                                     ,StokKarti.[GrupKodu]
                                     ,StokKarti.[Kod1]
                                     ,StokKarti.[Kod2]
                                     ,StokKarti.[Kod3]
                                     ,StokKarti.[Kod4]
                                     ,StokKarti.[Kod5]
                                     ,StokKarti.[OlcuBirim1]
                                     ,StokKarti.[OlcuBirim2]
                                     ,StokKarti.[Pay1]
                                     ,StokKarti.[Payda1]
                                     ,StokKarti.[OlcuBirim3]
                                     ,StokKarti.[Pay2]
                                     ,StokKarti.[Payda2]
                                     ,StokKarti.[AzemiStok]
                                     ,StokKarti.[AsgariStok]
                                     ,StokKarti.[SatisFiyat1]
                                     ,StokKarti.[SatisFiyat2]
                                     ,StokKarti.[SatisFiyat3]
                                     ,StokKarti.[SatisFiyat4]
                                     ,StokKarti.[SatisDovizTipi]
                                     ,StokKarti.[SatisDovizFiyat]
                                     ,StokKarti.[AlisDovizTipi]
                                     ,StokKarti.[AlisDovizFiyat]
                                     ,StokKarti.[SatisKdvOran]
                                     ,StokKarti.[AlisKdvOran]
                                     ,StokKarti.[DepoKodu]
                                     ,StokKarti.[Barkod1]
                                     ,StokKarti.[Barkod2]
                                     ,StokKarti.[Barkod3]
                                     ,StokKarti.[AlisFiyat1]
                                     ,StokKarti.[AlisFiyat2]
                                     ,StokKarti.[AlisFiyat3]
                                     ,StokKarti.[AlisFiyat4]
                                     ,StokKarti.[GirisSeri]
                                     ,StokKarti.[CikisSeri]
                                     ,StokKarti.[SeriBakiye]
                                     ,StokKarti.[SeriMiktar]
                                     ,StokKarti.[Tartili]
                                     ,StokKarti.[KayitTarihi]
                                     ,StokKarti.[KayitYapan]
                                     ,StokKarti.[DuzeltmeTarihi]
                                     ,StokKarti.[DuzeltmeYapan]
                                     ,StokKarti.[Aktarildi]
                                     ,StokKarti.[YazarkasaAktarildi]
                                     ,StokKarti.[Sira]
                                     ,StokKarti.[BiletMi]
                                     ,StokKarti.[BiletTipi]
                                     ,StokKarti.[BiletGecisCarpan]
                                     ,StokKarti.[RiskAdedi]
                                     ,StokKarti.[RiskSuresi]
                                     ,StokKarti.[EksiBakiyeKisit]
                                     ,StokKarti.[SirketKodu]
                                     ,StokKarti.[SubeKodu]
                                     ,StokKarti.[UreticiKodu]
                                     ,StokKarti.[YazarkasaDepartman]
                                     ,StokKarti.[ToptanSatisKdvOrani]
                                     ,StokKarti.[ToptanAlisKdvOrani]
                                     ,StokKarti.[KarmaKoli]
                                     ,StokKarti.[Puan]
                                     ,StokKarti.[Aktif]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha1]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha2]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha3]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha4]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha5]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha6]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha7]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha8]
                                     ,StokKartiEk.[KullaniciTanimliAlfaSaha9]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha1]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha2]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha3]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha4]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha5]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha6]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha7]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha8]
                                     ,StokKartiEk.[KullaniciTanimliNumericSaha9]";

                // Executes the query with the bound parameters and returns all matching rows.
                // Several rows are possible when the input matches different cards through
                // different columns.
                DataTable dtResult = msSqldb.GetDataTable(whereSql, mshParameters);

                // FirstOrDefault runs the deferred query here, inside the try, and keeps only the
                // first row. Since the SQL has no ORDER BY, which card wins when several match is
                // not fixed. Convert.ToString turns a DBNull into an empty string, and the
                // nullable columns rely on that. An empty DepoKodu becomes 0, empty dates and Sira
                // become null, and empty numeric extra fields become 0. Alphanumeric extra fields
                // simply become empty strings.
                var models = (from s in dtResult.AsEnumerable()
                              select new StokModel()
                              {
                                  // Columns converted directly with ToInt32, ToDecimal, ToBoolean,
                                  // ToByte or ToDateTime assume a non-NULL value. A DBNull in any
                                  // of them throws InvalidCastException, which the catch block
                                  // turns into an error result instead of a partial model.
                                  PluNo = Convert.ToInt32(s["PluNo"]),
                                  StokKodu = Convert.ToString(s["StokKodu"]),
                                  StokAdi = Convert.ToString(s["StokAdi"]),
                                  GrupKodu = Convert.ToString(s["GrupKodu"]),
                                  Kod1 = Convert.ToString(s["Kod1"]),
                                  Kod2 = Convert.ToString(s["Kod2"]),
                                  Kod3 = Convert.ToString(s["Kod3"]),
                                  Kod4 = Convert.ToString(s["Kod4"]),
                                  Kod5 = Convert.ToString(s["Kod5"]),
                                  OlcuBirim1 = Convert.ToString(s["OlcuBirim1"]),
                                  OlcuBirim2 = Convert.ToString(s["OlcuBirim2"]),
                                  Pay1 = Convert.ToDecimal(s["Pay1"]),
                                  Payda1 = Convert.ToDecimal(s["Payda1"]),
                                  OlcuBirim3 = Convert.ToString(s["OlcuBirim3"]),
                                  Pay2 = Convert.ToDecimal(s["Pay2"]),
                                  Payda2 = Convert.ToDecimal(s["Payda2"]),
                                  AzemiStok = Convert.ToDecimal(s["AzemiStok"]),
                                  AsgariStok = Convert.ToDecimal(s["AsgariStok"]),
                                  SatisFiyat1 = Convert.ToDecimal(s["SatisFiyat1"]),
                                  SatisFiyat2 = Convert.ToDecimal(s["SatisFiyat2"]),
                                  SatisFiyat3 = Convert.ToDecimal(s["SatisFiyat3"]),
                                  SatisFiyat4 = Convert.ToDecimal(s["SatisFiyat4"]),
                                  SatisDovizTipi = Convert.ToByte(s["SatisDovizTipi"]),
                                  SatisDovizFiyat = Convert.ToDecimal(s["SatisDovizFiyat"]),
                                  AlisDovizTipi = Convert.ToByte(s["AlisDovizTipi"]),
                                  AlisDovizFiyat = Convert.ToDecimal(s["AlisDovizFiyat"]),
                                  SatisKdvOran = Convert.ToDecimal(s["SatisKdvOran"]),
                                  AlisKdvOran = Convert.ToDecimal(s["AlisKdvOran"]),
                                  DepoKodu = string.IsNullOrEmpty(Convert.ToString(s["DepoKodu"])) ? Convert.ToInt16(0) : Convert.ToInt16(s["DepoKodu"]),
                                  Barkod1 = Convert.ToString(s["Barkod1"]),
                                  Barkod2 = Convert.ToString(s["Barkod2"]),
                                  Barkod3 = Convert.ToString(s["Barkod3"]),
                                  AlisFiyat1 = Convert.ToDecimal(s["AlisFiyat1"]),
                                  AlisFiyat2 = Convert.ToDecimal(s["AlisFiyat2"]),
                                  AlisFiyat3 = Convert.ToDecimal(s["AlisFiyat3"]),
                                  AlisFiyat4 = Convert.ToDecimal(s["AlisFiyat4"]),
                                  GirisSeri = Convert.ToString(s["GirisSeri"]),
                                  CikisSeri = Convert.ToString(s["CikisSeri"]),
                                  SeriBakiye = Convert.ToString(s["SeriBakiye"]),
                                  SeriMiktar = Convert.ToString(s["SeriMiktar"]),
                                  Tartili = Convert.ToBoolean(s["Tartili"]),
                                  KayitTarihi = !string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)Convert.ToDateTime(s["KayitTarihi"]) : null,
                                  KayitYapan = Convert.ToString(s["KayitYapan"]),
                                  DuzeltmeTarihi = !string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)Convert.ToDateTime(s["DuzeltmeTarihi"]) : null,
                                  DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                                  Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                                  YazarkasaAktarildi = Convert.ToBoolean(s["YazarkasaAktarildi"]),
                                  Sira = !string.IsNullOrEmpty(Convert.ToString(s["Sira"])) ? (int?)Convert.ToInt32(s["Sira"]) : null,
                                  BiletMi = Convert.ToBoolean(s["BiletMi"]),
                                  BiletTipi = Convert.ToString(s["BiletTipi"]),
                                  BiletGecisCarpan = Convert.ToInt32(s["BiletGecisCarpan"]),
                                  RiskAdedi = Convert.ToInt32(s["RiskAdedi"]),
                                  RiskSuresi = Convert.ToInt32(s["RiskSuresi"]),
                                  EksiBakiyeKisit = Convert.ToDecimal(s["EksiBakiyeKisit"]),
                                  SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                                  SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                                  UreticiKodu = Convert.ToString(s["UreticiKodu"]),
                                  YazarkasaDepartman = Convert.ToInt32(s["YazarkasaDepartman"]),
                                  ToptanSatisKdvOrani = Convert.ToDecimal(s["ToptanSatisKdvOrani"]),
                                  ToptanAlisKdvOrani = Convert.ToDecimal(s["ToptanAlisKdvOrani"]),
                                  KarmaKoli = Convert.ToBoolean(s["KarmaKoli"]),
                                  Puan = Convert.ToInt32(s["Puan"]),
                                  Aktif = Convert.ToBoolean(s["Aktif"]),
                                  KullaniciTanimliAlfaSaha1 = Convert.ToString(s["KullaniciTanimliAlfaSaha1"]),
                                  KullaniciTanimliAlfaSaha2 = Convert.ToString(s["KullaniciTanimliAlfaSaha2"]),
                                  KullaniciTanimliAlfaSaha3 = Convert.ToString(s["KullaniciTanimliAlfaSaha3"]),
                                  KullaniciTanimliAlfaSaha4 = Convert.ToString(s["KullaniciTanimliAlfaSaha4"]),
                                  KullaniciTanimliAlfaSaha5 = Convert.ToString(s["KullaniciTanimliAlfaSaha5"]),
                                  KullaniciTanimliAlfaSaha6 = Convert.ToString(s["KullaniciTanimliAlfaSaha6"]),
                                  KullaniciTanimliAlfaSaha7 = Convert.ToString(s["KullaniciTanimliAlfaSaha7"]),
                                  KullaniciTanimliAlfaSaha8 = Convert.ToString(s["KullaniciTanimliAlfaSaha8"]),
                                  KullaniciTanimliAlfaSaha9 = Convert.ToString(s["KullaniciTanimliAlfaSaha9"]),
                                  KullaniciTanimliNumericSaha1 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha1"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha1"]),
                                  KullaniciTanimliNumericSaha2 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha2"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha2"]),
                                  KullaniciTanimliNumericSaha3 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha3"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha3"]),
                                  KullaniciTanimliNumericSaha4 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha4"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha4"]),
                                  KullaniciTanimliNumericSaha5 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha5"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha5"]),
                                  KullaniciTanimliNumericSaha6 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha6"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha6"]),
                                  KullaniciTanimliNumericSaha7 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha7"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha7"]),
                                  KullaniciTanimliNumericSaha8 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha8"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha8"]),
                                  KullaniciTanimliNumericSaha9 = string.IsNullOrEmpty(Convert.ToString(s["KullaniciTanimliNumericSaha9"])) ? 0 : Convert.ToDouble(s["KullaniciTanimliNumericSaha9"]),
                                  Bakiye = Convert.ToDecimal(s["Bakiye"]),
                              }).FirstOrDefault();

                // Null means the query returned no rows, either because no code or barcode matched
                // or because the company/branch filter excluded the match. Both cases return the
                // same not-found message.
                if (models == null)
                    return new ErrorDataResult<StokModel>(Resources.Resource.StokKoduBulunamadi);

                // Success returns the single mapped card, including its computed Bakiye.
                return new SuccessDataResult<StokModel>(models);
            }
            catch (System.Exception ex)
            {
                // Any exception becomes an error result built from the exception object itself. A
                // database failure and a column conversion failure reach the caller in the same
                // form.
                return new ErrorDataResult<StokModel>(ex);
            }
        }

        #endregion
    }
}
