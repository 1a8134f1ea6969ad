/*
 * Serves cash register (Kasa) data over Web API. A hidden helper works out the next receipt number
 * for quick collections, and a paged GET endpoint lists cash registers. The listing runs in a
 * fixed order: validate the paging arguments, resolve the token to a security context, check read
 * permission for non-admin users, and add the company/branch filter to the SQL. It then runs a
 * single paged query and maps the rows into models plus paging info. Each failure along the way
 * returns an error result instead of throwing.
 */
using Britevan.Center.RestApi.Models.Kasa;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class KasaController : ApiController
    {
        /// <summary>
        /// Returns the next receipt number as a 15-digit zero-padded string, counted separately for
        /// "G" and "C" records. For example, a current maximum of 41 gives "000000000000042".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public string YeniBelgeNo(HizliTahsilatTipi tahsilTipi)
        {
            // This is the fallback number when no receipt exists yet for the requested code.
            string FisNo = "000000000000001";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable par = new Hashtable();
            // Incoming and outgoing collections are numbered separately, "G" for Gelir and "C" for
            // every other type.
            par["@GirisCikisKod"] = tahsilTipi == HizliTahsilatTipi.Gelir ? "G" : "C";
            // FisNo is cast to bigint so that MAX compares numbers rather than text, where "9"
            // would rank above "10".
            string sql = @"SELECT MAX(CAST(FisNo AS bigint)) FisNo FROM HizliTahsilat WITH(NOLOCK) WHERE GirisCikisKod = @GirisCikisKod";
            DataTable dt = db.GetDataTable(sql, par);
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                // MAX over no matching rows still returns one row holding NULL. This check, not
                // the row count, is what detects that empty case.
                if (!string.IsNullOrEmpty(Convert.ToString(r["FisNo"])))
                {
                    FisNo = Convert.ToString(Convert.ToInt32(r["FisNo"]) + 1).PadLeft(15, '0');
                }
            }

            return FisNo;
        }

        [HttpGet]
        [Route("api/kasa/{token}/liste")]
        [ResponseType(typeof(List<KasaRehberModel>))]
        public IDataResult<List<KasaRehberModel>> KasaListesi(string token, [Range(1, int.MaxValue, ErrorMessage = "En az 1 girmelisiniz.")] int page = 1, [Range(1, 100, ErrorMessage = "En az 1, en fazla 100 girmelisiniz.")] int pageSize = 20)
        {
            try
            {
                // Skip is the number of rows before the requested page. For example, page 3 with
                // pageSize 20 skips 40 rows.
                int skip = (page - 1) * pageSize;

                // The Range attributes on page and pageSize feed ModelState. All errors are
                // returned keyed by parameter, and the first non-empty message becomes the warning
                // text.
                if (!ModelState.IsValid)
                {
                    string uyari = "Model Hata";
                    var errors = ModelState.ToDictionary(
                    kvp => kvp.Key,
                    kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray()
                    );

                    string[] ilkHata = errors.Values.FirstOrDefault(q => q.Length > 0);

                    if (ilkHata != null)
                    {
                        uyari = ilkHata[0];
                    }

                    return new ErrorDataResult<List<KasaRehberModel>>(errors, uyari);
                }
                string mesaj = "";
                Models.Kernel.SecurityModel security = null;
                // A failed token check leaves security null and puts the reason in mesaj.
                Helper.TokenKontrol(token, out mesaj, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<KasaRehberModel>>(true, mesaj);
                }

                YetkiModel yetkiKontrol = null;
                // Admins skip the permission check. For other users, access is refused only when a
                // permission record exists and denies reading; a null record lets the request
                // through.
                if (!security.Admin)
                {
                    yetkiKontrol = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Kasa Tanımla");

                    if (yetkiKontrol != null && yetkiKontrol.ReadIslem == false)
                    {
                        return new ErrorDataResult<List<KasaRehberModel>>("Yetkisiz İşlem: Kullanıcının kasa görüntüleme yetkisi yoktur.");
                    }
                }

                // The filter is pasted into the SQL text after "WHERE 1=1". It must therefore be
                // empty or start with a connective such as AND.
                string subeFilter = KasaIslemler.GetKasaGenelFilter(security.SirketKodu, security.SubeKodu);

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Skip"] = skip;
                parameters["@Take"] = pageSize;

                // COUNT(*) OVER() is evaluated before OFFSET/FETCH, so every returned row carries
                // the full filtered total. Currency type 0 is shown as TL, and DovizDegerTipi
                // values other than 1–3 fall back to 'Döviz Alış'.
                string sql = $@"SELECT 
                                   totalCount = COUNT(*) OVER(),
                                   Kasa.KasaKodu,
                                   Kasa.KasaAdi,
                                   Kasa.SonDevirTarihi,
                                   Kasa.SonDevirTutari,
                                   Kasa.DovizliKasa,
                                   CONVERT(nvarchar(5), Kasa.DovizTipi) + '-' + case when Kasa.DovizTipi = 0 then 'TL' else DovizIsim.Isim end AS DovizTuru,
                                   case when Kasa.DovizDegerTipi = 1 then 'Döviz Satış'
                                        when Kasa.DovizDegerTipi = 2 then 'Efektif Alış'
                                        when Kasa.DovizDegerTipi = 3 then 'Efektif Satış'
                                   else 'Döviz Alış' end as DovizDegerTipi,
                                   Kasa.DovizDevirTutari
                                FROM Kasa WITH(NOLOCK) 
                                LEFT JOIN DovizIsim WITH(NOLOCK) ON Kasa.DovizTipi = DovizIsim.Id WHERE 1=1 {subeFilter}
                                 ORDER BY Kasa.KasaKodu ASC
                                OFFSET     @Skip ROWS    
                                FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = db.GetDataTable(sql, parameters);

                var result = dt.AsEnumerable().Select(s => new KasaRehberModel()
                {
                    KasaKodu = System.Convert.ToString(s["KasaKodu"]),
                    KasaAdi = System.Convert.ToString(s["KasaAdi"]),
                    SonDevirTarihi = string.IsNullOrEmpty(System.Convert.ToString(s["SonDevirTarihi"])) ? default(DateTime?) : System.Convert.ToDateTime(s["SonDevirTarihi"]),
                    SonDevirTutari = System.Convert.ToDecimal(s["SonDevirTutari"]),
                    DovizliKasa = System.Convert.ToBoolean(s["DovizliKasa"]),
                    DovizTuru = System.Convert.ToString(s["DovizTuru"]),
                    DovizDegerTipi = System.Convert.ToString(s["DovizDegerTipi"]),
                    DovizDevirTutari = System.Convert.ToDecimal(s["DovizDevirTutari"]),
                }).ToList();

                // The total is read from the first row. A page past the end returns no rows, so it
                // reports 0 even when records exist.
                int totalCount = dt.Rows.Count > 0 ? System.Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Partial pages round up. For example, 45 records with pageSize 20 give 3 pages.
                int totalPage = (int)System.Math.Ceiling((double)totalCount / pageSize);

                Britevan.Center.RestApi.Results.PageInfoDto pageInfoDto = new Britevan.Center.RestApi.Results.PageInfoDto()
                {
                    CurrentPage = page,
                    PageSize = result.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage,
                };

                return new SuccessDataResult<List<KasaRehberModel>>(result, pageInfoDto);
            }
            catch (Exception ex)
            {
                // Any exception, including a failed conversion during mapping, is wrapped into an
                // error result.
                return new ErrorDataResult<List<KasaRehberModel>>(ex);
            }
        }
    }
}
