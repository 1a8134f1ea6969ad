/*
 * Builds SQL fragments that scope stock, warehouse, stock-group and price-list queries to a
 * company and branch. Each fragment starts with " AND" so it can be appended after an existing
 * WHERE condition. A row is visible if it is global (-1, -1), company-wide (company, -1) or
 * belongs to the exact branch. Most builders also append a NOT IN subquery that drops codes listed
 * in an exclusion table under the same scope.
 */
using System;
using System.Data.SqlClient;
using System.Web.Http;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace Britevan.Center.RestApi.Controllers {
    public partial class StokController : ApiController {
        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        private string GetStokGenelFilter(int sirketKodu, int subeKodu) {
            // For company 5 and branch 2, this matches rows at (-1,-1), (5,-1) and (5,2).
            var sqlSubeFilter = $@" AND ((StokKarti.SirketKodu = -1 AND StokKarti.SubeKodu = -1) 
                               OR (StokKarti.SirketKodu = {sirketKodu} AND StokKarti.SubeKodu = -1)
                               OR (StokKarti.SirketKodu = {sirketKodu} AND StokKarti.SubeKodu = {subeKodu}))";

            var sqlHaricTutulacakFilter = "";
            if (!string.IsNullOrEmpty(sqlSubeFilter)) {
                // Swapping the table prefix reuses the same scope on the exclusion table, so a
                // code excluded globally or for the company is hidden in every branch of it.
                sqlHaricTutulacakFilter = $@" AND (StokKarti.StokKodu NOT IN 
                                                (SELECT StokKodu FROM [dbo].[SubeStokHaricTutulacak] WITH(NOLOCK) WHERE 1=1 {sqlSubeFilter.Replace("StokKarti.", "SubeStokHaricTutulacak.")})
                                           )";
            }

            return sqlSubeFilter + sqlHaricTutulacakFilter;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        private string GetDepoGenelFilter(int sirketKodu, int subeKodu) {
            // Warehouses have no global or company-wide fallback; only the exact branch matches.
            var sqlSubeFilter = $@" AND (SirketKodu = {sirketKodu} AND SubeKodu = {subeKodu})";
            return sqlSubeFilter;
        }

        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        private string GetStokGrupGenelFilter(string tableName, int sirketKodu, int subeKodu) {
            var sqlSubeFilter = $@" AND ((SirketKodu = -1 AND SubeKodu = -1) 
                               OR (SirketKodu = {sirketKodu} AND SubeKodu = -1)
                               OR (SirketKodu = {sirketKodu} AND SubeKodu = {subeKodu}))";

            // Keeps only letters, digits, underscores, dots and square brackets, so "[dbo].[Grup]"
            // passes unchanged and null becomes empty.
            var safeTableName = Regex.Replace(tableName ?? "", @"[^\w\.\[\]]", "");

            var sqlHaricTutulacakFilter = "";
            if (!string.IsNullOrEmpty(sqlSubeFilter)) {
                // The scope columns are unqualified here, so inside the subquery they resolve to
                // the exclusion table's own columns.
                sqlHaricTutulacakFilter = $@" AND (GrupKodu NOT IN 
                                                (SELECT GrupKodu FROM {safeTableName} WITH(NOLOCK) WHERE 1=1 {sqlSubeFilter})
                                           )";
            }

            return sqlSubeFilter + sqlHaricTutulacakFilter;
        }


        [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
        private string GetFiyatGenelFilter(int sirketKodu, int subeKodu) {
            var sqlSubeFilter = $@" AND ((FiyatListesiTanim.SirketKodu = -1 AND FiyatListesiTanim.SubeKodu = -1) 
                               OR (FiyatListesiTanim.SirketKodu = {sirketKodu} AND FiyatListesiTanim.SubeKodu = -1)
                               OR (FiyatListesiTanim.SirketKodu = {sirketKodu} AND FiyatListesiTanim.SubeKodu = {subeKodu}))";

            var sqlHaricTutulacakFilter = "";
            if (!string.IsNullOrEmpty(sqlSubeFilter)) {
                // The price list's Kodu column is matched against the exclusion table's FiyatKodu
                // column.
                sqlHaricTutulacakFilter = $@" AND (FiyatListesiTanim.Kodu NOT IN 
                                                (SELECT FiyatKodu FROM [dbo].[SubeFiyatHaricTutulacak] WITH(NOLOCK) WHERE 1=1 {sqlSubeFilter.Replace("FiyatListesiTanim.", "SubeFiyatHaricTutulacak.")})
                                           )";
            }

            return sqlSubeFilter + sqlHaricTutulacakFilter;
        }
    }
}
