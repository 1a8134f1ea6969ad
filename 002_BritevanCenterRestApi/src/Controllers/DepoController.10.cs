/*
 * Handles the approve, reject and delete actions on a warehouse transfer through one POST
 * endpoint, and also holds helper methods hidden from the API explorer that read or update order
 * and Connect settings data. The endpoint checks the model state first, then resolves the token
 * into a security model, then checks the user's permission unless they are an admin. It then
 * builds lists of table operations and passes the whole list to a single `DeleteTransaction` or
 * `UpdateTransaction` call. Each helper creates its own `MsSQLDatabase` and a `Hashtable` of named
 * parameters. The four `GetListPlatformApiInfo*` methods differ only in the `PlatformId` they
 * filter on and the DTO type they deserialize into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.ModelBinding;
using System.Web.UI.WebControls;
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Connect;
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Britevan.Center.RestApi.Resources;
using Newtonsoft.Json;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        /// <summary>
        /// Selects what `DatIslem` does. `Sil` (2) takes the delete path and is checked against the
        /// delete permission; `Onay` (0) and `Red` (1) both take the update path and are checked
        /// against the update permission.
        /// </summary>
        public enum DatIslemType
        {
            Onay=0,
            Red=1,
            Sil=2,
        }

        /// <summary>
        /// `token` comes from the route; `id` and `datIslem` are simple types, so Web API binds
        /// them from the query string, and `dat` comes from the body.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/dat/islem")]
        [System.Web.Http.Description.ResponseType(typeof(Result))]
        public async Task<IResult> DatIslem(string token, int id, [FromBody] DatDetay dat, DatIslemType datIslem)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resource.ModelHata;
                    // Maps each model-state key to the array of its error messages, so the
                    // response carries every field's errors.
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    // Picks the first key whose array is non-empty and uses its first message as
                    // the description. If no key has a message, the generic `Resource.ModelHata`
                    // text stays.
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);
                    if (errValues != null)
                    {
                        description = errValues[0];
                    }
                    return new ErrorResult(err, description);
                }

                /*token kontrol*/
                string error = "";
                // `TokenKontrol` returns both an error text and a security model. A null security
                // model means the token was rejected, and `error` explains why.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;
                if (security == null)
                {
                    return new ErrorResult(true, error);
                }
                /*token kontrol*/

                /*kullanıcı yetki kontrol*/
                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Depolar arası transfer");
                    // The flag checked depends on the action: a delete needs `DeleteIslem`, while
                    // approve and reject need `UpdateIslem`.
                    if (yetki != null && !(datIslem == DatIslemType.Sil ? yetki.DeleteIslem : yetki.UpdateIslem))
                    {
                        return new ErrorDataResult<List<DatDetay>>(Resource.YetkisizIslem);
                    }
                }
                /*kullanıcı yetki kontrol*/

                /*işlem*/
                List<UpdateList> updateList = new List<UpdateList>();
                List<DeleteList> deleteList = new List<DeleteList>();

                // Three parameter sets follow. One matches the single `StokHareket` row by `id`,
                // and one matches rows by voucher number, stock code, `FaturaTip` "8" and the
                // caller's `Donem`. The third matches `StokSeri` rows whose `StokHareketId` equals
                // `id`.
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable()
                {
                    { "@Id", id }
                };
                Hashtable parametersDepoTransfer = new Hashtable()
                {
                    { "@FisNo", dat.FisNo },
                    { "@StokKodu", dat.StokKodu },
                    { "@FaturaTip", "8" },
                    { "@Donem", security.Donem }
                };
                Hashtable parametersStokSeri = new Hashtable()
                {
                    { "@StokHareketId", id }
                };

                // The same `data` table is shared by both update entries, so the row matched by
                // `id` and the rows matched by voucher get identical `Onay`/`Red` values.
                Hashtable data = new Hashtable();

                switch (datIslem)
                {
                    case DatIslemType.Onay:
                        // `Onay` and `Red` are always written as opposites, so a row is never
                        // marked both approved and rejected by this method.
                        data["@Onay"] = true;
                        data["@Red"] = false;
                        updateList.Add(new UpdateList { TableName = "StokHareket", Data = data, Param = parameters });
                        updateList.Add(new UpdateList { TableName = "StokHareket", Data = data, Param = parametersDepoTransfer });
                        break;
                    case DatIslemType.Red:
                        data["@Onay"] = false;
                        data["@Red"] = true;
                        updateList.Add(new UpdateList { TableName = "StokHareket", Data = data, Param = parameters });
                        updateList.Add(new UpdateList { TableName = "StokHareket", Data = data, Param = parametersDepoTransfer });
                        break;
                    case DatIslemType.Sil:
                        // The `StokSeri` rows pointing at `id` are listed before the `StokHareket`
                        // row with that `id`, followed by the voucher-matched rows. The list is
                        // handed over in this order.
                        deleteList.Add(new DeleteList { TableName = "StokSeri", Data = parametersStokSeri });
                        deleteList.Add(new DeleteList { TableName = "StokHareket", Data = parameters });
                        deleteList.Add(new DeleteList { TableName = "StokHareket", Data = parametersDepoTransfer });
                        break;
                }
                // `sonuc` is the count returned by the database call. If `datIslem` holds an
                // integer outside the enum, no case runs and `UpdateTransaction` receives an empty
                // list.
                var sonuc = datIslem == DatIslemType.Sil ? await db.DeleteTransaction(deleteList) : await db.UpdateTransaction(updateList);

                // Any positive count counts as success; zero leads to the generic "could not save"
                // message.
                if (sonuc > 0)
                {
                    return new SuccessResult(Resource.KayitBasarili);
                }
                return new ErrorResult($"{Resource.KayitYapilamadi}: {Resource.KayitBeklenmeyenHata}");
                /*işlem*/
            }
            catch (Exception ex)
            {
                // Any exception, including one from the token or permission helpers, becomes an
                // error result carrying only its message.
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Marks every `ConnectSiparisEk` row with the given `SiparisId` as billed (or not), with
        /// the invoice number. `FaturaAciklama` is written only when `aciklama` is non-null, so
        /// passing null leaves the stored description unchanged. It returns true when at least one
        /// row was updated.
        /// </summary>
        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<bool> SetOrderBillingInfo(long orderId, string faturaNo, string aciklama = null, bool faturalandi = true)
        {
            MsSQLDatabase db = new MsSQLDatabase();

            Hashtable parameters = new Hashtable();
            parameters["@SiparisId"] = orderId;
            Hashtable data = new Hashtable();
            data["@Faturalandi"] = faturalandi;
            data["@FaturaNo"] = faturaNo;
            if (aciklama != null) data["@FaturaAciklama"] = aciklama;

            int recordCount = await db.Update("ConnectSiparisEk", data, parameters);
            return recordCount > 0;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> SiparisPlasiyerBul(string siparisNo)
        {
            string result = "";

            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SiparisNo"] = siparisNo;
            // `NOLOCK` reads without waiting on locks, so the value may come from data that is not
            // yet committed.
            string query = "SELECT * FROM Siparis WITH(NOLOCK) WHERE SiparisNo = @SiparisNo";
            DataTable dt = await dbMSSQL.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = Convert.ToString(dr["PlasiyerKodu"]);
            }

            return result;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<List<SiparisToplamaFatura>> GetSiparisToplamaReady(long orderId)
        {
            // `result` stays null both when no rows match and when any exception is swallowed
            // below. Callers therefore get either null or a non-empty list, never an empty list.
            List<SiparisToplamaFatura> result = null;
            try
            {
                // Keeps only collection lines whose collection header has `Durum` = 2 and where
                // some quantity was actually collected (`ToplananMiktar` > 0), for the given
                // order.
                string query = @"select 
	sh.StokKodu,
    sh.SiparisMiktar,
	sh.ToplananMiktar
from SiparisToplama st with(nolock)
inner join SiparisToplamaHareket sh with(nolock) on st.Id = sh.SiparisToplamaId
where st.Durum = 2
and sh.SiparisId = @SiparisId
and sh.ToplananMiktar > 0";
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@SiparisId"] = orderId;
                DataTable dt = await db.GetDataTable(query, parameters);
                // `Convert.ToDecimal` throws on `DBNull`. That exception is caught below and also
                // yields null.
                if (dt.Rows.Count > 0)
                    result = dt.AsEnumerable().Select(d => new SiparisToplamaFatura
                    {
                        StokKodu = Convert.ToString(d["StokKodu"]),
                        SiparisMiktar = Convert.ToDecimal(d["SiparisMiktar"]),
                        ToplananMiktar = Convert.ToDecimal(d["ToplananMiktar"])
                    }).ToList();
            }
            catch
            {

            }
            return result;
        }

        #region Connect
        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<List<ConnectApiAyarlariDto<CallCenterApiDto>>> GetListPlatformApiInfoForCallCenter()
        {
            // This initial list is replaced by the query result, so a query with no rows returns
            // an empty list, not null. No try/catch is present here, so database and JSON errors
            // reach the caller.
            List<ConnectApiAyarlariDto<CallCenterApiDto>> apis = new List<ConnectApiAyarlariDto<CallCenterApiDto>>();

            string query = "select * from ConnectApiAyarlari with(nolock) where Aktif = @Aktif and PlatformId = @PlatformId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            // Only active rows of platform 300 are read. The other three methods repeat this with
            // 301, 302 and 303.
            parameters["@PlatformId"] = 300;
            parameters["@Aktif"] = true;
            DataTable dt = await db.GetDataTable(query, parameters);
            // Each row's `PlatformInfo` column holds JSON that is deserialized into the
            // platform-specific settings type. Only `Id`, `PlatformId` and `PlatformInfo` are
            // copied.
            apis = dt.AsEnumerable().Select(d => new ConnectApiAyarlariDto<CallCenterApiDto>
            {
                Id = Convert.ToInt32(d["Id"]),
                PlatformId = Convert.ToInt32(d["PlatformId"]),
                PlatformInfo = JsonConvert.DeserializeObject<CallCenterApiDto>(Convert.ToString(d["PlatformInfo"])),
            }).ToList();

            return apis;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<List<ConnectApiAyarlariDto<BayiiSiparisApiDto>>> GetListPlatformApiInfoForBayii()
        {
            List<ConnectApiAyarlariDto<BayiiSiparisApiDto>> apis = new List<ConnectApiAyarlariDto<BayiiSiparisApiDto>>();

            string query = "select * from ConnectApiAyarlari with(nolock) where Aktif = @Aktif and PlatformId = @PlatformId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            // Same query as the call-center variant, but for `PlatformId` 301, with `PlatformInfo`
            // read as `BayiiSiparisApiDto`.
            parameters["@PlatformId"] = 301;
            parameters["@Aktif"] = true;
            DataTable dt = await db.GetDataTable(query, parameters);
            apis = dt.AsEnumerable().Select(d => new ConnectApiAyarlariDto<BayiiSiparisApiDto>
            {
                Id = Convert.ToInt32(d["Id"]),
                PlatformId = Convert.ToInt32(d["PlatformId"]),
                PlatformInfo = JsonConvert.DeserializeObject<BayiiSiparisApiDto>(Convert.ToString(d["PlatformInfo"])),
            }).ToList();

            return apis;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<List<ConnectApiAyarlariDto<MagazaSiparisApiDto>>> GetListPlatformApiInfoForMagaza()
        {
            List<ConnectApiAyarlariDto<MagazaSiparisApiDto>> apis = new List<ConnectApiAyarlariDto<MagazaSiparisApiDto>>();

            string query = "select * from ConnectApiAyarlari with(nolock) where Aktif = @Aktif and PlatformId = @PlatformId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            // Same query again, for `PlatformId` 302, with `PlatformInfo` read as
            // `MagazaSiparisApiDto`.
            parameters["@PlatformId"] = 302;
            parameters["@Aktif"] = true;
            DataTable dt = await db.GetDataTable(query, parameters);
            apis = dt.AsEnumerable().Select(d => new ConnectApiAyarlariDto<MagazaSiparisApiDto>
            {
                Id = Convert.ToInt32(d["Id"]),
                PlatformId = Convert.ToInt32(d["PlatformId"]),
                PlatformInfo = JsonConvert.DeserializeObject<MagazaSiparisApiDto>(Convert.ToString(d["PlatformInfo"])),
            }).ToList();

            return apis;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public async Task<List<ConnectApiAyarlariDto<MerkezSiparisApiDto>>> GetListPlatformApiInfoForMerkez()
        {
            List<ConnectApiAyarlariDto<MerkezSiparisApiDto>> apis = new List<ConnectApiAyarlariDto<MerkezSiparisApiDto>>();

            string query = "select * from ConnectApiAyarlari with(nolock) where Aktif = @Aktif and PlatformId = @PlatformId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            // Same query again, for `PlatformId` 303, with `PlatformInfo` read as
            // `MerkezSiparisApiDto`.
            parameters["@PlatformId"] = 303;
            parameters["@Aktif"] = true;
            DataTable dt = await db.GetDataTable(query, parameters);
            apis = dt.AsEnumerable().Select(d => new ConnectApiAyarlariDto<MerkezSiparisApiDto>
            {
                Id = Convert.ToInt32(d["Id"]),
                PlatformId = Convert.ToInt32(d["PlatformId"]),
                PlatformInfo = JsonConvert.DeserializeObject<MerkezSiparisApiDto>(Convert.ToString(d["PlatformInfo"])),
            }).ToList();

            return apis;
        }
        #endregion
    }
}
