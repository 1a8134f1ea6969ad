/*
 * Static data-access helpers for marketplace and web-store integration. Each query method creates
 * its own MsSQLDatabase, binds its arguments as named parameters in a Hashtable, runs one SELECT
 * through GetDataTable, and maps either the first row or every row into a value or DTO. A lookup
 * that finds no row returns null, an empty string or zero, so callers must check for those values.
 * The methods share no state and need no call order. ConnectEnums supplies the numeric platform
 * codes that are cast to int for the Platform parameters. GenerateSeoFriendlyUrl is the only
 * method that touches no database.
 */
using DevExpress.XtraEditors;
using Britevan.Center.RestApi.Models.B2CModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Britevan.Center.RestApi
{
    public static class ConnectIslemler
    {
        #region Markalar/Kategoriler
        /// <summary>
        /// Looks up a brand's mapping on one platform, casting the enum to its int code to match
        /// the Platform column. Returns null when no mapping row exists, and reads only the first
        /// row when several match.
        /// </summary>
        public static async Task<MarkaEslestirDto> GetPlatformMarka(ConnectEnums.AllPlatformEnum platform, int connectMarkaId)
        {
            MarkaEslestirDto result = null;
            string query = "select * from ConnectMarkaEslestir with(nolock) where [Platform] = @Platform and MarkaId = @MarkaId";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@Platform", (int)platform);
            parameters.Add("@MarkaId", connectMarkaId);
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = new MarkaEslestirDto();
                result.Id = Convert.ToInt32(dr["Id"]);
                result.MarkaId = Convert.ToInt32(dr["MarkaId"]);
                result.Platform = Convert.ToInt32(dr["Platform"]);
                result.PlatformMarkaId = Convert.ToString(dr["PlatformMarkaId"]);
                result.PlatformMarkaAdi = Convert.ToString(dr["PlatformMarkaAdi"]);
            }
            return result;
        }

        /// <summary>
        /// Same pattern as GetPlatformMarka, but for categories. Returns null when the category has
        /// no mapping for the platform, otherwise the first matching row.
        /// </summary>
        public static async Task<KategoriEslestirDto> GetPlatformKategori(ConnectEnums.AllPlatformEnum platform, int connectKategoriId)
        {
            KategoriEslestirDto result = null;
            string query = "select * from ConnectKategoriEslestir with(nolock) where [Platform] = @Platform and KategoriId = @KategoriId";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@Platform", (int)platform);
            parameters.Add("@KategoriId", connectKategoriId);
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = new KategoriEslestirDto();
                result.Id = Convert.ToInt32(dr["Id"]);
                result.KategoriId = Convert.ToInt32(dr["KategoriId"]);
                result.Platform = Convert.ToInt32(dr["Platform"]);
                result.PlatformKategoriId = Convert.ToString(dr["PlatformKategoriId"]);
                result.PlatformKategoriAdi = Convert.ToString(dr["PlatformKategoriAdi"]);
            }
            return result;
        }

        /// <summary>
        /// Returns the category name for the Id, or an empty string when no row matches.
        /// </summary>
        public static async Task<string> GetKategoriAdi(int kategoriId)
        {
            string result = "";
            string query = "select * from ConnectKategoriler with(nolock) where Id = @Id";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@Id", kategoriId);
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = Convert.ToString(dr["KategoriAdi"]);
            }
            return result;
        }

        /// <summary>
        /// Returns the brand name for the Id, or an empty string when no row matches.
        /// </summary>
        public static async Task<string> GetMarkaAdi(int markaId)
        {
            string result = "";
            string query = "select * from ConnectMarkalar with(nolock) where Id = @Id";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@Id", markaId);
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = Convert.ToString(dr["MarkaAdi"]);
            }
            return result;
        }

        /// <summary>
        /// Loads the attribute rows stored for a product in one category. When varyasyonId is null,
        /// only product-level rows (VaryasyonId IS NULL) are read, because comparing with = NULL in
        /// SQL matches nothing. When it has a value, only that variation's rows are read.
        /// </summary>
        public static async Task<List<UrunSecenekModel>> GetPlatformAttributes(long urunId, long? varyasyonId, int kategoriId)
        {
            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();

            string query = "select ROW_NUMBER() OVER (ORDER BY Id ASC) AS RowNumber,* from ConnectUrunAttributes with(nolock) where UrunId = @UrunId and VaryasyonId IS NULL and KategoriId = @KategoriId";
            // The extra parameter is added only on this branch because only this query text
            // references @VaryasyonId.
            if (varyasyonId.HasValue)
            {
                query = "select ROW_NUMBER() OVER (ORDER BY Id ASC) AS RowNumber,* from ConnectUrunAttributes with(nolock) where UrunId = @UrunId and VaryasyonId = @VaryasyonId and KategoriId = @KategoriId";
                parameters.Add("@VaryasyonId", varyasyonId.Value);
            }

            parameters.Add("@UrunId", urunId);
            parameters.Add("@KategoriId", kategoriId);
            DataTable dt = await db.GetDataTable(query, parameters);

            // A Sira of 0 falls back to the row's position by ascending Id. Example: rows Id 5
            // (Sira 0), Id 7 (Sira 1) and Id 9 (Sira 0) get RowNumber 1, 2 and 3, so Sira becomes
            // 1, 1 and 3, and the stable OrderBy yields Id 5, Id 7, Id 9. A DBNull VaryasyonId
            // converts to an empty string and becomes null.
            var result = dt.AsEnumerable().Select(d => new UrunSecenekModel {
                Sira = Convert.ToInt32(d["Sira"]) == 0 ? Convert.ToInt32(d["RowNumber"]) : Convert.ToInt32(d["Sira"]),
                Id = Convert.ToInt64(d["Id"]),
                UrunId = Convert.ToInt64(d["UrunId"]),
                VaryasyonId = string.IsNullOrEmpty(Convert.ToString(d["VaryasyonId"])) ? null : Convert.ToInt64(d["VaryasyonId"]),
                Platform = Convert.ToInt32(d["Platform"]),
                KategoriId = Convert.ToInt32(d["KategoriId"]),
                NameId = Convert.ToString(d["NameId"]),
                Name = Convert.ToString(d["Name"]),
                ValueId = Convert.ToString(d["ValueId"]),
                Value = Convert.ToString(d["Value"]),
                Required = Convert.ToBoolean(d["Required"]),
                AllowCustom = Convert.ToBoolean(d["AllowCustom"]),
            }).OrderBy(o => o.Sira).ToList();

            return result;
        }
        #endregion

        #region Ürün Eşleştirmeleri
        /// <summary>
        /// Lists the platform stock codes mapped to a product and its variations for one API
        /// connection. apiId is matched directly against the PlatformId column, with no conversion
        /// through GetPlatformByApiId.
        /// </summary>
        public static async Task<List<UrunPlatformEslestirDto>> GetPlatformProductCodes(int apiId, long urunId)
        {
            string query = @"select cue.*, u.StokKodu, v.VaryasyonKodu from ConnectUrunPlatformEslestir cue with(nolock) 
left join ConnectUrunler u with(nolock) on cue.UrunId = u.Id
left join ConnectUrunVaryasyonlar v with(nolock) on cue.VaryasyonId = v.Id
where cue.[PlatformId] = @PlatformId and cue.UrunId = @UrunId";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@PlatformId", apiId);
            parameters.Add("@UrunId", urunId);
            DataTable dt = await db.GetDataTable(query, parameters);

            // The left joins keep mapping rows whose product or variation row is missing. Those
            // rows carry an empty StokKodu or VaryasyonKodu, because Convert.ToString turns DBNull
            // into an empty string.
            var result = dt.AsEnumerable().Select(d => new UrunPlatformEslestirDto {
                Id = Convert.ToInt64(d["Id"]),
                PlatformId = Convert.ToInt32(d["PlatformId"]),
                UrunId = Convert.ToInt64(d["UrunId"]),
                VaryasyonId = string.IsNullOrEmpty(Convert.ToString(d["VaryasyonId"])) ? null : Convert.ToInt64(d["VaryasyonId"]),
                StokKodu = Convert.ToString(d["StokKodu"]),
                VaryasyonKodu = Convert.ToString(d["VaryasyonKodu"]),
                PlatformStockCode = Convert.ToString(d["PlatformStockCode"])
            }).ToList();

            return result;
        }
        #endregion

        #region Fiyat Eşleştirmeleri
        /// <summary>
        /// Returns one price per variation of the product for a platform, ordered by the
        /// variations' Sira.
        /// </summary>
        public static async Task<List<VaryasyonPlatformFiyatDto>> GetPlatformVaryasyonFiyats(int apiId, long urunId)
        {
            // isnull picks the platform-specific price when a ConnectVaryasyonPlatformFiyat row
            // exists, and the variation's own SatisFiyati otherwise; FiyatId is 0 in that fallback
            // case. The Platform filter sits in the join condition, not in WHERE, so variations
            // without a platform price are still returned.
            string query = @"select 
	 cuv.Id
	,cuv.UrunId
	,cuv.VaryasyonKodu
	,cuv.VaryasyonAdi
	,isnull(cvpf.SatisFiyati, cuv.SatisFiyati) as SatisFiyati
	,isnull(cvpf.Id, 0) as FiyatId
from ConnectUrunVaryasyonlar cuv with(nolock)
left join ConnectVaryasyonPlatformFiyat cvpf with(nolock) on cuv.Id = cvpf.VaryasyonId and cvpf.[Platform] = @Platform
where cuv.UrunId = @UrunId
order by Sira asc";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@Platform", apiId);
            parameters.Add("@UrunId", urunId);
            DataTable dt = await db.GetDataTable(query, parameters);

            // Id carries FiyatId, so 0 means the price is the variation default and no platform
            // price row exists yet. Platform is filled from the argument because the query does
            // not return it.
            var result = dt.AsEnumerable().Select(d => new VaryasyonPlatformFiyatDto
            {
                Id = Convert.ToInt64(d["FiyatId"]),
                Platform = apiId,
                VaryasyonId = Convert.ToInt64(d["Id"]),
                VaryasyonKodu = Convert.ToString(d["VaryasyonKodu"]),
                SatisFiyati = Convert.ToDecimal(d["SatisFiyati"]),
            }).ToList();

            return result;
        }
        #endregion

        #region Genel Fonksiyonlar
        /// <summary>
        /// Resolves an API connection row to its platform. When no row has that Id, the result is 0
        /// cast to the enum, which names no AllPlatformEnum member, so callers must check for it.
        /// </summary>
        public static async Task<ConnectEnums.AllPlatformEnum> GetPlatformByApiId(int apiId)
        {
            int platformId = 0;
            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@Id", apiId);
            string query = "select Id, PlatformId, DukkanAdi, Aktif from ConnectApiAyarlari with(nolock) where Id = @Id";
            DataTable dt = await db.GetDataTable(query, parameters);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                platformId = Convert.ToInt32(dr["PlatformId"]);
            }
            return (ConnectEnums.AllPlatformEnum)platformId;

        }

        /// <summary>
        /// Returns the UreticiKodu of the stock card with the given code. Any exception, including
        /// a failed query, is swallowed and yields an empty string, the same result as a missing
        /// card.
        /// </summary>
        public static async Task<string> StokUreticiKoduBul(string stokKodu)
        {
            string sonuc = "";
            try
            {
                MsSQLDatabase dbMSSQL = new();
                System.Collections.Hashtable parameters = new();
                parameters.Add("@StokKodu", stokKodu);

                string query = @"SELECT 
                                    UreticiKodu
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu ";
                DataTable stok = await dbMSSQL.GetDataTable(query, parameters);
                if (stok.Rows.Count > 0)
                {
                    DataRow dr = stok.Rows[0];
                    sonuc = Convert.ToString(dr["UreticiKodu"]);
                }
            }
            catch (Exception) { }

            return sonuc;
        }

        /// <summary>
        /// Returns Barkod1 of the stock card, narrowed by the filter text that
        /// StokIslemler.GetStokGenelFilter builds from the security model. A null stokKodu is sent
        /// as an empty string.
        /// </summary>
        public static async Task<string> StokBarkodBul(Models.Kernel.SecurityModel security, string stokKodu)
        {
            string sonuc = "";
            try
            {
                string filter = StokIslemler.GetStokGenelFilter(security);
                MsSQLDatabase dbMSSQL = new();
                System.Collections.Hashtable parameters = new();
                parameters.Add("@StokKodu", stokKodu ?? "");

                // The filter text is appended right after the WHERE condition, so it becomes part
                // of the SQL statement itself.
                string query = @"
SELECT 
                                    Barkod1
                                 FROM StokKarti WITH(NOLOCK)
                                 WHERE StokKodu = @StokKodu " + filter;
                DataTable stok = await dbMSSQL.GetDataTable(query, parameters);
                if (stok.Rows.Count > 0)
                {
                    DataRow dr = stok.Rows[0];
                    sonuc = Convert.ToString(dr["Barkod1"]);
                }

            }
            catch (Exception ex)
            {
                // Errors appear in a DevExpress message box only in an interactive session. In a
                // non-interactive host they are dropped and an empty string is returned.
                if (Environment.UserInteractive)
                    XtraMessageBox.Show(ex.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return sonuc;
        }

        /// <summary>
        /// Builds a URL slug. Example: "Çiçek Sepeti – Yeni!" lowercases to "çiçek sepeti – yeni!",
        /// and the Turkish letters map to give "cicek sepeti – yeni!". Dropping the dash and "!"
        /// leaves "cicek sepeti  yeni", and the two spaces collapse into one hyphen:
        /// "cicek-sepeti-yeni". Only lowercase Turkish letters need replacing because ToLower runs
        /// first.
        /// </summary>
        public static async Task<string> GenerateSeoFriendlyUrl(string title)
        {
            // Convert to lowercase
            string url = title.ToLower();

            // Replace Turkish characters with their English equivalents
            url = url.Replace('ç', 'c').Replace('ğ', 'g').Replace('ı', 'i').Replace('ö', 'o').Replace('ş', 's').Replace('ü', 'u');

            // Remove any character that is not a letter, number, or space/hyphen
            url = Regex.Replace(url, @"[^a-z0-9\s-]", "");

            // Replace whitespace runs with a single hyphen and trim leading/trailing hyphens
            url = Regex.Replace(url, @"\s+", "-").Trim('-');

            return url;
        }

        /// <summary>
        /// Sums the ordered quantities of a stock code across order lines whose order is not
        /// invoiced (Faturalandi = 0) and whose Durum is not '3', '4' or '9'. Grouping on the
        /// single filtered code gives at most one row, and the result stays 0 when no line matches.
        /// A null code is sent as an empty string.
        /// </summary>
        public static async Task<int> GetAcikSiparisBakiye(string stokKodu)
        {
            int result = 0;

            string query = @"
select 
                            	i.StokKodu,
                            	ISNULL(SUM(i.Miktar), 0) as ToplamMiktar
                            from ConnectSiparisEk e with(nolock) 
							inner join ConnectSiparis s with(nolock) on e.SiparisId = s.Id
                            INNER JOIN ConnectSiparisKalemleri i with(nolock) on e.SiparisId = i.SiparisId
                            where s.Durum NOT IN ('3', '4', '9') and e.Faturalandi = 0
                            and i.StokKodu = @StokKodu
                            group by i.StokKodu";
            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@StokKodu", stokKodu ?? "");
            DataTable dt = await db.GetDataTable(query, parameters);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = Convert.ToInt32(dr["ToplamMiktar"]);
            }
            return result;
        }

        /// <summary>
        /// Finds the product that owns a stock code, matching either the product's own StokKodu or
        /// any of its variation codes. The left join yields one row per variation, so the same Id
        /// can repeat. With no ORDER BY, the first row returned is used, and 0 means no match.
        /// </summary>
        public static async Task<long> GetUrunId(string stokKodu)
        {
            long result = 0;

            string query = @"select u.Id from ConnectUrunler u with(nolock)
left join ConnectUrunVaryasyonlar v with(nolock) on u.Id = v.UrunId
where (u.StokKodu = @StokKodu or v.VaryasyonKodu = @StokKodu)";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@StokKodu", stokKodu);
            DataTable dt = await db.GetDataTable(query, parameters);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = Convert.ToInt64(dr["Id"]);
            }

            return result;
        }

        /// <summary>
        /// Translates a stock code as written on an order line into the StokKodu stored in
        /// ConnectSiparisKalemKodEslestir. Returns an empty string when no mapping exists.
        /// </summary>
        public static async Task<string> GetSiparisKalemKodEslestir(string stokKodu)
        {
            string result = "";

            string query = @"select * from ConnectSiparisKalemKodEslestir with(nolock) where SiparisStokKodu = @SiparisStokKodu";

            MsSQLDatabase db = new MsSQLDatabase();
            System.Collections.Hashtable parameters = new();
            parameters.Add("@SiparisStokKodu", stokKodu);
            DataTable dt = await db.GetDataTable(query, parameters);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                result = Convert.ToString(dr["StokKodu"]);
            }

            return result;
        }
        #endregion

        #region ConnectEnums
        /// <summary>
        /// Groups the numeric codes for platforms, connection kinds, order statuses and invoice
        /// fields.
        /// </summary>
        public class ConnectEnums
        {
            /// <summary>
            /// Combines the marketplace (1–8), web store (100–105) and other (300–303) codes, using
            /// the same values as the specific enums below. An int cast therefore moves a value
            /// between these enums without changing its meaning. Cargo codes 200–205 are not
            /// included.
            /// </summary>
            public enum AllPlatformEnum
            {
                Trendyol = 1,
                Hepsiburada = 2,
                Amazon = 3,
                N11 = 4,
                Ciceksepeti = 5,
                Morhipo = 6,
                Pazarama = 7,
                Eptt = 8,

                Tija = 100,
                Shopify = 101,
                TSoft = 102,
                IdeaSoft = 103,
                WooCommerce = 104,
                Ikas = 105,

                CallCenter = 300,
                Bayii = 301,
                Magaza = 302,
                Merkez = 303
            }

            /// <summary>
            /// Kind of API connection; its numbering is separate from the platform codes.
            /// </summary>
            public enum ApiBaglantiEnum
            {
                Pazaryeri = 0,
                Websitesi = 1,
                Kargo = 2,
                Diger = 3 // platform olarak otomasyon sistemleri
            }

            /// <summary>
            /// Pazaryerleri
            /// </summary>
            public enum PazaryerleriEnum
            {
                Trendyol = 1,
                Hepsiburada = 2,
                Amazon = 3,
                N11 = 4,
                Ciceksepeti = 5,
                Morhipo = 6,
                Pazarama = 7,
                Eptt = 8
            }

            /// <summary>
            /// Web Siteleri
            /// </summary>
            public enum WebSitesiEnum
            {
                Tija = 100,
                Shopify = 101,
                TSoft = 102,
                IdeaSoft = 103,
                WooCommerce = 104,
                Ikas = 105
            }

            /// <summary>
            /// Kargo Firmaları
            /// </summary>
            public enum KargoEnum
            {
                /// <summary>
                /// Cargo companies use the 200 range, which AllPlatformEnum does not cover, so
                /// casting these values to AllPlatformEnum gives unnamed values.
                /// </summary>
                Yurtici = 200,
                Aras = 201,
                Surat = 202,
                Mng = 203,
                Ptt = 204,
                Sendeo = 205
            }

            /// <summary>
            /// Diğer Platformlar
            /// </summary>
            public enum DigerPlatformEnum
            {
                CallCenter = 300,
                Bayii = 301,
                Magaza = 302,
                Merkez = 303
            }

            /// <summary>
            /// Members are numbered implicitly from All = 0 to Ready = 10, so inserting or
            /// reordering members changes their numeric values.
            /// </summary>
            public enum StatusEnum
            {
                All,
                Waiting,
                New,
                Canceled,
                Invalid,
                Completed,
                Error,
                Approved,
                Shipped,
                Return,
                Ready
            }

            /// <summary>
            /// Fatura Seri Nolar
            /// </summary>
            public enum FaturaSeriEnum
            {
                EFatura = 0,
                EArsiv = 1,
                EIrsaliye = 2,
                Dat = 3,
                Normal = 4
            }

            /// <summary>
            /// Fatura Açıklamaları
            /// </summary>
            public enum FaturaAciklamaEnum
            {
                FaturaAciklama = 0,
                Aciklama1 = 1,
                Aciklama2 = 2,
                Aciklama3 = 3,
                Aciklama4 = 4,
                Aciklama5 = 5,
                Aciklama6 = 6,
                Aciklama7 = 7,
                Aciklama8 = 8,
                Aciklama9 = 9,
                Aciklama10 = 10,
                Aciklama11 = 11,
                Aciklama12 = 12,
                Aciklama13 = 13,
                Aciklama14 = 14,
                Aciklama15 = 15,
                Aciklama16 = 16
            }
        }
        #endregion

        /// <summary>
        /// A separate type from ConnectEnums.StatusEnum with the same numbering for its first
        /// eleven members, so converting between the two needs an explicit cast.
        /// </summary>
        public enum StatusEnum
        {
            All,
            Waiting,
            New,
            Canceled,
            Invalid,
            Completed,
            Error,
            Approved,
            Shipped,
            Return,
            Ready,
            /// <summary>
            /// SiparisAlindi is an alias of New (value 2), not a distinct status, and the two
            /// compare equal.
            /// </summary>
            SiparisAlindi = New
        }
    }
}
