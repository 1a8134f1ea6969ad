/*
 * Checks whether the ServisDurumlari table has any row matching an optional id and an optional
 * status. The WHERE clause is built from bound parameters, and the method returns false on any
 * error.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading.Tasks;

namespace Britevan.Center.RestApi
{
    public static class ServisIslemler
    {
        /// <summary>
        /// Verilen id ve/veya duruma uyan servis durumu kaydı olup olmadığını kontrol eder
        /// </summary>
        /// <param name="id"></param>
        /// <param name="durum"></param>
        /// <returns></returns>
        public static async Task<bool> ServisDurumKontrol(int? id=null, string durum=null)
        {
            bool sonuc = false;
            try
            {
                string filter = ""; // filtrelemek için
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                // A null id gives an empty string from ToString, so the id filter is added only
                // when id has a value.
                if (!string.IsNullOrEmpty(id.ToString()))
                {
                    parameters["@Id"] = id;
                    filter = "AND Id = @Id";
                }
                if (!string.IsNullOrEmpty(durum))
                {
                    // The status is lowercased before it is bound.
                    durum = durum.ToLower();
                    parameters["@Durum"] = durum;
                    filter += " AND Durum=@Durum";
                }
                // The 1=1 lets each filter start with AND; with neither argument set, any row in
                // the table gives true.
                var query = $"select Id from ServisDurumlari where 1=1 "+ filter;
                DataTable kategori = await db.GetDataTable(query, parameters);
                if (kategori.Rows.Count >0)
                {
                    sonuc = true;
                }
            }
            catch (Exception)
            {
               
            }
            // Any exception, including a failed query, is swallowed, so false means either no
            // matching row or an error.
            return sonuc;
        }

    }
}
