/*
 * Handles licence activation and lookup, reading sales orders whose extra field EkAciklama4 holds
 * the licence key. LisanceActivation looks up those orders, uses up one seat on the first order
 * line that still has one free, and then builds its reply from GetLicenceInfo. GetLicenceInfo
 * gathers the owner, the user count, the version validity date and the feature flags through the
 * public helpers below. Each helper opens its own MsSQLDatabase and runs its own query, so the
 * helpers can be called in any order. The helpers swallow errors and return defaults, while the
 * two endpoints turn failures into ErrorDataResult replies.
 */
using Britevan.Center.RestApi.Models.Team;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using System;
using System.Data;
using System.Web.Http;
using Britevan.Center.RestApi.Results.Interface;
using System.Web.Http.Description;
using System.Collections;
using System.Linq;

namespace Britevan.Center.RestApi.Controllers
{

    /// <summary>
    /// Hidden from API explorer output, although both routes can still be called.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    public class TeamController : ApiController
    {
        /// <summary>
        /// Each successful call uses up at most one seat and writes that change to the database, so
        /// calling it again with the same body uses up another seat.
        /// </summary>
        [HttpPost]
        [Route("api/team/licence/activation")]
        public IDataResult<LisanceModel> LisanceActivation([FromBody]AktivasyonModel aktivasyon)
        {
            try
            {
                LisanceModel lisans = new LisanceModel();


                // The encrypted device code is what the caller receives as LisansKey when
                // activation succeeds.
                Crypto crypto = new Crypto("YOUR_CRYPTO_KEY");
                var encryptLicenceKey = crypto.EncryptString(aktivasyon.DeviceCode);

                // Returns one row per order whose EkAciklama4 equals the supplied licence key, so
                // several orders can share one key.
                string strSql = @"SELECT 
                                	Siparis.Id,
                                	Siparis.SiparisTip,
                                	Siparis.SiparisNo,
                                	Siparis.CariKodu,
                                	Siparis.Tipi,
                                	SiparisEk.EkAciklama1,
                                	SiparisEk.EkAciklama2,
                                	SiparisEk.EkAciklama3,
                                	SiparisEk.EkAciklama4,
                                	SiparisEk.EkAciklama5,
                                	SiparisEk.EkAciklama6,
                                	SiparisEk.EkAciklama7 
                                FROM SiparisEk with(nolock)
                                inner join Siparis with(nolock) on SiparisEk.SiparisId = Siparis.Id
                                where SiparisEk.EkAciklama4 = @EkAciklama4";

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@EkAciklama4"] = aktivasyon.LicenceKey;
                DataTable dt = db.GetDataTable(strSql, param);

                if (dt.Rows.Count > 0)
                {
                    
                    // The owner name comes from the first matching order only.
                    string lisansSahibi = Convert.ToString(dt.Rows[0]["EkAciklama1"]);

                    bool lisansHakkiYetersiz = false;

                    // Orders are tried one at a time until one of them has a free seat.
                    foreach (DataRow row in dt.Rows)
                    {
                        // Only the base set, pro base set and extra-user stock codes count as
                        // seats, and their values are inlined from Helper.
                        strSql = "select * from SiparisHareket with(nolock) where FisNo = @FisNo and StokKodu IN ('" + Helper.pridetecTemelsetCode + "', '" + Helper.pridetecProTemelsetCode + "', '" + Helper.pridetecEkKullaniciCode + "')";

                        param = new Hashtable();
                        param["@FisNo"] = Convert.ToString(row["SiparisNo"]);
                        // Reassigning dt does not disturb the outer loop, because foreach read
                        // dt.Rows once, before the loop began.
                        dt = db.GetDataTable(strSql, param);

                        foreach(DataRow strow in dt.Rows)
                        {
                            // Miktar is the number of seats bought on the line, and EkAlan2 is how
                            // many have been activated so far; an empty or unparsable EkAlan2
                            // counts as 0.
                            decimal miktar = 0;
                            Decimal.TryParse(Convert.ToString(strow["Miktar"]), out miktar);

                            int adet = 0;
                            Int32.TryParse(!String.IsNullOrEmpty(Convert.ToString(strow["EkAlan2"])) ? Convert.ToString(strow["EkAlan2"]) : "0", out adet);
                            

                            // For example, Miktar 5 with EkAlan2 "3" has a free seat, and EkAlan2
                            // becomes "4"; Miktar 3 with EkAlan2 "3" is full, so the next line is
                            // tried.
                            if(miktar > adet)
                            {
                                lisansHakkiYetersiz = true;

                                adet = adet + 1;
                                param = new Hashtable();
                                param["@Id"] = Convert.ToInt32(strow["Id"]);;

                                Hashtable updateParams = new Hashtable();
                                updateParams["@EkAlan2"] = Convert.ToString(adet);;

                                // Writes the incremented count back to EkAlan2 on the line whose
                                // Id matches.
                                db.Update("SiparisHareket", updateParams, param);

                                // Stops after the first free seat so one activation uses up
                                // exactly one seat.
                                break;
                            }

                        }
                        
                        // Leaves the outer loop as well, so no later order is touched.
                        if(lisansHakkiYetersiz)
                        {
                            break;
                        }
                    }

                    // If every counted line is already full, nothing is written and "Lisans sayısı
                    // aşıldı." is returned.
                    if (lisansHakkiYetersiz)
                    { 
                        // Reuses the full licence details, then replaces LisansKey, which
                        // GetLicenceInfo set to the plain licence number, with the encrypted
                        // device code.
                        var ser = GetLicenceInfo(aktivasyon.LicenceKey);

                        ser.Data.LisansKey = encryptLicenceKey;
                        ser.Data.LisansSahibi = lisansSahibi;
                        ser.Data.SonOnayliVersiyon = "";
                        ser.Data.VersiyonGecerlilikZamani = GetVersiyonGecerlilikZamani(aktivasyon.LicenceKey);

                        return ser;

                    }
                    else
                        return new ErrorDataResult<LisanceModel>("Lisans sayısı aşıldı.");


                }
                else
                    return new ErrorDataResult<LisanceModel>("Lisans bulunamadı!...\nLütfen geçerli bir lisans numarası giriniz.");
            }
            catch (Exception ex)
            {
                // Any exception, including one from the update, comes back as an error result and
                // is not rethrown.
                return new ErrorDataResult<LisanceModel>(ex);
            }
        }



        /// <summary>
        /// Read-only, so unlike activation it never changes seat counts.
        /// </summary>
        [HttpGet]
        [Route("api/team/licence/info")]
        public IDataResult<LisanceModel> GetLicenceInfo(string licenceNumber)
        {
            try
            {
               
                LisanceModel lisans = new LisanceModel();
                
                // Returns each distinct stock code that appears on any order line tied to the
                // licence, one row per code because of the GROUP BY.
                string strSql = @"select StokKodu from SiparisHareket with(nolock) where FisNo IN (SELECT 
                                	Siparis.SiparisNo
                                FROM SiparisEk with(nolock)
                                inner join Siparis with(nolock) on SiparisEk.SiparisId = Siparis.Id
                                where SiparisEk.EkAciklama4 = @EkAciklama4) group by StokKodu";

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@EkAciklama4"] = licenceNumber;
                DataTable dt = db.GetDataTable(strSql, param);

                // No lines at all means the key matches no order with lines, and that is reported
                // as not found.
                if (dt.Rows.Count > 0)
                {
                    lisans.LisansKey = licenceNumber;
                    lisans.LisansSahibi = GetLisansSahibi(licenceNumber);
                    lisans.SonOnayliVersiyon = "";
                    lisans.VersiyonGecerlilikZamani = GetVersiyonGecerlilikZamani(licenceNumber);
                    // These three helpers each run their own query against the same licence key.
                    lisans.KullaniciSayisi = GetKullaniciSayisi(licenceNumber);

                    // Each feature flag is true exactly when its Helper stock code appears among
                    // the licence's order lines.
                    lisans.EFaturaEArsiv = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecEFaturaArsivCode) != null ? true : false;
                    lisans.HizliSatis = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecHizliSatisCode) != null ? true : false;
                    lisans.PosEntegrasyon = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecPosEntegrasyonCode) != null ? true : false;
                    lisans.MobilApp = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecMobilAppCode) != null ? true : false;
                    lisans.TaksitliSatis = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecTaksiliSatisCode) != null ? true : false;
                    lisans.WebServis = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecWebServisCode) != null ? true : false;
                    lisans.PridetecPro = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecProTemelsetCode) != null ? true : false;
                    lisans.Connect = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecConnectCode) != null ? true : false;
                    lisans.OzelApp = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecOzelAppCode) != null ? true : false;
                    lisans.Restoran = dt.AsEnumerable().FirstOrDefault(q => q.Field<string>("StokKodu") == Helper.pridetecRestoranModulCode) != null ? true : false;

                    return new SuccessDataResult<LisanceModel>(lisans);
                }
                else
                    return new ErrorDataResult<LisanceModel>("Lisans bulunamadı!...\nLütfen geçerli bir lisans numarası giriniz.");
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<LisanceModel>(ex);
            }
        }



        /// <summary>
        /// Returns the first matching order's EkAciklama1, or an empty string when nothing matches
        /// or the query fails.
        /// </summary>
        public string GetLisansSahibi(string licenceNumber)
        {

            string sonuc = "";

            try
            {
                string strSql = @"SELECT 
                                    SiparisEk.EkAciklama1
                                FROM SiparisEk with(nolock)
                                inner join Siparis with(nolock) on SiparisEk.SiparisId = Siparis.Id
                                where SiparisEk.EkAciklama4 = @EkAciklama4";

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@EkAciklama4"] = licenceNumber;
                DataTable dt = db.GetDataTable(strSql, param);

                if (dt.Rows.Count > 0)
                {
                    sonuc = Convert.ToString(dt.Rows[0][0]);
                }
            }
            catch { }

            return sonuc;
        }


        /// <summary>
        /// Sums Miktar over the base, pro and extra-user lines of every order for the licence.
        /// </summary>
        public int GetKullaniciSayisi(string licenceNumber)
        {
            Int32 sonuc = 0;

            try
            {
                string strSql = @"select SUM(Miktar) as Miktar from SiparisHareket with(nolock) where FisNo IN (SELECT 
                                	Siparis.SiparisNo
                                FROM SiparisEk with(nolock)
                                inner join Siparis with(nolock) on SiparisEk.SiparisId = Siparis.Id
                                where SiparisEk.EkAciklama4 = @EkAciklama4) AND StokKodu IN ('" + Helper.pridetecTemelsetCode + "', '" + Helper.pridetecProTemelsetCode + "', '" + Helper.pridetecEkKullaniciCode + "') ";

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@EkAciklama4"] = licenceNumber;
                DataTable dt = db.GetDataTable(strSql, param);

                if (dt.Rows.Count > 0)
                {
                    // When nothing matches, SUM gives a single NULL row; converting that DBNull
                    // throws, and the catch leaves 0. A fractional total is rounded to the nearest
                    // even integer, so 2.5 becomes 2 and 3.5 becomes 4.
                    sonuc = Convert.ToInt32(dt.Rows[0][0]);
                }
            }
            catch { }

            return sonuc;
        }


        /// <summary>
        /// Validity ends one year after the latest base, pro or version line date, and falls back
        /// to the current time when there is no such line or the query fails.
        /// </summary>
        public DateTime GetVersiyonGecerlilikZamani(string licenceNumber)
        {
            DateTime sonuc = DateTime.Now;

            try
            {
                string strSql = @"select max(Tarih) Tarih from SiparisHareket with(nolock) where FisNo IN (SELECT 
                                	Siparis.SiparisNo
                                FROM SiparisEk with(nolock)
                                inner join Siparis with(nolock) on SiparisEk.SiparisId = Siparis.Id
                                where SiparisEk.EkAciklama4 = @EkAciklama4) AND StokKodu IN ('" + Helper.pridetecTemelsetCode + "', '" + Helper.pridetecProTemelsetCode + "', '" + Helper.pridetecVersiyonCode + "') ";

                MsSQLDatabase db = new MsSQLDatabase();

                Hashtable param = new Hashtable();
                param["@EkAciklama4"] = licenceNumber;
                DataTable dt = db.GetDataTable(strSql, param);

                if (dt.Rows.Count > 0)
                {
                    // MAX over no rows gives NULL, so this conversion throws and the catch keeps
                    // DateTime.Now.
                    sonuc = Convert.ToDateTime(dt.Rows[0][0]).AddYears(1);
                }
            }
            catch { }

            return sonuc;
        }

    }
}
