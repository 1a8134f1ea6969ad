/*
 * Serves three warehouse endpoints. One sets a flag on an order's extension row, one loads a
 * single order with its extension, addresses and lines, and one returns a paged, filtered list of
 * stock transfer movements. Every endpoint runs the same steps in order: it resolves the token
 * with Helper.TokenKontrol, then for non-admin users checks a named permission with
 * Helper.KullaniciYetkiKontrol, and only then reaches MsSQLDatabase through Hashtables of named
 * parameters. In the listing, client-supplied column names are checked by IsSafeSqlColumnName
 * before they are spliced into SQL text, and values are always bound as parameters.
 * AddInFilterParameters expands comma-separated lists into numbered parameters. Outcomes are
 * reported through SuccessResult and ErrorResult objects rather than through HTTP status codes.
 */
using Britevan.Center.RestApi.Models.Connect;
using Britevan.Center.RestApi.Models.Depo;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using static Britevan.Center.RestApi.Models.Genel.SearchModel;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        /// <summary>
        /// Sets AppTalimat to 1 on the ConnectSiparisEk rows whose SiparisId matches the route
        /// value, and returns a plain success or error result.
        /// </summary>
        [HttpGet]
        [Route("api/depo/{token}/siparis/talimat-bas/{siparisId}")]
        public async Task<IResult> TalimatBas(string token, long siparisId)
        {
            // The try covers the token and permission checks as well as the update, so any
            // exception from them comes back as an ErrorResult carrying its message.
            try
            {
                //Token Check
                string errorText = "";
                // A null security object means the token was rejected; its error text is returned
                // as is, and no database work is done.
                var tokenResponse = await Helper.TokenKontrol(token);
                errorText = tokenResponse.error;
                var security = tokenResponse.security;

                if (security == null)
                {
                    return new ErrorResult(true, errorText);
                }

                //Yetki Kontrol
                if (!security.Admin)
                {
                    // Only a permission record that exists and has ReadIslem false denies access;
                    // when the lookup returns null, the request goes on as if permitted.
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                        if (!yetki.ReadIslem)
                            return new ErrorResult(Resources.Resource.YetkisizIslem + ":\n" +
                                           Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                }

                MsSQLDatabase db = new MsSQLDatabase();

                // data holds the columns to set and parameters holds the match condition, so the
                // update writes AppTalimat = 1 where SiparisId = siparisId.
                Hashtable data = new Hashtable();
                data.Add("@AppTalimat", 1);

                Hashtable parameters = new Hashtable();
                parameters.Add("@SiparisId", siparisId);

                // The update's return value is not checked, so success is reported even when no
                // row has that SiparisId.
                await db.Update("ConnectSiparisEk", data, parameters);

                return new SuccessResult();
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Reads one order by Id. This method has no try block, so a failed query or a failed
        /// column conversion leaves the method as an exception instead of an ErrorDataResult.
        /// </summary>
        [HttpGet]
        [Route("api/depo/{token}/siparis/{orderId}")]
        public async Task<IDataResult<ConnectSiparisDto>> GetOrder(string token, long orderId)
        {
            string errorText = "";
            var tokenResponse = await Helper.TokenKontrol(token);
            errorText = tokenResponse.error;
            var security = tokenResponse.security;
            if (security == null)
            {
                return new ErrorDataResult<ConnectSiparisDto>(true, errorText);
            }

            //Yetki Kontrol
            if (!security.Admin)
            {
                // Same rule as the other endpoints: a null permission record does not block, and
                // only ReadIslem false returns the unauthorized message.
                var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Siparişler");
                if (yetki != null)
                    if (!yetki.ReadIslem)
                        return new ErrorDataResult<ConnectSiparisDto>(Resources.Resource.YetkisizIslem + ":\n" +
                                      Resources.Resource.ConnectSiparisGoruntulemeYetkiYok);
            }

            // This instance is always replaced by the FirstOrDefault result below, so when no
            // order row is found the method returns success with null data.
            var result = new ConnectSiparisDto();

            // The INNER JOIN means an order without a matching ConnectSiparisEk row yields no row
            // at all, and so a null result.
            var queryOrder = "SELECT * FROM [dbo].[ConnectSiparis] s with(nolock) INNER JOIN [dbo].[ConnectSiparisEk] e with(nolock) on s.Id = e.SiparisId where s.Id = @SiparisId";
            var queryOrderLines =
                "SELECT * FROM [dbo].[ConnectSiparisKalemleri] with(nolock) where SiparisId = @SiparisId";
            var queryShipment =
                "SELECT * FROM [dbo].[ConnectSiparisTeslimatAdres] with(nolock) where SiparisId = @SiparisId";
            var queryInvoice =
                "SELECT * FROM [dbo].[ConnectSiparisFaturaAdres] with(nolock) where SiparisId = @SiparisId";
            // One parameter table is shared by all four queries, since each filters only on
            // @SiparisId.
            var parameters = new Hashtable();
            parameters.Add("@SiparisId", orderId);

            var db = new MsSQLDatabase();
            // The four reads run one after another without a transaction and with NOLOCK hints.
            // The header, lines and addresses may therefore come from slightly different moments.
            var dtOrder = await db.GetDataTable(queryOrder, parameters);
            var dtLine = await db.GetDataTable(queryOrderLines, parameters);
            var dtShipment = await db.GetDataTable(queryShipment, parameters);
            var dtInvoice = await db.GetDataTable(queryInvoice, parameters);

            // Each field is read from the joined header row. Only TeslimTarihi and KargoApiId
            // accept database nulls: Convert.ToString turns DBNull into an empty string, which is
            // mapped to null. The numeric, date and boolean conversions and long.Parse expect a
            // value in the other columns.
            result = dtOrder.AsEnumerable().Select(d => new ConnectSiparisDto
            {
                Id = long.Parse(Convert.ToString(d["Id"])),
                SiparisTarihi = Convert.ToDateTime(d["SiparisTarihi"]),
                SiparisNo = Convert.ToString(d["SiparisNo"]),
                MusteriIsim = Convert.ToString(d["MusteriIsim"]),
                MusteriEmail = Convert.ToString(d["MusteriEmail"]),
                VergiNumarasi = Convert.ToString(d["VergiNumarasi"]),
                TcKimlikNo = Convert.ToString(d["TcKimlikNo"]),
                ToplamIskonto = Convert.ToDecimal(d["ToplamIskonto"]),
                Toplam = Convert.ToDecimal(d["Toplam"]),
                ParaBirimi = Convert.ToString(d["ParaBirimi"]),
                TeslimTarihi = string.IsNullOrEmpty(Convert.ToString(d["TeslimTarihi"])) ? default(DateTime?) : Convert.ToDateTime(d["TeslimTarihi"]),
                TicariFatura = Convert.ToBoolean(d["TicariFatura"]),
                Durum = Convert.ToInt32(d["Durum"]),
                OdemeTipi = Convert.ToString(d["OdemeTipi"]),
                SiparisEk = new ConnectSiparisEkDto
                {
                    Platform = Convert.ToInt32(d["Platform"]),
                    PlatformApiId = Convert.ToInt32(d["PlatformApiId"]),
                    PlatformSiparisNo = Convert.ToString(d["PlatformSiparisNo"]),
                    PlatformDurum = Convert.ToString(d["PlatformDurum"]),
                    KargoAdi = Convert.ToString(d["KargoAdi"]),
                    Aciklama = Convert.ToString(d["Aciklama"]),
                    FaturaLinki = Convert.ToString(d["FaturaLinki"]),
                    Hediye = Convert.ToBoolean(d["Hediye"]),
                    KargoGonderiKodu = Convert.ToString(d["KargoGonderiKodu"]),
                    KargoTakipKodu = Convert.ToString(d["KargoTakipKodu"]),
                    KargoTakipLinki = Convert.ToString(d["KargoTakipLinki"]),
                    SiparisId = long.Parse(Convert.ToString(d["SiparisId"])),
                    KargoApiId =
                        string.IsNullOrEmpty(Convert.ToString(d["KargoApiId"]))
                            ? default(int?)
                            : Convert.ToInt32(d["KargoApiId"]),
                    KargoStatus = Convert.ToString(d["KargoStatus"]),
                    Faturalandi = Convert.ToBoolean(d["Faturalandi"]),
                    FaturaNo = Convert.ToString(d["FaturaNo"]),
                    FaturaAciklama = Convert.ToString(d["FaturaAciklama"]),
                    KargoUcreti = Convert.ToDecimal(d["KargoUcreti"]),
                    Aktarildi = Convert.ToBoolean(d["Aktarildi"]),
                    ErpBelgeNo = Convert.ToString(d["ErpBelgeNo"]),
                    ErpHataMesaj = Convert.ToString(d["ErpHataMesaj"]),
                    PaymentInfo = Convert.ToString(d["PaymentInfo"]),
                    CouponCodes = Convert.ToString(d["CouponCodes"])
                },
                FaturaAdresi = dtInvoice.AsEnumerable().Select(i => new ConnectSiparisFaturaAdresDto
                {
                    Id = long.Parse(Convert.ToString(i["Id"])),
                    Adi = Convert.ToString(i["Adi"]),
                    AdiSoyadi = Convert.ToString(i["AdiSoyadi"]),
                    Adres1 = Convert.ToString(i["Adres1"]),
                    Adres2 = Convert.ToString(i["Adres2"]),
                    Firma = Convert.ToString(i["Firma"]),
                    Ilce = Convert.ToString(i["Ilce"]),
                    Mahalle = Convert.ToString(i["Mahalle"]),
                    PostaKodu = Convert.ToString(i["PostaKodu"]),
                    Sehir = Convert.ToString(i["Sehir"]),
                    SiparisId = long.Parse(Convert.ToString(i["SiparisId"])),
                    Soyadi = Convert.ToString(i["Soyadi"]),
                    TamAdres = Convert.ToString(i["TamAdres"]),
                    Telefon = Convert.ToString(i["Telefon"]),
                    UlkeKodu = Convert.ToString(i["UlkeKodu"]),
                    VergiDairesi = Convert.ToString(i["VergiDairesi"]),
                    VergiNumarasi = Convert.ToString(i["VergiNumarasi"])
                }).FirstOrDefault(),
                TeslimatAdresi = dtShipment.AsEnumerable().Select(s =>
                    new ConnectSiparisTeslimatAdresDto
                    {
                        Id = long.Parse(Convert.ToString(s["Id"])),
                        Adi = Convert.ToString(s["Adi"]),
                        AdiSoyadi = Convert.ToString(s["AdiSoyadi"]),
                        Adres1 = Convert.ToString(s["Adres1"]),
                        Adres2 = Convert.ToString(s["Adres2"]),
                        Firma = Convert.ToString(s["Firma"]),
                        Ilce = Convert.ToString(s["Ilce"]),
                        Mahalle = Convert.ToString(s["Mahalle"]),
                        PostaKodu = Convert.ToString(s["PostaKodu"]),
                        Sehir = Convert.ToString(s["Sehir"]),
                        SiparisId = long.Parse(Convert.ToString(s["SiparisId"])),
                        Soyadi = Convert.ToString(s["Soyadi"]),
                        TamAdres = Convert.ToString(s["TamAdres"]),
                        Telefon = Convert.ToString(s["Telefon"]),
                        UlkeKodu = Convert.ToString(s["UlkeKodu"])
                    }).FirstOrDefault(),
                SiparisKalems = dtLine.AsEnumerable().Select(l => new ConnectSiparisKalemleriDto
                {
                    Id = long.Parse(Convert.ToString(l["Id"])),
                    SiparisId = long.Parse(Convert.ToString(l["SiparisId"])),
                    Barkod = Convert.ToString(l["Barkod"]),
                    Durum = Convert.ToInt32(l["Durum"]),
                    Fiyat = Convert.ToDecimal(l["Fiyat"]),
                    IptalEden = Convert.ToString(l["IptalEden"]),
                    IptalMiktar = Convert.ToInt32(l["IptalMiktar"]),
                    IptalSebebi = Convert.ToString(l["IptalSebebi"]),
                    IptalTarihi = string.IsNullOrEmpty(Convert.ToString(l["IptalTarihi"])) ? default(DateTime?) : Convert.ToDateTime(l["IptalTarihi"]),
                    Iskonto = Convert.ToDecimal(l["Iskonto"]),
                    Kdv = Convert.ToDecimal(l["Kdv"]),
                    Miktar = Convert.ToInt32(l["Miktar"]),
                    ParaBirimi = Convert.ToString(l["ParaBirimi"]),
                    PlatformSatirId = Convert.ToString(l["PlatformSatirId"]),
                    PlatformStatus = Convert.ToString(l["PlatformStatus"]),
                    ResimLink = Convert.ToString(l["ResimLink"]),
                    StokKodu = Convert.ToString(l["StokKodu"]),
                    Tutar = Convert.ToDecimal(l["Tutar"]),
                    UrunAdi = Convert.ToString(l["UrunAdi"]),
                    UrunKodu = Convert.ToString(l["UrunKodu"]),
                    PaketNo = Convert.ToString(l["PaketNo"])
                }).ToList()
            }).FirstOrDefault();

            return new SuccessDataResult<ConnectSiparisDto>(result);
        }

        /// <summary>
        /// Lists transfer movements for the caller's company, branch and period. durum is bound
        /// from the query string and chooses pending, approved or rejected rows; the body carries
        /// paging, sorting and search filters.
        /// </summary>
        [HttpPost]
        [Route("api/depo/{token}/dat/detay")]
        [ResponseType(typeof(List<DatDetay>))]
        public async Task<IDataResult<List<DatDetay>>> DatDetayListe(string token, Helper.DatDurum durum, [FromBody] FilterModel filters)
        {
            // Validation failures, SQL errors and conversion errors all become an ErrorDataResult
            // with the exception message.
            try
            {
                //Token Check
                string errorText = "";
                var tokenResponse = await Helper.TokenKontrol(token);
                errorText = tokenResponse.error;
                var security = tokenResponse.security;
                if (security == null)
                {
                    return new ErrorDataResult<List<DatDetay>>(true, errorText);
                }

                //Yetki Kontrol
                if (!security.Admin)
                {
                    var yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Depolar arası transfer");
                    if (yetki != null)
                        if (!yetki.ReadIslem)
                            return new ErrorDataResult<List<DatDetay>>(Resources.Resource.DatDetayListeYetkisizİslem);
                }

                // When there is no body, the defaults are page 1, 20 rows, sorted by Id ascending,
                // with an empty filter list. A body that leaves Search null still fails at the
                // foreach below and lands in the catch.
                if (filters == null) filters = new FilterModel()
                {
                    Page = 1,
                    PageSize = 20,
                    Order = FilterModel.OrderBy.ASC,
                    OrderColumn = "Id",
                    Search = new List<SearchModel>()
                };

                // Rows to skip before the page, for example Page 3 with PageSize 20 gives 40. A
                // Page below 1 gives a negative offset, which SQL Server rejects.
                var skip = (filters.Page - 1) * filters.PageSize;
                if (string.IsNullOrEmpty(filters.OrderColumn))
                {
                    filters.OrderColumn = "Id";
                }

                // The sort column cannot be passed as a parameter, so it goes into the SQL text
                // and must first pass the identifier check.
                if (!IsSafeSqlColumnName(filters.OrderColumn))
                    return new ErrorDataResult<List<DatDetay>>("Geçersiz sıralama kolonu");

                string filter = "";

                // The enum name is used directly as the direction, for example "Tarih DESC". The
                // ordering applies to the RP1 columns, so aliases such as GelenSube can be sorted
                // on.
                string orderBy = $"{filters.OrderColumn} {filters.Order.ToString()}";

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters.Add("@Skip", skip);
                parameters.Add("@Take", filters.PageSize);
                parameters.Add("@SirketKodu", security.SirketKodu);
                parameters.Add("@SubeKodu", security.SubeKodu);
                parameters.Add("@FaturaTip", "9");

                //Diğer sorgu için eklendi
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                parameters.Add("@Donem", security.Donem);

                // durum maps to the Onay/Red pair: pending gives false/false, approved gives
                // true/false, and any other value gives false/true.
                if (durum == Helper.DatDurum.BeklemedekiTransferler)
                {
                    parameters.Add("@Onay", false);
                    parameters.Add("@Red", false);
                }
                else if (durum == Helper.DatDurum.OnaylanmisTransferler)
                {
                    parameters.Add("@Onay", true);
                    parameters.Add("@Red", false);
                }
                else
                {
                    parameters.Add("@Onay", false);
                    parameters.Add("@Red", true);
                }

                // Each filter adds one AND clause and binds its value to a parameter named after
                // the column. Equals and LessThan on the same column share @Column, so the later
                // value replaces the earlier one for both clauses. GreaterThan and
                // GreaterThanOrEqualTo use the _Min suffix, so a range such as Tarih > x AND Tarih
                // < y keeps two separate values.
                foreach (var search in filters.Search)
                {
                    // A single bad column name rejects the whole request, because the name is
                    // inserted into the SQL text as well as into a parameter name.
                    if (!IsSafeSqlColumnName(search.Column))
                        return new ErrorDataResult<List<DatDetay>>("Geçersiz filtre kolonu");

                    switch (search.Operator)
                    {
                        case FilterOperator.Equals:
                            filter += $" AND {search.Column} = @{search.Column}";
                            parameters[$"@{search.Column}"] = search.Value;
                            break;
                        case FilterOperator.DoesNotEqual:
                            filter += $" AND {search.Column} != @{search.Column}";
                            parameters[$"@{search.Column}"] = search.Value;
                            break;
                        case FilterOperator.LessThan:
                            filter += $" AND {search.Column} < @{search.Column}";
                            parameters[$"@{search.Column}"] = search.Value;
                            break;
                        case FilterOperator.GreaterThan:
                            filter += $" AND {search.Column} > @{search.Column}_Min";
                            parameters[$"@{search.Column}_Min"] = search.Value;
                            break;
                        case FilterOperator.LessThanOrEqualTo:
                            filter +=
                                $" AND {search.Column} <= @{search.Column}";
                            parameters[$"@{search.Column}"] = search.Value;
                            break;
                        case FilterOperator.GreaterThanOrEqualTo:
                            filter +=
                                $" AND {search.Column} >= @{search.Column}_Min";
                            parameters[$"@{search.Column}_Min"] = search.Value;
                            break;
                        // Between binds Value to @Column and Value2 to @Column2, for example
                        // Miktar between @Miktar AND @Miktar2.
                        case FilterOperator.Between:
                            filter +=
                                $" AND ({search.Column} between @{search.Column} AND @{search.Column}2)";
                            parameters[$"@{search.Column}"] = search.Value;
                            parameters[$"@{search.Column}2"] = search.Value2;
                            break;
                        // Contains wraps the value as %value%. Any % or _ already inside the value
                        // also act as LIKE wildcards.
                        case FilterOperator.Contains:
                            filter += $" AND {search.Column} like @{search.Column}";
                            parameters[$"@{search.Column}"] = $"%{search.Value}%";
                            break;
                        // The comma list becomes one parameter per item, for example GCKod IN
                        // (@GCKodIn0,@GCKodIn1).
                        case FilterOperator.In:
                            filter += $" AND {search.Column} IN ({AddInFilterParameters(parameters, search.Column, search.Value)})";
                            break;
                        case FilterOperator.NotIn:
                            filter += $" AND {search.Column} NOT IN ({AddInFilterParameters(parameters, search.Column, search.Value)})";
                            break;
                        case FilterOperator.StartWith:
                            filter += $" AND {search.Column} like @{search.Column}";
                            parameters[$"@{search.Column}"] = $"{search.Value}%";
                            break;
                        case FilterOperator.EndWith:
                            filter += $" AND {search.Column} like @{search.Column}";
                            parameters[$"@{search.Column}"] = $"%{search.Value}";
                            break;
                        // Operators not listed above fall back to equality.
                        default:
                            filter += $" AND {search.Column} = @{search.Column}";
                            parameters[$"@{search.Column}"] = search.Value;
                            break;
                    }
                }

                // COUNT(*) OVER() is worked out over every row that passes the filters before
                // OFFSET/FETCH trims the page, so each returned row carries the full match count.
                // The inner query exposes aliased columns, so filters and sorting refer to RP1
                // names. Its NOT IN drops movements whose FisNo appears as a FaturaNo of type '8'
                // for the same period, company and branch. WHERE 1 = 1 lets every built filter
                // begin with AND.
                var query = @"select totalCount = COUNT(*) OVER(),* from (SELECT H.[Id]
                                       ,D.[DepoAdi] AS GelenSube
                                       ,H.[Tarih]
                                       ,H.[FisNo]
                                       ,H.[StokKodu]
                                	   ,S.[StokAdi]
                                       ,H.[Miktar]
                                       ,H.[GCKod]
                                       ,H.[Tip]
                                       ,H.[BelgeTipi]                                       
                                       ,H.[NetFiyat]
                                       ,H.[Aciklama]
                                       ,H.[FaturaTip]
                                       ,H.[GidenDepo]                                       
                                       ,H.[Aktarildi]
                                       ,H.[ErpId]
                                       ,H.[Onay]
                                       ,H.[Red]
                                  FROM [dbo].[StokHareket] H WITH(NOLOCK) INNER JOIN 
                                  dbo.StokKarti S WITH(NOLOCK) ON H.StokKodu = S.StokKodu
                                  LEFT JOIN dbo.StokDepo D WITH(NOLOCK) ON H.GidenDepo = D.DepoKodu
                                  WHERE H.FaturaTip = @FaturaTip AND H.Donem = @Donem AND H.Onay = @Onay AND H.Red = @Red AND H.SirketKodu = @SirketKodu AND H.SubeKodu = @SubeKodu
                                        AND H.FisNo NOT IN (SELECT FaturaNo FROM dbo.Fatura F WITH(NOLOCK) WHERE F.FaturaTip = '8' AND F.Donem = @Donem AND F.SirketKodu = @SirketKodu AND F.SubeKodu = @SubeKodu)
                                  ) AS RP1
                                  WHERE 1 = 1 " +
                            filter + @"
                                  order by " + orderBy + @"
                                  OFFSET     @Skip ROWS    
                                  FETCH NEXT @Take ROWS ONLY";

                var dt = await db.GetDataTable(query, parameters);

                // A null ErpId becomes 0. The other numeric, date and boolean columns are
                // converted directly.
                var datDetail = dt.AsEnumerable().Select(s => new DatDetay
                {
                    Id = Convert.ToInt32(s["Id"]),
                    FisNo = Convert.ToString(s["FisNo"]),
                    FaturaTip = Convert.ToString(s["FaturaTip"]),
                    GelenSube = Convert.ToString(s["GelenSube"]),
                    Tarih = Convert.ToDateTime(s["Tarih"]),
                    Aciklama = Convert.ToString(s["Aciklama"]),
                    GidenDepo = Convert.ToString(s["GidenDepo"]),
                    StokKodu = Convert.ToString(s["StokKodu"]),
                    StokAdi = Convert.ToString(s["StokAdi"]),
                    Miktar = Convert.ToDecimal(s["Miktar"]),
                    GCKod = Convert.ToString(s["GCKod"]),
                    Tip = Convert.ToString(s["Tip"]),
                    BelgeTipi = Convert.ToString(s["BelgeTipi"]),
                    NetFiyat = Convert.ToDecimal(s["NetFiyat"]),
                    Aktarildi = Convert.ToBoolean(s["Aktarildi"]),
                    Onay = Convert.ToBoolean(s["Onay"]),
                    Red = Convert.ToBoolean(s["Red"]),
                    ErpId = !string.IsNullOrEmpty(Convert.ToString(s["ErpId"])) ? Convert.ToInt32(s["ErpId"]) : 0
                }).ToList();

                // The total is read from the first row. A page past the end has no rows, so it
                // reports a total of 0 even when matching rows exist.
                var totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds up to whole pages, for example 45 matches at 20 per page gives 3 pages.
                int totalPage = (int)Math.Ceiling(totalCount / (double)filters.PageSize);

                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = datDetail.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<DatDetay>>(datDetail, pageInfo);
            }
            catch (Exception exp)
            {
                return new ErrorDataResult<List<DatDetay>>(exp.Message);
            }
        }

        /// <summary>
        /// Accepts only a letter or underscore followed by letters, digits or underscores.
        /// "StokKodu" passes, while "Stok Kodu", "H.Tarih" and "[Id]" are rejected, and null or
        /// empty always fails.
        /// </summary>
        private static bool IsSafeSqlColumnName(string column)
        {
            return !string.IsNullOrEmpty(column) && Regex.IsMatch(column, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        private static string AddInFilterParameters(Hashtable parameters, string column, string value)
        {
            var values = value.Split(',');
            var names = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                // The names depend only on the column and the position, so a second In or NotIn
                // filter on the same column overwrites the first one's values.
                var name = $"@{column}In{i}";
                parameters[name] = values[i];
                names.Add(name);
            }

            // Returns the names joined with commas, ready to go inside the IN (...) parentheses
            // that the caller writes around them.
            return string.Join(",", names);
        }
    }
}
