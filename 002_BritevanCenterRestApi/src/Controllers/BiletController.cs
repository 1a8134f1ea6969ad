/*
 * Lists the reservation time slots for a stock code on a requested day, with each slot's remaining
 * capacity. The POST endpoint first validates the model. It then checks the token and, for
 * non-admin users, read permission on "Biletler". Next it loads the configured slots and calls
 * RezervasyonDolulukBilgisi once per slot to sum the tickets already booked at that start time.
 * Failures are returned as error results rather than thrown.
 */
using Britevan.Center.RestApi.Models.Bilet;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;

namespace Britevan.Center.RestApi.Controllers
{
    public class BiletController : ApiController
    {
        /// <summary>
        /// Sums Adet over active tickets whose BaslangicTarihi equals the given moment exactly.
        /// isnull makes the sum 0 when no rows match, and any exception also leaves the result at
        /// 0.
        /// </summary>
        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        public int RezervasyonDolulukBilgisi(string stokKodu, DateTime zaman)
        {
            int ret = 0;
            try
            {
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable htParam = new Hashtable();
                htParam["@StokKodu"] = stokKodu;
                htParam["@BaslangicTarihi"] = zaman;

                string sql = @"select isnull(sum(Adet), 0) as Adet from Bilet with(nolock)
                                 where StokKodu = @StokKodu
                                 and BaslangicTarihi = @BaslangicTarihi
                                 and Aktif = 1";
                DataTable dt = db.GetDataTable(sql, htParam);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    ret = Convert.ToInt32(row["Adet"]);
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        [HttpPost]
        [Route("api/bilet/{token}/slots")]
        [System.Web.Http.Description.ResponseType(typeof(List<RezervasyonSlotResponse>))]
        public IDataResult<List<RezervasyonSlotResponse>> RezervasyonZamanlari(string token, [FromBody]RezervasyonSlotRequest request)
        {
            try
            {
                // When validation fails, every field's errors are returned, and the first
                // non-empty message becomes the headline text instead of "Model Hata".
                if (!ModelState.IsValid)
                {
                    string hata = "Model Hata";
                    var errors = ModelState.ToDictionary(
                        kvp => kvp.Key,
                        kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());

                    var errorMessages = errors.Values.FirstOrDefault(q => q.Length > 0);
                    if (errorMessages != null)
                    {
                        hata = errorMessages[0];
                    }

                    return new ErrorDataResult<List<RezervasyonSlotResponse>>(errors, hata);
                }

                string sonuc = "";
                Models.Kernel.SecurityModel security = null;
                // A null security model means the token was rejected, and sonuc carries the reason
                // returned to the caller.
                Helper.TokenKontrol(token, out sonuc, out security);
                if (security == null)
                {
                    return new ErrorDataResult<List<RezervasyonSlotResponse>>(true, sonuc);
                }

                Models.Kernel.YetkiModel yetki = null;
                // Admins skip the per-user permission lookup entirely.
                if (!security.Admin)
                {
                    yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Biletler");
                    if (yetki == null || !yetki.ReadIslem)
                    {
                        return new ErrorDataResult<List<RezervasyonSlotResponse>>("Yetkisiz İşlem: Kullanıcının bilet görüntüleme yetkisi yoktur.");
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable htParam = new Hashtable();
                htParam["@StokKodu"] = request.StokKodu;

                // Each detail row of the stock code's reservation settings becomes one slot, in
                // order of the stored BaslangicZaman.
                string sql = @"select 
                                 	RezervasyonAyarDetay.*
                                 from RezervasyonAyar with(nolock)
                                 inner join RezervasyonAyarDetay with(nolock) on RezervasyonAyar.Id = RezervasyonAyarDetay.RezervasyonAyarId
                                 where StokKodu = @StokKodu
                                 order by BaslangicZaman asc";
                DataTable dt = db.GetDataTable(sql, htParam);

                List<RezervasyonSlotResponse> data = new List<RezervasyonSlotResponse>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow drData = dt.Rows[i];

                    long Id = long.Parse(Convert.ToString(drData["Id"]));
                    long RezervasyonAyarId = long.Parse(Convert.ToString(drData["RezervasyonAyarId"]));
                    DateTime BaslangicZaman = Convert.ToDateTime(drData["BaslangicZaman"]);
                    DateTime BitisZaman = Convert.ToDateTime(drData["BitisZaman"]);
                    int Kapasite = Convert.ToInt32(drData["Kapasite"]);

                    // Only the time of day is taken from the slot, and the date comes from
                    // request.Tarih. For example, a slot starting at 10:30:00 is looked up at
                    // 10:30:00 on the requested day. The text is built as dd.MM.yyyy and parsed
                    // back with Convert.ToDateTime, so it relies on the current culture reading
                    // that format.
                    int RezKapasite = RezervasyonDolulukBilgisi(request.StokKodu, Convert.ToDateTime($"{request.Tarih:dd.MM.yyyy} {BaslangicZaman:HH:mm:ss}"));

                    // Nothing clamps this value, so it can go negative when bookings exceed
                    // capacity. For example, Kapasite 20 with 23 booked gives -3.
                    int KalanKapasite = Kapasite - RezKapasite;

                    // A slot is Available only when capacity remains and its start on the
                    // requested day is later than the server's local DateTime.Now.
                    data.Add(new RezervasyonSlotResponse
                    {
                        Id = Id,
                        StartTime = Convert.ToDateTime($"{request.Tarih:dd.MM.yyyy} {BaslangicZaman:HH:mm:ss}"),
                        EndTime = Convert.ToDateTime($"{request.Tarih:dd.MM.yyyy} {BitisZaman:HH:mm:ss}"),
                        Capacity = KalanKapasite,
                        Available = KalanKapasite > 0 && Convert.ToDateTime($"{request.Tarih:dd.MM.yyyy} {BaslangicZaman:HH:mm:ss}") > DateTime.Now
                    });
                }
                return new SuccessDataResult<List<RezervasyonSlotResponse>>(data);
            }
            catch (Exception ex)
            {
                // Any failure while loading or converting rows is wrapped into an error result
                // instead of propagating.
                return new ErrorDataResult<List<RezervasyonSlotResponse>>(ex);
            }
        }
    }
}
