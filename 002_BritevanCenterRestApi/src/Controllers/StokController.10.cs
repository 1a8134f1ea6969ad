/*
 * Web API actions on the stock controller manage product images and stock-count (sayım) records.
 * The image actions list, upload and delete images; the count actions suggest the next count code
 * and save a batch of count lines. Each action first checks the token with Helper.TokenKontrol.
 * Admin users skip the permission check; for everyone else KullaniciYetkiKontrol is called with a
 * module name, and the relevant operation flag is checked. The work itself runs as parameterized
 * SQL through MsSQLDatabase. After inserting its rows in one transaction, the upload action
 * returns the result of StokResimleri. Exceptions inside the try blocks come back as error results
 * rather than being rethrown.
 */
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// Returns every StokResimleri row for the given stock code, each with a SitePath built
        /// from the RESIMSITEPATH custom parameter. With the default empty stokKodu, only rows
        /// whose StokKodu equals the empty string match.
        /// </summary>
        [HttpGet]
        [Route("api/stok/{token}/resim/oku")]
        [ResponseType(typeof(List<StokResimleriModel>))]
        public IDataResult<List<StokResimleriModel>> StokResimleri(string token, string stokKodu = "")
        {
            try
            {
                string error;
                SecurityModel securityModel;

                Helper.TokenKontrol(token, out error, out securityModel);

                // A null SecurityModel means the token check failed, and the error text it
                // produced is returned.
                if (securityModel == null)
                    return new ErrorDataResult<List<StokResimleriModel>>(true, error);

                YetkiModel yetkiModel = null;

                if (!securityModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Resim Yöneticisi");

                    // The request is refused only when a permission record exists and its
                    // ReadIslem flag is false; a null record lets it through.
                    if (yetkiModel != null && !yetkiModel.ReadIslem)
                        return new ErrorDataResult<List<StokResimleriModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokResimGoruntulemeYetkisiYok);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable htParams = new Hashtable();

                htParams["@StokKodu"] = stokKodu;

                string sql = "select * from StokResimleri with(nolock) where StokKodu = @StokKodu";
                string sitePath = "";

                ParametreIslemleri getObject = new ParametreIslemleri();

                // Blocks synchronously on the asynchronous parameter read.
                var ozelParams = getObject.OzelParametreOku().Result;

                // Without a RESIMSITEPATH entry, sitePath stays empty and SitePath begins with a
                // slash, e.g. "/ABC123/a.jpg"; with "img" it becomes "img/ABC123/a.jpg".
                OzelParametreDTO stokResimPath = ozelParams.FirstOrDefault(q => q.GrupKodu == "RESIMSITEPATH");

                if (stokResimPath != null)
                    sitePath = stokResimPath.Anahtar;

                DataTable dt = db.GetDataTable(sql, htParams);

                // For a DBNull date, Convert.ToString gives an empty string, so the property
                // becomes null instead of Convert.ToDateTime throwing.
                var stokResimleri = dt.AsEnumerable().Select(s => new StokResimleriModel
                {
                    Id = Convert.ToInt32(s["Id"]),
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    ResimYolu = Convert.ToString(s["ResimYolu"]),
                    ResimAdi = Convert.ToString(s["ResimAdi"]),
                    ResimBoyutu = Convert.ToInt64(s["ResimBoyutu"]),
                    Varsayilan = Convert.ToBoolean(s["Varsayilan"]),
                    Sira = Convert.ToInt32(s["Sira"]),
                    KayitTarihi = !string.IsNullOrEmpty(Convert.ToString(s["KayitTarihi"])) ? Convert.ToDateTime(s["KayitTarihi"]) : (DateTime?)null,
                    KayitYapan = Convert.ToString(s["KayitYapan"]),
                    DuzeltmeTarihi = !string.IsNullOrEmpty(Convert.ToString(s["DuzeltmeTarihi"])) ? Convert.ToDateTime(s["DuzeltmeTarihi"]) : (DateTime?)null,
                    DuzeltmeYapan = Convert.ToString(s["DuzeltmeYapan"]),
                    SitePath = string.Format("{0}/{1}/{2}", sitePath, Convert.ToString(s["StokKodu"]), Convert.ToString(s["ResimAdi"])),
                }).ToList();

                if (stokResimleri == null)
                    return new ErrorDataResult<List<StokResimleriModel>>(Resources.Resource.StokResimBulunamadi);

                // A stock code with no images yields a success result carrying an empty list.
                return new SuccessDataResult<List<StokResimleriModel>>(stokResimleri);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<StokResimleriModel>>(ex);
            }
        }

        /// <summary>
        /// Saves the multipart files under ~/uploads/{stokKodu}, inserts one StokResimleri row per
        /// file in a single transaction, then returns the refreshed image list.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/resim/kaydet")]
        [ResponseType(typeof(List<StokResimleriModel>))]
        public IDataResult<List<StokResimleriModel>> StokResimleriKaydet(string token, string stokKodu)
        {
            try
            {
                string error;
                SecurityModel securityModel;

                Helper.TokenKontrol(token, out error, out securityModel);

                if (securityModel == null)
                    return new ErrorDataResult<List<StokResimleriModel>>(true, error);

                YetkiModel yetkiModel = null;

                if (!securityModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Resim Yöneticisi");

                    if (yetkiModel != null && !yetkiModel.InsertIslem)
                        return new ErrorDataResult<List<StokResimleriModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokResimKaydetmeYetkisiYok);
                }

                var modelState = new Dictionary<string, string[]>();

                // The product must exist before any file is written.
                bool stokExist = StokIslemler.StokKoduKontrol(stokKodu);

                if (!stokExist)
                {
                    modelState.Add("StokKarti.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                    return new ErrorDataResult<List<StokResimleriModel>>(modelState, Resources.Resource.Hata);
                }

                // The multipart check uses the Web API request, but the files themselves are read
                // through System.Web's HttpContext.
                if (!Request.Content.IsMimeMultipartContent())
                {
                    modelState.Add("UnsupportedMediaType", new string[] { Resources.Resource.UnsupportedMediaType });
                    return new ErrorDataResult<List<StokResimleriModel>>(modelState, Resources.Resource.Hata);
                }

                var request = HttpContext.Current.Request;

                if (request.Files.Count > 0)
                {
                    int sira = 0;
                    List<InsertList> list = new List<InsertList>();

                    MsSQLDatabase db = new MsSQLDatabase();
                    Hashtable htParams = new Hashtable();

                    // New images are numbered after the product's existing ones, and only a
                    // product without images gets a default one.
                    htParams["@StokKodu"] = stokKodu;
                    sira = Convert.ToInt32(db.GetDataTable("SELECT ISNULL(MAX(Sira), 0) FROM StokResimleri WITH(NOLOCK) WHERE StokKodu = @StokKodu", htParams).Rows[0][0]);

                    var uploadRoot = System.IO.Path.GetFullPath(HttpContext.Current.Server.MapPath("~/uploads/"));
                    // GetFullPath resolves segments such as "..", so a stock code that climbs out
                    // of the uploads folder is caught by the KlasorIcinde check below.
                    var root = System.IO.Path.GetFullPath(HttpContext.Current.Server.MapPath("~/uploads/" + stokKodu));

                    if (!KlasorIcinde(root, uploadRoot))
                    {
                        modelState.Add("StokKarti.StokKodu", new string[] { Resources.Resource.StokKoduBulunamadi });
                        return new ErrorDataResult<List<StokResimleriModel>>(modelState, Resources.Resource.Hata);
                    }

                    // Enumerating request.Files yields form field keys, and each key is used to
                    // fetch its posted file.
                    foreach (string file in request.Files)
                    {
                        sira++;

                        var postedFile = request.Files[file];
                        // GetFileName keeps only the last segment of whatever name the client
                        // sent.
                        var fileName = System.IO.Path.GetFileName(postedFile.FileName);
                        var path = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, fileName));

                        // Returning here ends the loop: files saved earlier in this request remain
                        // on disk and no rows are inserted.
                        if (string.IsNullOrEmpty(fileName) || !KlasorIcinde(path, root))
                            return new ErrorDataResult<List<StokResimleriModel>>(Resources.Resource.DosyaBulunamadi);

                        if (!System.IO.Directory.Exists(root))
                            System.IO.Directory.CreateDirectory(root);

                        postedFile.SaveAs(path);

                        // A fresh Hashtable per file is needed because each InsertList keeps a
                        // reference to its own Data table.
                        htParams = new Hashtable();

                        htParams["@StokKodu"] = stokKodu;
                        // ResimYolu stores the full server-side path, while SitePath is rebuilt at
                        // read time from the stock code and file name.
                        htParams["@ResimYolu"] = path;
                        htParams["@ResimAdi"] = fileName;
                        htParams["@ResimBoyutu"] = postedFile.ContentLength;
                        // Example: for a product with no images, sira starts at 0, so the first
                        // file gets Sira 1 with Varsayilan true and the second gets 2 with false.
                        // If the existing maximum is 3, new files get 4 and 5 and neither becomes
                        // the default.
                        htParams["@Varsayilan"] = sira == 1;
                        htParams["@Sira"] = sira;
                        htParams["@KayitTarihi"] = DateTime.Now;
                        htParams["@KayitYapan"] = securityModel.KullaniciAdi;

                        list.Add(new InsertList
                        {
                            TableName = "StokResimleri",
                            Data = htParams
                        });
                    }

                    // All rows for this upload go through one InsertTransaction call; a count of 0
                    // is reported as KayitYapilamadi.
                    int count = db.InsertTransaction(securityModel, list, true);

                    if (count > 0)
                    {
                        // Calling StokResimleri re-runs the token check and the read-permission
                        // check. A user who has insert but not read permission therefore gets the
                        // read error after the files are saved.
                        var stokResimleri = StokResimleri(token, stokKodu);

                        return stokResimleri;
                    }
                    else
                    {
                        return new ErrorDataResult<List<StokResimleriModel>>(Resources.Resource.KayitYapilamadi);
                    }
                }
                else
                {
                    return new ErrorDataResult<List<StokResimleriModel>>(Resources.Resource.DosyaBulunamadi);
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<List<StokResimleriModel>>(ex);
            }
        }

        private static bool KlasorIcinde(string yol, string klasor)
        {
            string taban = klasor.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return yol.StartsWith(taban, StringComparison.OrdinalIgnoreCase) && yol.Length > taban.Length;
        }

        [HttpDelete]
        [Route("api/stok/{token}/resim/sil")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokResimleriSil(string token, long id)
        {
            try
            {
                string error;
                SecurityModel securityModel;

                Helper.TokenKontrol(token, out error, out securityModel);

                if (securityModel == null)
                    return new ErrorResult(true, error);

                YetkiModel yetkiModel = null;

                if (!securityModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Resim Yöneticisi");

                    if (yetkiModel != null && !yetkiModel.DeleteIslem)
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.StokResimSilmeYetkisiYok);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable htParams = new Hashtable();

                htParams["@Id"] = id;

                int count = db.Delete("StokResimleri", htParams);

                // A count of 0 means no row matched the Id.
                if (count > 0)
                    return new SuccessResult(Resources.Resource.SilmeBasarili);

                return new ErrorResult(Resources.Resource.SilmeYapilamadi + ": " + Resources.Resource.SilmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }

        /// <summary>
        /// Proposes the next 15-character count code for a series, scoped to the caller's company
        /// and branch.
        /// </summary>
        [HttpGet]
        [Route("api/stok/{token}/sayim/yeni-sayim-kodu")]
        [ResponseType(typeof(string))]
        public IDataResult<string> YeniSayimKodu(string token, string seri = "0")
        {
            // A whitespace-only series becomes "0", but the trim is used only for this test, so "
            // A" keeps its leading space.
            if (string.IsNullOrEmpty(seri.Trim()))
                seri = "0";

            int seriSize = seri.Length;

            // The default is series, zeros, then "1". For seri "0", PadLeft(13) gives 13 zeros, so
            // the code is "000000000000001"; for "A1" it is "A1" plus 12 zeros plus "1". This line
            // runs before the try, so a series of 15 or more characters makes PadLeft throw
            // instead of producing an error result.
            string yeniSayimKodu = string.Format("{0}{1}1", seri, "0".PadLeft(14 - seriSize, '0'));

            try
            {
                string error;
                SecurityModel securityModel;

                Helper.TokenKontrol(token, out error, out securityModel);

                if (securityModel == null)
                    return new ErrorDataResult<string>(true, error);

                YetkiModel yetkiModel = null;

                if (!securityModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Sayım");

                    if (yetkiModel != null && !yetkiModel.ReadIslem)
                        return new ErrorDataResult<string>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.SayimGoruntulemeYetkisiYok);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable htParams = new Hashtable();

                htParams["@SirketKodu"] = securityModel.SirketKodu;
                htParams["@SubeKodu"] = securityModel.SubeKodu;
                // Matches codes that begin with the series followed by a zero. Sorting these
                // zero-padded strings descending puts the highest number first.
                htParams["@SeriDeseni"] = seri + "0%";

                string sql = "SELECT top 1 SayimKodu FROM Sayim WITH(NOLOCK) WHERE SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu AND SayimKodu LIKE @SeriDeseni ORDER BY SayimKodu DESC";
                DataTable dt = db.GetDataTable(sql, htParams);

                if (dt.Rows.Count > 0)
                {
                    string deger = "";

                    DataRow dr = dt.Rows[0];

                    // Codes shorter than 15 characters take their digits from index 2, whatever
                    // the series length. Otherwise the 15 − seriSize characters after the series
                    // are used.
                    if (Convert.ToString(dr["SayimKodu"]).Length < 15)
                        deger = Convert.ToString(dr["SayimKodu"]).Substring(2, Convert.ToString(dr["SayimKodu"]).Length - 2);
                    else
                        deger = Convert.ToString(dr["SayimKodu"]).Substring(seriSize, 15 - seriSize);

                    // If the digits fail to parse, value stays 0 and the next number becomes 1.
                    // Example: last code "000000000000007" with seri "0" gives "00000000000007" →
                    // 7 → 8 → "000000000000008".
                    long.TryParse(deger, out long value);
                    value++;

                    yeniSayimKodu = string.Format("{0}{1}", seri, Convert.ToString(value).PadLeft(15 - seriSize, '0'));
                }

                if (yeniSayimKodu.Length < 15)
                    yeniSayimKodu = yeniSayimKodu.PadLeft(15, '0');

                return new SuccessDataResult<string>(yeniSayimKodu, Resources.Resource.SiradakiNumara);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<string>(ex);
            }
        }

        /// <summary>
        /// Validates a batch of count lines against the general parameters, makes sure the first
        /// line's count code is unused, and inserts all lines in one transaction.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/sayim/kaydet")]
        [ResponseType(typeof(Results.Result))]
        public IResult StokSayimKaydet(string token, [FromBody] List<SayimModel> sayims)
        {
            try
            {
                string error;
                SecurityModel securityModel;

                Helper.TokenKontrol(token, out error, out securityModel);

                if (securityModel == null)
                    return new ErrorResult(true, error);

                YetkiModel yetkiModel = null;

                if (!securityModel.Admin)
                {
                    yetkiModel = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Sayım");

                    if (yetkiModel != null && !yetkiModel.InsertIslem)
                        return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.SayimKaydetmeYetkisiYok);
                }

                var modelState = new Dictionary<string, string[]>();

                ParametreIslemleri getObject = new ParametreIslemleri();

                // Blocks synchronously on the asynchronous parameter read for the caller's company
                // and branch.
                GenelParametreler parametreler = getObject.GenelParametreOku(securityModel.SirketKodu, securityModel.SubeKodu).Result;

                if (parametreler.DepoUygulamasi)
                {
                    // A DepoKodu that converts to 0 counts as missing. A value that cannot convert
                    // to an integer throws, and the catch returns that exception as the error.
                    var data = sayims.Where(q => q.DepoKodu == null || Convert.ToInt32(q.DepoKodu) == 0).Count();

                    if (data > 0)
                    {
                        modelState.Add("Sayim.DepoKodu", new string[] { Resources.Resource.DepoKoduGirilmeyenKayitlarVar });
                        return new ErrorResult(modelState, Resources.Resource.Hata);
                    }
                }

                if (parametreler.SayimKoduKullanilsin)
                {
                    // When the count-code setting is on, every line must carry a code, not just
                    // the first.
                    var data = sayims.Where(q => string.IsNullOrEmpty(q.SayimKodu)).Count();

                    if (data > 0)
                    {
                        modelState.Add("Sayim.SayimKodu", new string[] { Resources.Resource.SayimKoduGirilmeli });
                        return new ErrorResult(modelState, Resources.Resource.Hata);
                    }
                }

                List<InsertList> list = new List<InsertList>();
                List<UpdateList> updateList = new List<UpdateList>();

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable htParams = new Hashtable();
                Hashtable htValidate = new Hashtable();

                // Only the first line's code is checked, left-padded to 15 zeros so that "7"
                // matches a stored "000000000000007". An empty list fails here with an exception,
                // which the catch turns into an error result.
                htValidate["@SayimKodu"] = sayims.FirstOrDefault().SayimKodu?.PadLeft(15, '0');
                htValidate["@SirketKodu"] = securityModel.SirketKodu;
                htValidate["@SubeKodu"] = securityModel.SubeKodu;

                string sql = "select * from Sayim with(nolock) where SirketKodu = @SirketKodu and SubeKodu = @SubeKodu and SayimKodu = @SayimKodu";
                DataTable dtSayim = db.GetDataTable(sql, htValidate);

                // If any existing row in the same company and branch already uses this code, the
                // whole batch is rejected.
                if (dtSayim.Rows.Count > 0)
                    return new ErrorResult(string.Format(Resources.Resource.KullanilmisSayimKodu, sayims.FirstOrDefault().SayimKodu));

                foreach (SayimModel sayim in sayims)
                {
                    htParams = new Hashtable();

                    htParams["@StokKodu"] = sayim.StokKodu;
                    htParams["@DepoKodu"] = sayim.DepoKodu;
                    htParams["@Miktar"] = sayim.Miktar;
                    htParams["@MaliyetFiyat"] = sayim.MaliyetFiyat;
                    htParams["@Aciklama"] = sayim.Aciklama;
                    htParams["@Tarih"] = sayim.Tarih;
                    // Each line is padded the same way. Lines may carry codes that differ from the
                    // first one, and those other codes were not checked above.
                    htParams["@SayimKodu"] = sayim.SayimKodu?.PadLeft(15, '0');
                    htParams["@SayimAciklama"] = sayim.SayimAciklama;
                    htParams["@KayitTarihi"] = DateTime.Now;
                    htParams["@KayitYapan"] = securityModel.KullaniciAdi;
                    htParams["@SirketKodu"] = securityModel.SirketKodu;
                    htParams["@SubeKodu"] = securityModel.SubeKodu;

                    list.Add(new InsertList
                    {
                        TableName = "Sayim",
                        Data = htParams
                    });
                }

                int count = 0;

                // With an empty list, count stays 0 and the failure message is returned.
                if (list.Count > 0)
                    count = db.InsertTransaction(securityModel, list, true);

                if (count > 0)
                    return new SuccessResult(Resources.Resource.SayimKayitBasarili);

                return new ErrorResult(Resources.Resource.SayimKayitBasarisiz);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex);
            }
        }
    }
}
