/*
 * Handles the Connect settings in two ways. A set of helper lookups turns a platform API record id
 * into the codes stored in mapping tables (plasiyer, proje, cari, muhasebe, depo, tahsilat, stok
 * and invoice series), and a rule-driven builder produces invoice description text.
 * Token-protected endpoints list, read, create, update and delete third-party API settings rows in
 * ConnectApiAyarlari. Each lookup opens its own MsSQLDatabase, runs a parameterized query, reads
 * only the first row and falls back to an empty string (or 0) when nothing matches. Each endpoint
 * resolves the token through Helper.TokenKontrol, checks the user's permission for the settings
 * screen unless the user is an admin, and scopes every query or write to the caller's SirketKodu
 * and SubeKodu. Exceptions inside endpoints are caught and returned as error results carrying the
 * exception message.
 */
using Britevan.Center.RestApi.Models.Connect;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Resources = Britevan.Center.RestApi.Resources;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Web API controller with no fields, so every call builds its own database object and nothing
    /// is shared between requests. The helper methods carry IgnoreApi and are left out of the
    /// generated API description. Every routed action takes the session token as the segment after
    /// api/connect.
    /// </summary>
    public class ConnectController : ApiController
    {
        /// <summary>
        /// Returns the PlasiyerKodu mapped to apiId in ConnectPlasiyerEslestir, or an empty string
        /// when no row matches. With several matching rows the first one the server returns is
        /// used, since the query has no ORDER BY.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetPlasiyerKoduByPlatform(int apiId)
        {
            string result = "";
            MsSQLDatabase dbMSSQL = new MsSQLDatabase();
            // The nolock hint reads without taking shared locks, so the lookup never waits on
            // writers but may see uncommitted rows; every query in this controller uses it.
            string query = "select * from ConnectPlasiyerEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // Convert.ToString turns a DBNull column into an empty string, so to a caller a
                // null mapping value looks the same as a missing row.
                result = Convert.ToString(row["PlasiyerKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Same single-row lookup against ConnectProjeEslestir, returning ProjeKodu or an empty
        /// string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetProjeKoduByPlatform(int apiId)
        {
            string result = "";
            string query = "select * from ConnectProjeEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["ProjeKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Returns CariKodu from ConnectPlatformCariEslestir. GetCariKoduByKargo reads a column of
        /// the same name from the kargo mapping table instead, so the two must not be swapped.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetCariKoduByPlatform(int apiId)
        {
            string result = "";
            string query = "select * from ConnectPlatformCariEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["CariKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Reads CariKodu from ConnectKargoCariEslestir, the same table that GetStokKoduByKargo and
        /// both HizmetBedeli lookups query with the same filter. Each call runs its own query, so a
        /// caller fetching several of these columns makes one round trip per column.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetCariKoduByKargo(int apiId)
        {
            string result = "";
            string query = "select * from ConnectKargoCariEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["CariKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Returns MuhasebeHesapKodu from ConnectPlatformMuhasebeKodEslestir, or an empty string
        /// when no row matches.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetMuhasebeKoduByPlatform(int apiId)
        {
            string result = "";
            string query = "select * from ConnectPlatformMuhasebeKodEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["MuhasebeHesapKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Builds one piece of invoice description text. The table holds one rule per enum member,
        /// in a column named exactly like the member, since enum ToString yields the member name.
        /// The rule text picks the source: a CariKarti column for siteKodu, a CariKarti column for
        /// kargoKodu, or a field derived from order orderId. An empty rule or a missing settings,
        /// cari or order row all give an empty string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetAciklamaByPlatformFatura(ConnectEnums.FaturaAciklamaEnum faturaAciklama,long orderId, string siteKodu, string kargoKodu)
        {
            string result = "";
            // No WHERE clause: only the first row is read, so the table is treated as a single
            // configuration row.
            string query = "select * from ConnectFaturaAciklamalari with(nolock)";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            DataTable dt = await db.GetDataTable(query);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // The enum member name must exist as a column here; otherwise DataRow indexing
                // throws ArgumentException.
                var aciklamaColumn = Convert.ToString(row[faturaAciklama.ToString()]);

                if(!String.IsNullOrEmpty(aciklamaColumn))
                {
                    // Rule form is a prefix, a colon, then a CariKarti column name. For example,
                    // text ending in ': SomeColumn' reads SomeColumn from the cari row whose
                    // CariKodu equals siteKodu. The rule must contain a ':', and the column name
                    // must exist in CariKarti.
                    if(aciklamaColumn.StartsWith("Cari Hesap Eşleştirme"))
                    {
                        query = "select * from CariKarti with(nolock) where CariKodu = @CariKodu";
                        parameters = new Hashtable();
                        parameters["@CariKodu"] = siteKodu;
                        
                        DataTable dtSite = await db.GetDataTable(query, parameters);
                        if (dtSite.Rows.Count > 0)
                        {
                            DataRow rowSite = dtSite.Rows[0];
                            // Split(':')[1] takes the text between the first and second colon,
                            // trimmed, so anything after a second colon is ignored.
                            result = Convert.ToString(rowSite[aciklamaColumn.Split(':')[1].Trim()]);
                        }
                    }
                    else if (aciklamaColumn.StartsWith("Kargo Hesap Eşleştirme"))
                    {
                        query = "select * from CariKarti with(nolock) where CariKodu = @CariKodu";
                        parameters = new Hashtable();
                        parameters["@CariKodu"] = kargoKodu;

                        DataTable dtKargo = await db.GetDataTable(query, parameters);
                        if (dtKargo.Rows.Count > 0)
                        {
                            DataRow rowKargo = dtKargo.Rows[0];
                            result = Convert.ToString(rowKargo[aciklamaColumn.Split(':')[1].Trim()]);
                        }
                    }
                    else
                    {
                        // Any other rule must contain a '.'; the segment after the first dot names
                        // an order field. The inner joins need the order to have ek,
                        // invoice-address and delivery-address rows, otherwise no row comes back
                        // and the result stays empty. The CASE adds PlatformAdi, a display name
                        // chosen from the numeric Platform code, with a fallback label for codes
                        // not listed.
                        query = @"select *, case when ConnectSiparisEk.[Platform] = 1 then 'Trendyol' 
	  when ConnectSiparisEk.[Platform] = 2 then 'Hepsiburada' 
	  when ConnectSiparisEk.[Platform] = 3 then 'Amazon' 
	  when ConnectSiparisEk.[Platform] = 4 then 'n11' 
	  when ConnectSiparisEk.[Platform] = 5 then 'Çiçeksepeti' 
	  when ConnectSiparisEk.[Platform] = 6 then 'Morhipo' 
	  when ConnectSiparisEk.[Platform] = 7 then 'Pazarama' 
	  when ConnectSiparisEk.[Platform] = 8 then 'E-Ptt' 
	  when ConnectSiparisEk.[Platform] = 100 then 'Tija' 
	  when ConnectSiparisEk.[Platform] = 101 then 'Shopify' 
	  when ConnectSiparisEk.[Platform] = 102 then 'T-Soft' 
	  when ConnectSiparisEk.[Platform] = 103 then 'İdeasoft' 
	  when ConnectSiparisEk.[Platform] = 104 then 'WooCommerce' 
	  when ConnectSiparisEk.[Platform] = 105 then 'Ikas' 
	  ELSE 'Diğer' 
       END  as PlatformAdi from ConnectSiparis with(nolock)
                          inner join ConnectSiparisEk with(nolock) on ConnectSiparis.Id = ConnectSiparisEk.SiparisId
                          inner join ConnectSiparisFaturaAdres with(nolock) on ConnectSiparis.Id = ConnectSiparisFaturaAdres.SiparisId
                          inner join ConnectSiparisTeslimatAdres with(nolock) on ConnectSiparis.Id = ConnectSiparisTeslimatAdres.SiparisId
                         where ConnectSiparis.Id = @Id";

                        parameters = new Hashtable();
                        parameters["@Id"] = orderId;
                        DataTable dtOrder = await db.GetDataTable(query, parameters);
                        if (dtOrder.Rows.Count > 0)
                        {
                            DataRow rowOrder = dtOrder.Rows[0];

                            // OdemeTipi gets a special case for Platform code 102, where the
                            // payment type text decides the output. Split('.')[1] takes the second
                            // segment, so both 'A.OdemeTipi' and 'A.OdemeTipi.B' reach this
                            // branch.
                            if (aciklamaColumn.Split('.')[1] == "OdemeTipi" && Convert.ToInt32(rowOrder["Platform"]) == 102)
                            {
                                var paymentType = Convert.ToString(rowOrder["OdemeTipi"]);
                                var paymentInfo = Convert.ToString(rowOrder["PaymentInfo"]);
                                var kapidaOdemeTipi = "";
                                var paymentMethod = "";

                                // The payment type text is matched exactly; any unrecognized text
                                // falls back to the card code and is then formatted like a card
                                // payment.
                                switch (paymentType)
                                {
                                    case "Kredi Kartı":
                                        paymentMethod = "KREDIKARTI/BANKAKARTI";
                                        break;
                                    case "Kapıda Ödeme":
                                        paymentMethod = "KAPIDAODEME";
                                        if (String.IsNullOrEmpty(paymentInfo)) break;
                                        // For Kapıda Ödeme, the second comma-separated part of
                                        // PaymentInfo becomes the result, so 'x, y, z' gives 'y'.
                                        // An empty PaymentInfo or one without a comma leaves the
                                        // result empty.
                                        string[] sp = paymentInfo.Split(',');
                                        if (sp.Length > 1) kapidaOdemeTipi = sp[1].Trim();
                                        break;
                                    case "Havale / EFT":
                                        paymentMethod = "EFT/HAVALE";
                                        break;
                                    default:
                                        paymentMethod = "KREDIKARTI/BANKAKARTI";
                                        break;
                                }

                                // Card payments yield a fixed prefix plus Toplam with two
                                // decimals, so 1234.5 gives '1,234.50' under a culture with comma
                                // grouping. Havale / EFT yields a different fixed prefix with the
                                // same amount format.
                                result = paymentMethod == "KAPIDAODEME" ? kapidaOdemeTipi : paymentMethod == "KREDIKARTI/BANKAKARTI" ? string.Format("IPARA - {0:n2} TL", rowOrder["Toplam"]) : string.Format("T-Soft - {0:n2} TL", rowOrder["Toplam"]);
                            }
                            else if (aciklamaColumn.Split('.')[1] == "OdemeTipi")
                            {
                                // Generic form for all other platforms: PlatformAdi 'X' with
                                // Toplam 99.9 gives 'X - 99.90 TL'.
                                result = string.Format("{0} - {1:n2} TL", rowOrder["PlatformAdi"], rowOrder["Toplam"]);
                            }
                            else if (aciklamaColumn.Split('.')[1] == "OdemeSekli")
                            {
                                // Returns only the payment method code, using the same
                                // text-to-code mapping as the special case but without the
                                // PaymentInfo split.
                                var paymentType = Convert.ToString(rowOrder["OdemeTipi"]);
                                var paymentMethod = "";

                                switch (paymentType)
                                {
                                    case "Kredi Kartı":
                                        paymentMethod = "KREDIKARTI/BANKAKARTI";
                                        break;
                                    case "Kapıda Ödeme":
                                        paymentMethod = "KAPIDAODEME";
                                        break;
                                    case "Havale / EFT":
                                        paymentMethod = "EFT/HAVALE";
                                        break;
                                    default:
                                        paymentMethod = "KREDIKARTI/BANKAKARTI";
                                        break;
                                }

                                result = paymentMethod;
                            }
                            else if (aciklamaColumn.Split('.')[1] == "OdemeAracisi")
                            {
                                // Only Kapıda Ödeme produces a value: whatever
                                // CariIslemler.CariAdiBul returns for kargoKodu. Every other
                                // payment type leaves the result empty.
                                var paymentType = Convert.ToString(rowOrder["OdemeTipi"]);
                                
                                var odemeAracisi = "";

                                switch (paymentType)
                                {
                                    case "Kredi Kartı":
                                        
                                        break;
                                    case "Kapıda Ödeme":
                                        odemeAracisi = await CariIslemler.CariAdiBul(kargoKodu);
                                        break;
                                    case "Havale / EFT":
                                        
                                        break;
                                    default:
                                        
                                        break;
                                }

                                result = odemeAracisi;
                            }
                            else
                            {
                                // Fallback when the segment names a column of the joined result:
                                // DateTime columns are formatted yyyy-MM-dd with the time dropped,
                                // and others are converted to text. Because result is still empty
                                // here, += behaves as plain assignment.
                                if (dtOrder.Columns.Contains(aciklamaColumn.Split('.')[1]))
                                {
                                    if (dtOrder.Columns[aciklamaColumn.Split('.')[1]].DataType == typeof(System.DateTime))
                                        result += Convert.ToDateTime(rowOrder[aciklamaColumn.Split('.')[1]]).ToString("yyyy-MM-dd");
                                    else
                                    {
                                        result += Convert.ToString(rowOrder[aciklamaColumn.Split('.')[1]]);
                                    }
                                }
                                else
                                {
                                    // When no such column exists, the segment text itself is
                                    // returned, so a rule like 'Prefix.Literal' outputs 'Literal'.
                                    result += aciklamaColumn.Split('.')[1];
                                }
                            }
                            
                        }
                    }
                }

                
            }

            return result;
        }

        /// <summary>
        /// Returns DepoKodu as an int, or 0 when no row matches. Unlike the string lookups, a
        /// DBNull or non-numeric DepoKodu makes Convert.ToInt32 throw instead of falling back.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<int> GetDepoKoduByPlatform(int apiId)
        {
            int result = 0;
            string query = "select * from ConnectDepoEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToInt32(row["DepoKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Returns SozlesmeKodu from ConnectTahsilatEslestir, or an empty string when no row
        /// matches.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetTahsilatKoduByPlatform(int apiId)
        {
            string result = "";
            string query = "select * from ConnectTahsilatEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["SozlesmeKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Returns the StokKodu column of the kargo mapping row, or an empty string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetStokKoduByKargo(int apiId)
        {
            string result = "";
            string query = "select * from ConnectKargoCariEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["StokKodu"]);
            }

            return result;
        }

        /// <summary>
        /// Returns the HizmetBedeliNakit column of the kargo mapping row, or an empty string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetStokKoduByKargoHizmetNakit(int apiId)
        {
            string result = "";
            string query = "select * from ConnectKargoCariEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["HizmetBedeliNakit"]);
            }

            return result;
        }

        /// <summary>
        /// Returns the HizmetBedeliKredi column of the kargo mapping row, or an empty string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetStokKoduByKargoHizmetKredi(int apiId)
        {
            string result = "";
            string query = "select * from ConnectKargoCariEslestir with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["HizmetBedeliKredi"]);
            }

            return result;
        }

        /// <summary>
        /// Reads the connect-faturatipi-acik setting. Only the exact text '1' counts as on, so
        /// 'true', ' 1', a null value or a missing row all give false.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<bool> GetFaturaTipiAcik()
        {
            bool result = false;
            string query = "select * from ConnectSettings with(nolock) where SettingKey = @SettingKey";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@SettingKey"] = "connect-faturatipi-acik";
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = Convert.ToString(row["SettingValue"]) == "1" ? true : false;
            }

            return result;
        }

        /// <summary>
        /// Picks one series column from the platform's ConnectFaturaSerileri row by enum value. An
        /// enum value without a case returns an empty string, the same as a missing row.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<string> GetFaturaSeriByPlatform(ConnectEnums.FaturaSeriEnum faturaSeriTip, int apiId)
        {
            string result = "";
            string query = "select * from ConnectFaturaSerileri with(nolock) where PlatformApiId = @PlatformApiId";
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@PlatformApiId"] = apiId;
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                
                switch (faturaSeriTip)
                {
                    case ConnectEnums.FaturaSeriEnum.EFatura:
                        result = Convert.ToString(row["EFaturaSeri"]);
                        break;
                    case ConnectEnums.FaturaSeriEnum.EArsiv:
                        result = Convert.ToString(row["EArsivSeri"]);
                        break;
                    case ConnectEnums.FaturaSeriEnum.EIrsaliye:
                        result = Convert.ToString(row["EIrsaliyeSeri"]);
                        break;
                    case ConnectEnums.FaturaSeriEnum.Dat:
                        result = Convert.ToString(row["DatSeri"]);
                        break;
                    case ConnectEnums.FaturaSeriEnum.Normal:
                        result = Convert.ToString(row["NormalSeri"]);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Lists API-type settings for the caller's company and branch, paged, filtered and sorted,
        /// and returns the page with PageInfoDto totals. Column names from the request reach the
        /// SQL text only after matching allowedColumns. Every value goes through a parameter.
        /// </summary>
        [Route("api/connect/{token}/thirt-party/liste")]
        [HttpPost]
        [ResponseType(typeof(List<ConnectApiAyarlariModel>))]
        public async Task<IDataResult<List<ConnectApiAyarlariModel>>> ApiListelesi(string token, [FromBody] FilterModel filters)
        {
            try
            {
                string error = "";
                // TokenKontrol yields either a security context or, when security is null, an
                // error message. That message is returned through the ErrorDataResult overload
                // that takes a leading bool.
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorDataResult<List<ConnectApiAyarlariModel>>(true, error);
                }

                // Admins skip the permission lookup. For other users, only an existing permission
                // record with ReadIslem false blocks the call; a null record lets the request
                // continue.
                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Api Ayarları");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem) { return new ErrorDataResult<List<ConnectApiAyarlariModel>>(Resources.Resource.YetkisizIslem + " + " + Resources.Resource.ConnectApiAyarlarıGoruntuleYetkiYok); }
                    }
                }

                // A missing body defaults to page 1 of 20 rows ordered by Id ascending with no
                // search terms. A supplied body with a null Search throws in the loop below, and
                // the catch turns that into an error result.
                if (filters == null) filters = new FilterModel { Page = 1, PageSize = 20, Order = FilterModel.OrderBy.ASC, OrderColumn = "Id", Search = new List<SearchModel>() };

                // Page is 1-based: page 1 skips 0 rows, and page 3 with PageSize 20 skips 40.
                var skip = (filters.Page - 1) * filters.PageSize;

                string[] allowedColumns = { "Id", "PlatformId", "DukkanAdi", "Aktif" };
                
                // The sort column is spliced into ORDER BY as text, so it is replaced with Id
                // unless it matches an allowed column, ignoring case. The direction is the enum
                // member name, so ASC on Id gives 'Id ASC'.
                if (String.IsNullOrEmpty(filters.OrderColumn) || !allowedColumns.Contains(filters.OrderColumn, StringComparer.OrdinalIgnoreCase))
                {
                    filters.OrderColumn = "Id";
                }

                string filter = "";
                var orderBy = string.Format("{0} {1}", filters.OrderColumn, filters.Order.ToString());
                
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // Company and branch come from the token, never from the request, so the listing
                // cannot reach other companies' rows.
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;
                parameters["@Tip"] = 3; //Api
                parameters["@Skip"] = skip;
                parameters["@Take"] = filters.PageSize;

                // Each search term appends ' AND column op @param' and registers its value. Terms
                // on columns outside allowedColumns are skipped without error.
                foreach (var search in filters.Search)
                {
                    if (!allowedColumns.Contains(search.Column, StringComparer.OrdinalIgnoreCase)) continue;

                    switch (search.Operator)
                    {
                        case SearchModel.FilterOperator.Equals:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.DoesNotEqual:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "!=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThan:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThan:
                            // The _Min suffix keeps a lower bound apart from an upper bound on the
                            // same column: Id > 5 together with Id < 10 binds @Id_Min and @Id.
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.LessThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "<=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                        case SearchModel.FilterOperator.GreaterThanOrEqualTo:
                            filter += string.Format(" AND {0} {1} @{2}_Min", search.Column, ">=", search.Column);
                            parameters["@" + search.Column + "_Min"] = search.Value;
                            break;
                        case SearchModel.FilterOperator.Between:
                            // Between binds Value to @Col and Value2 to @Col2, so column Id gives
                            // ' AND (Id between @Id AND @Id2)'.
                            filter += string.Format(" AND ({0} {1} @{2} AND @{3}2)", search.Column, "between", search.Column, search.Column);
                            parameters["@" + search.Column] = search.Value;
                            parameters["@" + search.Column + "2"] = search.Value2;
                            break;
                        case SearchModel.FilterOperator.Contains:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            // Contains wraps the value in % on both sides; StartWith and EndWith
                            // add % on one side only. A % or _ inside the value still acts as a
                            // LIKE wildcard.
                            parameters["@" + search.Column] = "%" + search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.In:
                        {
                            // In splits Value on commas and binds each piece to its own numbered
                            // parameter. Id with '1,2,3' gives ' AND Id IN (@Id_0,@Id_1,@Id_2)'.
                            // Pieces are not trimmed, so '1, 2' binds ' 2'.
                            string[] inValues = search.Value.Split(',');
                            List<string> inNames = inValues.Select((s, i) => string.Format("@{0}_{1}", search.Column, i)).ToList();
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "IN", String.Join(",", inNames));
                            for (int i = 0; i < inValues.Length; i++) parameters[inNames[i]] = inValues[i];
                            break;
                        }
                        case SearchModel.FilterOperator.NotIn:
                        {
                            // Same per-piece parameter expansion as In, emitted as NOT IN.
                            string[] inValues = search.Value.Split(',');
                            List<string> inNames = inValues.Select((s, i) => string.Format("@{0}_{1}", search.Column, i)).ToList();
                            filter += string.Format(" AND {0} {1} ({2})", search.Column, "NOT IN", String.Join(",", inNames));
                            for (int i = 0; i < inValues.Length; i++) parameters[inNames[i]] = inValues[i];
                            break;
                        }
                        case SearchModel.FilterOperator.StartWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = search.Value + "%";
                            break;
                        case SearchModel.FilterOperator.EndWith:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "like", search.Column);
                            parameters["@" + search.Column] = "%" + search.Value;
                            break;
                        // Any other operator value is treated as equality.
                        default:
                            filter += string.Format(" AND {0} {1} @{2}", search.Column, "=", search.Column);
                            parameters["@" + search.Column] = search.Value;
                            break;
                    }
                }

                // The inner select limits rows to the caller's company, branch and Tip before the
                // outer WHERE adds search terms, so filters can only narrow that set. COUNT(*)
                // OVER() is evaluated before OFFSET/FETCH, so every returned row carries the full
                // filtered count rather than the page size.
                string query = @"select totalCount = COUNT(*) OVER(), * from (
                                 select 
                                 	Id, 
                                 	PlatformId, 
                                 	DukkanAdi, 
                                 	Aktif 
                                 from ConnectApiAyarlari with(nolock) 
                                 where SirketKodu = @SirketKodu and SubeKodu = @SubeKodu and Tip = @Tip
                                 ) AS Rp1
                                 WHERE 1 = 1 " + filter + @"
                                 order by " + orderBy + @"
                                 OFFSET     @Skip ROWS    
                                 FETCH NEXT @Take ROWS ONLY;";

                DataTable dt = await db.GetDataTable(query, parameters);

                // Convert.ToInt32 and Convert.ToBoolean throw on DBNull, so a row with a null Id,
                // PlatformId or Aktif ends in the catch block.
                var apiAyars = dt.AsEnumerable().Select(s => new ConnectApiAyarlariModel
                {
                    Id = Convert.ToInt32(s["Id"]),
                    PlatformId = Convert.ToInt32(s["PlatformId"]),
                    DukkanAdi = Convert.ToString(s["DukkanAdi"]),
                    Aktif = Convert.ToBoolean(s["Aktif"])
                }).ToList();

                // An empty page, including a page past the end, reports totalCount 0, because no
                // row is left to carry the window count.
                int totalCount = dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["totalCount"]) : 0;
                // Rounds up: 45 matches with PageSize 20 gives 3 pages.
                int totalPage = (int)Math.Ceiling((double)totalCount / (double)filters.PageSize);

                // PageSize here reports the rows actually returned, for example 5 on the last of
                // those 3 pages, not the requested size.
                PageInfoDto pageInfo = new PageInfoDto
                {
                    CurrentPage = filters.Page,
                    PageSize = apiAyars.Count,
                    TotalCount = totalCount,
                    TotalPage = totalPage
                };

                return new SuccessDataResult<List<ConnectApiAyarlariModel>>(apiAyars, pageInfo);
            
            }
            catch (Exception ex)
            {
                // Any exception, including database errors, is returned as an error result
                // carrying its message.
                return new ErrorDataResult<List<ConnectApiAyarlariModel>>(ex.Message);
            }
        }

        /// <summary>
        /// Reads one settings row by apiId, scoped to the caller's company and branch. Only the
        /// ApiInfo member matching its PlatformId is filled from the stored PlatformInfo JSON.
        /// </summary>
        [Route("api/connect/{token}/thirt-party/oku/{apiId}")]
        [HttpGet]
        [ResponseType(typeof(ConnectApiAyarlariModel))]
        public async Task<IDataResult<ConnectApiAyarlariModel>> ApiOku(string token, int apiId)
        {
            try
            {
                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorDataResult<ConnectApiAyarlariModel>(true, error);
                }

                // Same admin bypass and read-permission check as the listing; a null permission
                // record lets the call through.
                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Api Ayarları");
                    if (yetki != null)
                    {
                        if (!yetki.ReadIslem) { return new ErrorDataResult<ConnectApiAyarlariModel>(Resources.Resource.YetkisizIslem + " + " + Resources.Resource.ConnectApiAyarlarıGoruntuleYetkiYok); }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@Id"] = apiId;
                parameters["@SirketKodu"] = security.SirketKodu;
                parameters["@SubeKodu"] = security.SubeKodu;

                // A row belonging to another company or branch is not found, so the call falls
                // through to the empty-message error below.
                string query = "select * from ConnectApiAyarlari with(nolock) where Id = @Id and SirketKodu = @SirketKodu and SubeKodu = @SubeKodu";
                DataTable dt = await db.GetDataTable(query,parameters);
                
                if(dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];

                    var apiAyar = new ConnectApiAyarlariModel();
                    apiAyar.Id = Convert.ToInt32(row["Id"]);
                    apiAyar.PlatformId = Convert.ToInt32(row["PlatformId"]);
                    apiAyar.DukkanAdi = Convert.ToString(row["DukkanAdi"]);
                    apiAyar.Aktif = Convert.ToBoolean(row["Aktif"]);
                    apiAyar.ApiInfo = new ApiInfoModel();
                    // Each listed PlatformId deserializes the whole PlatformInfo JSON but copies
                    // only its own member. Any other PlatformId leaves ApiInfo as an empty
                    // ApiInfoModel. The JSON has the shape ApiKaydet and ApiDuzelt write by
                    // serializing ApiInfo.
                    switch (apiAyar.PlatformId)
                    {
                        case 900:
                            apiAyar.ApiInfo.DigitalInception = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).DigitalInception;
                            break;
                        case 901:
                            apiAyar.ApiInfo.CarryPin = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).CarryPin;
                            break;
                        case 902:
                            apiAyar.ApiInfo.HksApiModel = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).HksApiModel;
                            break;
                        case 903:
                            apiAyar.ApiInfo.IcBurger = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).IcBurger;
                            break;
                        case 904:
                            apiAyar.ApiInfo.OneCard = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).OneCard;
                            break;
                        case 905:
                            apiAyar.ApiInfo.VananamApi = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).VananamApi;
                            break;
                        case 906:
                            apiAyar.ApiInfo.BamboApi = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).BamboApi;
                            break;
                        case 907:
                            apiAyar.ApiInfo.JokerApi = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).JokerApi;
                            break;
                        case 908:
                            apiAyar.ApiInfo.PaythemApi = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).PaythemApi;
                            break;
                        case 909:
                            apiAyar.ApiInfo.EsimApi = JsonConvert.DeserializeObject<ApiInfoModel>(Convert.ToString(row["PlatformInfo"])).EsimApi;
                            break;
                    }
                    return new SuccessDataResult<ConnectApiAyarlariModel>(apiAyar);
                }

                // Reached when no row matches; the error message is an empty string.
                return new ErrorDataResult<ConnectApiAyarlariModel>("");
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<ConnectApiAyarlariModel>(ex.Message);
            }
        }

        /// <summary>
        /// Creates a settings row from the body, stamping Tip, creation time and user. Company and
        /// branch always come from the token, not from the body.
        /// </summary>
        [Route("api/connect/{token}/thirt-party/kaydet")]
        [HttpPost]
        [ResponseType(typeof(Result))]
        public async Task<IResult> ApiKaydet(string token, [FromBody] ConnectApiAyarlariModel api)
        {
            try
            {
                // Model validation runs before the token check, so a malformed body is rejected
                // even with an invalid token. Errors are grouped by property key, and the
                // description is the first message of the first non-empty list, else the generic
                // ModelHata text.
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);

                    if (errValues != null)
                    {
                        description = errValues.First();
                    }
                    return new ErrorResult(err,description);
                }

                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Api Ayarları");
                    if (yetki != null)
                    {
                        if (!yetki.InsertIslem) { return new ErrorResult(Resources.Resource.YetkisizIslem + " + " + Resources.Resource.ConnectApiAyarlarıKaydetYetkiYok); }
                    }
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();

                data["@Tip"] = 3; //Api 
                data["@PlatformId"] = api.PlatformId; 
                data["@DukkanAdi"] = api.DukkanAdi; 
                // ApiInfo is stored whole as JSON; ApiOku later reads back only the member for the
                // row's PlatformId.
                data["@PlatformInfo"] = JsonConvert.SerializeObject(api.ApiInfo); 
                data["@Aktif"] = api.Aktif; 
                // DateTime.Now records server local time.
                data["@KayitTarihi"] = DateTime.Now; 
                data["@KayitYapan"] = security.KullaniciAdi; 
                data["@SirketKodu"] = security.SirketKodu; 
                data["@SubeKodu"] = security.SubeKodu; 

                // db.Insert receives the security context along with the table name and column
                // values; a positive return counts as success.
                int sonuc = await db.Insert(security, "ConnectApiAyarlari", data);

                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.KayitBasarili);
                }

                return new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Updates an existing settings row after ApiAyariSirketeAit confirms its Id belongs to the
        /// caller's company and branch. Validation and permission checks follow the same order as
        /// ApiKaydet, but against UpdateIslem.
        /// </summary>
        [Route("api/connect/{token}/thirt-party/duzelt")]
        [HttpPut]
        [ResponseType(typeof(Result))]
        public async Task<IResult> ApiDuzelt(string token, [FromBody] ConnectApiAyarlariModel api)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    string description = Resources.Resource.ModelHata;
                    var err = ModelState.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Errors.Select(e => e.ErrorMessage).ToArray());
                    var errValues = err.Values.FirstOrDefault(q => q.Length > 0);

                    if (errValues != null)
                    {
                        description = errValues.First();
                    }
                    return new ErrorResult(err, description);
                }

                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Api Ayarları");
                    if (yetki != null)
                    {
                        if (!yetki.UpdateIslem) { return new ErrorResult(Resources.Resource.YetkisizIslem + " + " + Resources.Resource.ConnectApiAyarlarıGuncellemeYetkiYok); }
                    }
                }

                // A row of another company gets the same generic message as a failed update, so
                // the response does not show whether the Id exists elsewhere.
                if (!await ApiAyariSirketeAit(api.Id, security))
                {
                    return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                // Only @Id goes into parameters, which db.Update receives separately from the
                // column values in data.
                parameters["@Id"] = api.Id;

                data["@Tip"] = 3; //Api 
                data["@PlatformId"] = api.PlatformId;
                data["@DukkanAdi"] = api.DukkanAdi;
                data["@PlatformInfo"] = JsonConvert.SerializeObject(api.ApiInfo);
                data["@Aktif"] = api.Aktif;
                // The update stamps DuzeltmeTarihi and DuzeltmeYapan; the Kayit fields set at
                // creation are not part of data.
                data["@DuzeltmeTarihi"] = DateTime.Now;
                data["@DuzeltmeYapan"] = security.KullaniciAdi;
                data["@SirketKodu"] = security.SirketKodu;
                data["@SubeKodu"] = security.SubeKodu;

                int sonuc = await db.Update("ConnectApiAyarlari", data, parameters);

                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.DuzeltmeBasarili);
                }

                return new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Deletes a settings row. apiId is not in the route template, so Web API binds this
        /// simple-type parameter from the query string.
        /// </summary>
        [Route("api/connect/{token}/thirt-party/sil")]
        [HttpDelete]
        [ResponseType(typeof(Result))]
        public async Task<IResult> ApiSil(string token, int apiId)
        {
            try
            {
                string error = "";
                TokenResponseModel t = await Helper.TokenKontrol(token);
                error = t.error;
                SecurityModel security = t.security;

                if (security == null)
                {
                    return new ErrorResult(true, error);
                }

                if (!security.Admin)
                {
                    YetkiModel yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Connect Api Ayarları");
                    if (yetki != null)
                    {
                        if (!yetki.DeleteIslem) { return new ErrorResult(Resources.Resource.YetkisizIslem + " + " + Resources.Resource.ConnectApiAyarlarıSilmeYetkiYok); }
                    }
                }

                // The ownership check must stay ahead of the delete, because the delete is keyed
                // on Id alone.
                if (!await ApiAyariSirketeAit(apiId, security))
                {
                    return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
                }

                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                parameters["@Id"] = apiId;

                // A positive affected-row count counts as success; zero gives the generic deletion
                // error.
                int sonuc = await db.Delete("ConnectApiAyarlari", parameters);

                if (sonuc > 0)
                {
                    return new SuccessResult(Resources.Resource.SilmeBasarili);
                }

                return new ErrorResult(Resources.Resource.SilmeBeklenmeyenHata);
            }
            catch (Exception ex)
            {
                return new ErrorResult(ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when a ConnectApiAyarlari row with this Id exists for the caller's
        /// SirketKodu and SubeKodu. ApiDuzelt and ApiSil call it before writing by Id alone, so
        /// they never touch another company's row.
        /// </summary>
        private async Task<bool> ApiAyariSirketeAit(int apiId, SecurityModel security)
        {
            MsSQLDatabase db = new MsSQLDatabase();
            Hashtable parameters = new Hashtable();
            parameters["@Id"] = apiId;
            parameters["@SirketKodu"] = security.SirketKodu;
            parameters["@SubeKodu"] = security.SubeKodu;
            string query = "select Id from ConnectApiAyarlari with(nolock) where Id = @Id and SirketKodu = @SirketKodu and SubeKodu = @SubeKodu";
            DataTable dt = await db.GetDataTable(query, parameters);
            return dt.Rows.Count > 0;
        }
    }
}
