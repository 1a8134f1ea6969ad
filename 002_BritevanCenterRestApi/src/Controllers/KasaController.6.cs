/*
 * Deletes and lists quick collection and payment receipts (HizliTahsilat) for the company and
 * branch bound to the caller's token. Both endpoints first resolve the token through
 * Helper.TokenKontrol and, for non-admin users, check the "Hızlı Tahsilat" permission. The delete
 * path queues delete and update entries keyed by receipt number, account code, company and branch,
 * sends them to the database in two calls, and reports success from the combined row count. The
 * list path checks every column name with KolonAdiGecerli, turns each filter into a parameterized
 * predicate, and pages the joined rows with OFFSET/FETCH. It then maps the rows into
 * HizliTahsilatModel and takes paging figures from a windowed count.
 */
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kasa;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Configuration;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class KasaController : ApiController
    {
        #region HIZLI TAHSILAT/ODEME
        /// <summary>
        /// Removes one quick receipt and the rows derived from it in the cash, account, bank,
        /// cheque and promissory note tables. tahsilatTipi picks G for Tahsilat and C for any other
        /// value, and every direction-dependent key follows it. So fisNo and cariKodu match only if
        /// they are passed with the type the receipt was saved under. Returns an ErrorResult for a
        /// bad token, a missing delete permission, zero affected rows or any exception.
        /// </summary>
        [HttpDelete, Route("api/kasa/hizli-tahsilat/{token}/sil")]
        [ResponseType(typeof(RestApi.Results.Result))]
        public IResult HizliTahsilatSil(string token, HizliTahsilatTipi tahsilatTipi, string fisNo, string cariKodu)
        {
            try
            {
                string hata = "";
                SecurityModel security;
                // TokenKontrol signals failure by leaving security null and putting the message in
                // hata, which is returned as it stands.
                Helper.TokenKontrol(token, out hata, out security);
                if (security == null)
                {
                    return new ErrorResult(true, hata);
                }
                // Admins skip the permission lookup. For other users a null result from
                // KullaniciYetkiKontrol lets the delete go on, and only a returned record with
                // DeleteIslem false blocks it.
                var yetki = security.Admin ? null : Helper.KullaniciYetkiKontrol(security.KullaniciId, "Hızlı Tahsilat");
                if (yetki != null)
                {
                    if (!yetki.DeleteIslem)
                        return new ErrorResult("Yetkisiz İşlem: Kullanıcının Hızlı Tahsilat silme yetkisi yoktur.");
                }
                // No delete or update is sent before the two calls at the end, so an exception
                // while the lists are being built leaves the tables unchanged.
                MsSQLDatabase database = new MsSQLDatabase();
                List<UpdateList> updateList = new List<UpdateList>();
                List<DeleteList> deleteList = new List<DeleteList>();

                // A new Hashtable is created for every entry because the lists hold references.
                // Changing one shared table would also change the entries already queued.
                Hashtable param = new Hashtable();
                // The receipt header row is matched on direction, receipt number, account code,
                // company and branch.
                param["@GirisCikisKod"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "G" : "C";
                param["@FisNo"] = fisNo;
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList() { TableName = "HizliTahsilat", Data = param });

                // Cash movements of the receipt use Tip H and the same G/C code, here under the
                // key GCKod.
                param = new Hashtable();
                param["@Tip"] = "H";
                param["@GCKod"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "G" : "C";
                param["@FisNo"] = fisNo;
                param["@Kod"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList() { TableName = "KasaHareket", Data = param });

                // Account movements of kind N. A Tahsilat adds Borc 0 and a payment adds Alacak 0,
                // so only the zero side changes with direction. Example: deleting a Tahsilat gives
                // BelgeNo, HareketTuru N, CariKodu, SirketKodu, SubeKodu and Borc 0.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "N";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if(tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });



                // Bank account movement with HareketTipi 0. The account code is matched through
                // Aciklama, not a code column. BorcAlacak is B for Tahsilat and A otherwise.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTipi"] = 0;
                param["@HareketTuru"] = 1;
                param["@BorcAlacak"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "B" : "A";
                param["@Aciklama"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList() { TableName = "BankaHesapHareket", Data = param });

                // Account movements of kind K, with the same zero-side rule as kind N.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "K";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });

                // Same as the first bank entry except for HareketTipi 1. Both entries are queued,
                // so movements of both types under this receipt are targeted.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTipi"] = 1;
                param["@HareketTuru"] = 1;
                param["@BorcAlacak"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "B" : "A";
                param["@Aciklama"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList() { TableName = "BankaHesapHareket", Data = param });

                // Account movements of kind X, with the same zero-side rule.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "X";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });

                // On a Tahsilat, cheques received on this receipt are deleted outright. They are
                // matched by HizliTahsilatFisNo and VerenKod.
                param = new Hashtable();
                param["@HizliTahsilatFisNo"] = fisNo;
                param["@VerenKod"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if(tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {                    
                    deleteList.Add(new DeleteList() { TableName = "Cek", Data = param });                    
                }
                else
                {
                    
                    // On a payment, cheques are not deleted but updated. The Hashtable built just
                    // above is replaced with the oldVerildi keys. The update clears the exit date,
                    // receiver, bordro and receipt links and sets SonDurum to B and Yeri to P.
                    param = new Hashtable();
                    param["@oldVerildiHizliTahsilatNo"] = fisNo;
                    param["@oldVerilenKod"] = cariKodu;
                    param["@SirketKodu"] = security.SirketKodu;
                    param["@SubeKodu"] = security.SubeKodu;
                    Hashtable updateData = new Hashtable();
                    updateData["@CikisTarihi"] = null;
                    updateData["@VerilenKod"] = null;
                    updateData["@SonDurum"] = "B";
                    updateData["@Yeri"] = "P";
                    updateData["@VerildiBodroNo"] = null;
                    updateData["@VerildiHizliTahsilatNo"] = null;
                    updateList.Add(new UpdateList() { TableName = "Cek", Data = updateData, Param = param });
                }

                // Account movements of kind C, which sit alongside the cheque rows, with the same
                // zero-side rule.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "C";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });

                // Promissory notes (Senet) follow the same split as cheques: they are deleted on a
                // Tahsilat and restored with the same six-field update otherwise.
                param = new Hashtable();
                param["@HizliTahsilatFisNo"] = fisNo;
                param["@VerenKod"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    deleteList.Add(new DeleteList() { TableName = "Senet", Data = param });
                }
                else
                {

                    param = new Hashtable();
                    param["@oldVerildiHizliTahsilatNo"] = fisNo;
                    param["@oldVerilenKod"] = cariKodu;
                    param["@SirketKodu"] = security.SirketKodu;
                    param["@SubeKodu"] = security.SubeKodu;
                    Hashtable updateData = new Hashtable();
                    updateData["@CikisTarihi"] = null;
                    updateData["@VerilenKod"] = null;
                    updateData["@SonDurum"] = "B";
                    updateData["@Yeri"] = "P";
                    updateData["@VerildiBodroNo"] = null;
                    updateData["@VerildiHizliTahsilatNo"] = null;
                    updateList.Add(new UpdateList() { TableName = "Senet", Data = updateData, Param = param });
                }


                // Account movements of kind S, which sit alongside the promissory note rows, with
                // the same zero-side rule.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "S";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });

                // BorcCek rows are matched by VerilenKodu, not VerenKod, and are deleted for both
                // directions.
                param = new Hashtable();
                param["@HizliTahsilatFisNo"] = fisNo;
                param["@VerilenKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList() { TableName = "BorcCek", Data = param });

                // Kind R movements also carry OdemeKodu BorcCek, so the match is narrowed to rows
                // tied to that table.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "R";
                param["@OdemeKodu"] = "BorcCek";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });

                // BorcSenet rows are matched like BorcCek and are also deleted for both
                // directions.
                param = new Hashtable();
                param["@HizliTahsilatFisNo"] = fisNo;
                param["@VerilenKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                deleteList.Add(new DeleteList() { TableName = "BorcSenet", Data = param });

                // Kind T movements carry OdemeKodu BorcSenet. This is the last entry queued.
                param = new Hashtable();
                param["@BelgeNo"] = fisNo;
                param["@HareketTuru"] = "T";
                param["@OdemeKodu"] = "BorcSenet";
                param["@CariKodu"] = cariKodu;
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                if (tahsilatTipi == HizliTahsilatTipi.Tahsilat)
                {
                    param["@Borc"] = 0;
                }
                else
                {
                    param["@Alacak"] = 0;
                }
                deleteList.Add(new DeleteList() { TableName = "CariHareket", Data = param });

                


                // Deletes are sent before updates in two separate calls, and their affected counts
                // are added together. On a Tahsilat, updateList stays empty.
                int delete = database.DeleteTransaction(deleteList);
                delete += database.UpdateTransaction(updateList);

                // Only the combined total is checked. For example, if only the header row and one
                // account movement are removed (total 2), the call still reports success.
                if (delete > 0)
                {
                    return new SuccessResult("Silme yapıldı.");
                }
                else
                {
                    return new ErrorResult("Silme yapılamadı. Lütfen verilerinizin doğruluğundan emin olduktann sonra tekrar deneyiniz.");
                }
            }
            catch (Exception ex)
            {
                // Any exception from token checks, list building or the database calls is wrapped
                // into an ErrorResult, not thrown to the caller.
                return new ErrorResult(ex);
            }
        }







        /// <summary>
        /// Returns one page of quick receipts in the given direction, joined with the account name
        /// from CariKarti. A null body falls back to page 1 of 20 rows, sorted by FisNo ascending,
        /// with no filters.
        /// </summary>
        [HttpPost, Route("api/kasa/hizli-tahsilat/{token}/liste")]
        [ResponseType(typeof(List<HizliTahsilatModel>))]
        public IDataResult<List<HizliTahsilatModel>> HizliTahsilatListesi(string token, HizliTahsilatTipi tahsilatTipi, [FromBody] FilterModel filters)
        {
            try
            {
                string hata = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out hata, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<HizliTahsilatModel>>(true, hata);
                }
                // Follows the same admin and null-permission rules as the delete, but checks
                // ReadIslem.
                var yetki = security.Admin ? null : Helper.KullaniciYetkiKontrol(security.KullaniciId, "Hızlı Tahsilat");
                if (yetki != null && !yetki.ReadIslem)
                    return new ErrorDataResult<List<HizliTahsilatModel>>("Yetkisiz İşlem:\nKullanıcının Hızlı Tahsilat görüntüleme yetkisi yoktur.");

                if (filters == null)
                    filters = new FilterModel()
                    {
                        Page = 1,
                        PageSize = 20,
                        Order = FilterModel.OrderBy.ASC,
                        OrderColumn = "FisNo",
                        Search = new List<SearchModel>()
                    };

                var query = $"";
                // Worked example: Page 3 with PageSize 20 gives Skip 40, so rows 41 to 60 are
                // fetched.
                var skip = (filters.Page - 1) * filters.PageSize;

                // An empty or null sort column falls back to FisNo before validation, so it does
                // not fail the check.
                if (string.IsNullOrEmpty(filters.OrderColumn))
                    filters.OrderColumn = "FisNo";

                // The sort column and every filter column are written into the SQL text instead of
                // being bound. That is why each must pass KolonAdiGecerli, while every filter
                // value goes through a parameter.
                if (!KolonAdiGecerli(filters.OrderColumn))
                    return new ErrorDataResult<List<HizliTahsilatModel>>("Geçersiz sıralama kolonu.");

                string paramSearch = "";
                // Order is turned into text by its enum member name, for example ASC, and appended
                // after the column.
                string sort = $"{filters.OrderColumn} {filters.Order.ToString()}";

                MsSQLDatabase database = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@Skip"] = skip;
                param["@Take"] = filters.PageSize;
                param["@GirisCikisKod"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "G" : "C";
                param["@SirketKodu"] = security.SirketKodu;
                param["@SubeKodu"] = security.SubeKodu;
                int sira = 0;
                // The loop returns on the first invalid filter column, so no query is run with
                // part of the filters.
                foreach (var search in filters.Search)
                {
                    if (!KolonAdiGecerli(search.Column))
                        return new ErrorDataResult<List<HizliTahsilatModel>>("Geçersiz filtre kolonu.");
                    // sira++ yields the value before incrementing. Example: filters on Tarih and
                    // then CariKodu get the names f0_Tarih and f1_CariKodu.
                    var ad = "f" + sira++ + "_" + search.Column;

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            // Each filter binds a parameter named after its position and column,
                            // so two filters on the same column keep their own values.
                            paramSearch += $" AND {search.Column} {"="} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            paramSearch += $" AND {search.Column} {"!="} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            paramSearch += $" AND {search.Column} {"<"} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            paramSearch += $" AND {search.Column} {">"} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            paramSearch += $" AND {search.Column} {"<="} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            paramSearch += $" AND {search.Column} {">="} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                        // Between binds its upper bound under the same name plus 2. Example: the
                        // first filter on Tarih uses @f0_Tarih and @f0_Tarih2.
                        case SearchModel.FilterOperator.Between:
                            paramSearch += $" AND ({search.Column} {"between"} @{ad} AND @{ad}2)";
                            param["@" + ad] = search.Value;
                            param["@" + ad + "2"] = search.Value2;
                            break;
                        // The % wildcards are added to the bound value, not the SQL text, so the
                        // column is compared with LIKE against a parameter.
                        case SearchModel.FilterOperator.Contains:
                            paramSearch += $" AND {search.Column} {"like"} @{ad}";
                            param["@" + ad] = $"%{search.Value}%";
                            break;
                        // The value is split on commas and each piece gets its own parameter.
                        // Example: "A,B" as the first filter on Tip gives Tip IN
                        // (@f0_Tip_in0,@f0_Tip_in1). Pieces are not trimmed, so "A, B" binds " B"
                        // with a leading space.
                        case SearchModel.FilterOperator.In:
                            {
                                var inDegerler = search.Value.Split(',');
                                paramSearch += $" AND {search.Column} {"IN"} ({ string.Join(",", inDegerler.Select((s, i) => "@" + ad + "_in" + i)) })";
                                for (int i = 0; i < inDegerler.Length; i++)
                                    param["@" + ad + "_in" + i] = inDegerler[i];
                            }
                            break;
                        case SearchModel.FilterOperator.NotIn:
                            {
                                var notInDegerler = search.Value.Split(',');
                                // NOT IN uses the same "_in" parameter suffix as IN. The filter's
                                // own name prefix keeps it apart from an IN on the same column.
                                paramSearch += $" AND {search.Column} {"NOT IN"} ({ string.Join(",", notInDegerler.Select((s, i) => "@" + ad + "_in" + i)) })";
                                for (int i = 0; i < notInDegerler.Length; i++)
                                    param["@" + ad + "_in" + i] = notInDegerler[i];
                            }
                            break;
                        // StartWith puts the wildcard only at the end of the value.
                        case SearchModel.FilterOperator.StartWith:
                            paramSearch += $" AND {search.Column} {"like"} @{ad}";
                            param["@" + ad] = $"{search.Value}%";
                            break;
                        // EndWith puts the wildcard only at the start of the value.
                        case SearchModel.FilterOperator.EndWith:
                            paramSearch += $" AND {search.Column} {"like"} @{ad}";
                            param["@" + ad] = $"%{search.Value}";
                            break;
                        // Any operator not listed is treated as equality.
                        default:
                            paramSearch += $" AND {search.Column} {"="} @{ad}";
                            param["@" + ad] = search.Value;
                            break;
                    }
                }

                // The inner query applies direction, company and branch. WHERE 1 = 1 lets each
                // filter be appended with AND. Filters and sort act on RP1, so they see
                // HizliTahsilat columns and CariIsim by their plain names. COUNT(*) OVER() is
                // computed before OFFSET/FETCH, so each returned row carries the full filtered
                // count.
                query = @"select totalCount = COUNT(*) OVER(), * from (
                                        SELECT 
                                            HizliTahsilat.*, 
                                            CariKarti.CariIsim
                                         FROM HizliTahsilat WITH(NOLOCK) 
                                            INNER JOIN CariKarti WITH(NOLOCK) ON  HizliTahsilat.CariKodu = CariKarti.CariKodu 
                                        WHERE GirisCikisKod = @GirisCikisKod AND HizliTahsilat.SirketKodu = @SirketKodu AND HizliTahsilat.SubeKodu = @SubeKodu) AS RP1
                                  WHERE 1 = 1 " + paramSearch + @"
                                  order by " + sort + @"
                                  OFFSET @Skip ROWS
                                  FETCH NEXT @Take ROWS ONLY; ";

                var data = database.GetDataTable(query, param);

                // Empty KayitTarihi and DuzeltmeTarihi values become null rather than being
                // converted. ExtraNumeric1 and ExtraNumeric2 go through a string and float.Parse,
                // so they follow the current culture's number format.
                var vals = data.AsEnumerable().Select(s => new HizliTahsilatModel
                {
                    GirisCikisKod = Convert.ToString(s["GirisCikisKod"]),
                    FisNo = Convert.ToString(s["FisNo"]),
                    Tarih = Convert.ToDateTime(s["Tarih"]),
                    CariKodu = Convert.ToString(s["CariKodu"]),
                    CariIsim = Convert.ToString(s["CariIsim"]),
                    ToplamTutar = Convert.ToDecimal(s["ToplamTutar"]),
                    PlasiyerKodu = Convert.ToString(s["PlasiyerKodu"]),
                    ProjeKodu = Convert.ToString(s["ProjeKodu"]),
                    KayitTarihi = string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["KayitTarihi"]),
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? (DateTime?)null : Convert.ToDateTime(s["DuzeltmeTarihi"]),
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    KayitAciklama = Convert.ToString(s["KayitAciklama"]),
                    BelgeNo = Convert.ToString(s["BelgeNo"]),
                    SirketKodu = Convert.ToInt32(s["SirketKodu"]),
                    SubeKodu = Convert.ToInt32(s["SubeKodu"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    ExtraAlfaNumeric1 = Convert.ToString(s["ExtraAlfaNumeric1"]),
                    ExtraAlfaNumeric2 = Convert.ToString(s["ExtraAlfaNumeric2"]),
                    ExtraNumeric1 = float.Parse(Convert.ToString(s["ExtraNumeric1"])),
                    ExtraNumeric2 = float.Parse(Convert.ToString(s["ExtraNumeric2"]))
                }).ToList();

                // The total is read from the first row. A page with no rows, including one past
                // the last page, reports 0.
                var totalCount = data.Rows.Count > 0 ? Convert.ToInt32(data.Rows[0]["totalCount"]) : 0;
                // Worked example: 45 matching rows with PageSize 20 gives 2.25, rounded up to 3
                // pages.
                var totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);
                // PageSize here is the number of rows actually returned, not the size requested.
                // On the last page of the example above it is 5.
                var pagingDto = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = vals.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                var result = new SuccessDataResult<List<HizliTahsilatModel>>(vals, pagingDto);
                return result;
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<HizliTahsilatModel>>(ex);
            }
        }

        /// <summary>
        /// Accepts a letter or underscore followed by letters, digits or underscores. CariKodu
        /// passes, while 1Kod, Cari.Kodu, names with spaces, empty strings and null fail. Because
        /// dotted names are rejected, filters and sorting must use the unqualified column names of
        /// RP1.
        /// </summary>
        private static bool KolonAdiGecerli(string kolon)
        {
            return !string.IsNullOrEmpty(kolon) && Regex.IsMatch(kolon, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        #endregion
    }
}
