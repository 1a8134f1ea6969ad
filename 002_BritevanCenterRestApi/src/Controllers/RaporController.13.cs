/*
 * Serves the report endpoints of RaporController: one builds a PDF from a stored procedure and a
 * DevExpress layout, and four return cash and bank account summaries and movement lists as
 * JSON-ready tables. Every endpoint first resolves the token through Helper.TokenKontrol and stops
 * with its message when no security model comes back. The four JSON endpoints also require read
 * rights on the "Dashboard" page for non-admin users. They then run inline SQL through
 * MsSQLDatabase.GetDataTable with a Hashtable of parameters and wrap the column metadata and rows
 * in a StandartRaporResponse.
 */
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Rapor;
using Britevan.Center.RestApi.Results;
using Newtonsoft.Json;
using System.Collections;
using System.Net.Http;
using System.Web;
using System;
using System.Web.Http;
using System.Web.Http.Description;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using DevExpress.XtraReports.UI;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class RaporController : ApiController
    {
        [ApiExplorerSettings(IgnoreApi = true)]
        [HttpGet, Route("api/rapor/{token}/RaporPDF")]
        public PrintResult RaporPDF(string token, [FromUri] RaporPDFParameters parameters)
        {
            // Every exit below sets status, so the caller reads success or failure from this
            // object rather than from an exception.
            PrintResult result = new PrintResult();

            string message;
            Models.Kernel.SecurityModel security;

            // On failure security comes back null and message holds the reason that is returned to
            // the caller.
            Helper.TokenKontrol(token, out message, out security);

            if (security == null)
            {
                result.status = false;
                result.error = message;
                return result;
            }

            string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["CenterConnection"].ToString();
            SqlConnection connection = new SqlConnection(connectionString);
            // The procedure name is fixed, so this endpoint differs per call only through the
            // parameter values and the layout file the procedure names.
            SqlCommand command = new SqlCommand("RaporPDF", connection);
            command.CommandType = System.Data.CommandType.StoredProcedure;
            DataSet set = new DataSet();
            try
            {
                // Each public property of RaporPDFParameters becomes an "@" + name argument, so
                // property names must match the procedure's parameter names. A null parameters
                // object throws here and ends in the outer catch as an error result.
                foreach (PropertyInfo property in typeof(RaporPDFParameters).GetProperties())
                {
                    command.Parameters.AddWithValue("@" + property.Name, parameters.GetType().GetProperty(property.Name).GetValue(parameters, null));
                }

                // The procedure reports which layout to use through this output value; it is read
                // only after Fill has consumed all result sets.
                command.Parameters.Add("@DizaynDosyaAdi", SqlDbType.NVarChar, 255).Direction = ParameterDirection.Output;

                SqlDataAdapter da = new SqlDataAdapter(command);
                // Fill opens and closes the connection itself and adds one DataTable per result
                // set the procedure returns.
                da.Fill(set);

                // Result sets are renamed Data1, Data2, … in order, so three result sets become
                // Data1, Data2 and Data3; layouts and the relation code below depend on these
                // names.
                int i = 1;
                foreach (DataTable table in set.Tables)
                {
                    table.TableName = "Data" + i.ToString();
                    i++;
                }

                // Zero result sets leave nothing to bind, so the call fails with the TabloDonmedi
                // text before any layout is loaded.
                if (set.Tables.Count == 0)
                {
                    result.status = false;
                    result.error = Resources.Resource.TabloDonmedi;
                    return result;
                }

                XtraReport report = new XtraReport();

                // The layout file is looked up under the RaporDizayn folder of the application
                // root, using the name the procedure returned.
                report.LoadLayout(System.Web.HttpRuntime.AppDomainAppPath + @"\RaporDizayn\" + command.Parameters["@DizaynDosyaAdi"].Value.ToString());
                report.DataSource = set;

                // With exactly three tables, Data3 acts as a key list: each of its column names
                // must exist in Data1 and Data2. For a Data3 with columns A and B, the relation
                // pairs Data1.A,B with Data2.A,B; false means no constraints are created. The band
                // named "DetailReport" then follows that relation so each Data1 row prints its
                // Data2 rows; a layout without that band makes dt null and the error lands in the
                // outer catch.
                if (set.Tables.Count == 3)
                {
                    List<DataColumn> ForeignKeyColumns1 = new List<DataColumn>();
                    List<DataColumn> ForeignKeyColumns2 = new List<DataColumn>();
                    foreach (DataColumn dr in set.Tables["Data3"].Columns)
                    {
                        ForeignKeyColumns1.Add(set.Tables["Data1"].Columns[dr.ToString()]);
                        ForeignKeyColumns2.Add(set.Tables["Data2"].Columns[dr.ToString()]);
                    }
                    set.Relations.Add("Data1Data2", ForeignKeyColumns1.ToArray(), ForeignKeyColumns2.ToArray(), false);
                    var dt = report.FindControl("DetailReport", true) as DetailReportBand;
                    dt.DataMember = "Data1.Data1Data2";
                }

                MemoryStream stream = new MemoryStream();
                report.ExportToPdf(stream);

                // The export leaves the position at the end, so it is rewound before the whole
                // buffer is copied out.
                stream.Position = 0;
                Byte[] printFile = new Byte[stream.Length];
                stream.Read(printFile, 0, printFile.Length);

                // Pdfi Sunucuda bir yere Kaydet
                try
                {
                    // A copy is written to one fixed file name, so each call overwrites the
                    // previous PDF. A failed write only sets a message and does not fail the
                    // request.
                    File.WriteAllBytes(System.Web.HttpRuntime.AppDomainAppPath + @"\RaporDizayn\Rapor.pdf", printFile);
                }
                catch (Exception)
                {
                    result.message = Resources.Resource.PdfDosyaKaydiYapilamadi;
                }

                result.status = true;
                result.printFile = printFile;
                // Appended rather than assigned, so after a failed save the message carries both
                // the save warning and the success text.
                result.message += Resources.Resource.PdfDosyaOlusturuldu;
            }
            catch (Exception ex)
            {
                // Any failure from the database, layout, relation or export step returns status
                // false with the exception text.
                result.status = false; result.error = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Cash summary per cash account for a date range: incoming, outgoing and the running total
        /// including the balance brought forward.
        /// </summary>
        [HttpGet, Route("api/rapor/{token}/kasa-durum-bilgisi")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> KasaDurumBilgisi(string token, DateTime date1, DateTime date2)
        {
            try
            {


                string message;
                SecurityModel security;

                // A null security model means the token was rejected; the first argument of this
                // error result is passed as true here, unlike the rights error below.
                Helper.TokenKontrol(token, out message, out security);

                if (security == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, message);
                }

                // Admins skip the rights check; other users need a rights record for "Dashboard"
                // with ReadIslem set, and a missing record counts as no right.
                YetkiModel pageAuth = null;
                if (!security.Admin)
                {
                    pageAuth = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");
                    if (pageAuth == null || !pageAuth.ReadIslem)
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashTable = new Hashtable();

                // The keys carry the "@" prefix because they are the parameter names used inside
                // the query text.
                hashTable["@Tarih1"] = date1;
                hashTable["@Tarih2"] = date2;

                // RP100 sums movements between @Tarih1 and @Tarih2 inclusive: Gelen for GCKod 'G',
                // Giden for 'C', using Tutar for DovizTipi 0 and DovizTutar otherwise. RP101
                // starts from the stored carry-over amount and adds earlier 'G' and subtracts
                // earlier 'C' movements dated before @Tarih1. For example, a carry-over of 1000
                // with earlier G 300 and C 100 gives DevirBakiye 1200; in range G 500 and C 200
                // then give KasaTotal 1500. A missing currency symbol shows as 'TL'.
                var query = @"
select 
	 RP100.KasaKodu
    ,RP100.KasaAdi
	,RP100.DovizSimge
	,RP100.DovizTipi
	,RP100.Gelen
	,RP100.Giden
	,RP101.DevirBakiye + RP100.Gelen - RP100.Giden AS KasaTotal
from (
select 
	  KasaKodu
     ,KasaAdi
     ,case when DovizSimge is null then 'TL' else DovizSimge end DovizSimge
	 ,DovizTipi
	 ,sum(case when GCKod = 'G' then (case when DovizTipi = 0 then Tutar else DovizTutar end) else 0 end) as Gelen
	 ,sum(case when GCKod = 'C' then (case when DovizTipi = 0 then Tutar else DovizTutar end) else 0 end) as Giden	
from (
select 
	 k.KasaKodu
	,k.KasaAdi
	,k.SonDevirTutari
	,k.DovizTipi
	,k.DovizDevirTutari
	,h.Tarih
	,h.Donem
	,h.GCKod
	,h.DovizTip	
	,h.Tutar
	,h.DovizTutar
	,i.DovizSimge
from Kasa k with(nolock)
left join KasaHareket h with(nolock) on k.KasaKodu = h.KasaKodu
and h.Tarih between @Tarih1 and @Tarih2
left join DovizIsim i with(nolock) on k.DovizTipi = i.Id
) AS RP1
group by KasaKodu, KasaAdi,DovizSimge
	 ,DovizTipi
) AS RP100
LEFT JOIN 
(
select 
	 KasaKodu
    ,KasaAdi
	,DovizTipi
	,Devir + Tahsil - Tediye as DevirBakiye
from (
select 
	 k.KasaKodu
	,k.KasaAdi
	,k.DovizTipi
	,(case when k.DovizTipi = 0 then k.SonDevirTutari else k.DovizDevirTutari end) Devir
	,ISNULL(i.DovizSimge, 'TL') DovizSimge
	,sum(case when GCKod = 'G' then (case when DovizTipi = 0 then Tutar else DovizTutar end) else 0 end) as Tahsil
	,sum(case when GCKod = 'C' then (case when DovizTipi = 0 then Tutar else DovizTutar end) else 0 end) as Tediye
from Kasa k with(nolock)
left join KasaHareket h with(nolock) on k.KasaKodu = h.KasaKodu and h.Tarih < @Tarih1
left join DovizIsim i with(nolock) on k.DovizTipi = i.Id
group by  k.KasaKodu
	,k.KasaAdi
	,k.DovizTipi
	,i.DovizSimge
	,k.SonDevirTutari
	,k.DovizDevirTutari
) AS RPDEVIR
) AS RP101 ON RP100.KasaKodu = RP101.KasaKodu
";
                var result = database.GetDataTable(query, hashTable);

                List<object> columns = new List<object>();

                // Column metadata goes to the client alongside the rows; MaxLength is -1 for
                // columns without a length limit.
                foreach (DataColumn item in result.Columns)
                {
                    columns.Add(new { name = item.ColumnName, type = item.DataType.Name, caption = item.Caption, length = item.MaxLength });
                }

                var jsonDataColumns = JsonConvert.SerializeObject(columns);
                // Serializing and deserializing turns the DataTable and the anonymous objects into
                // plain JSON object trees, so the response carries no DataTable type.
                var jsonDataTables = JsonConvert.SerializeObject(result);

                StandartRaporResponse response = new StandartRaporResponse();
                response = new StandartRaporResponse()
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<object>(jsonDataColumns),
                    Data = JsonConvert.DeserializeObject<object>(jsonDataTables)
                };

                // The Type field marks the payload as a plain report; Columns and Data hold the
                // JSON trees built above.
                return new SuccessDataResult<StandartRaporResponse>(response);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Movement list for one cash account between the two dates inclusive, newest first.
        /// </summary>
        [HttpGet, Route("api/rapor/{token}/kasa-hareket-bilgisi")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> KasaHareketBilgisi(string token, string kasaKodu, DateTime date1, DateTime date2)
        {
            try
            {


                string message;
                SecurityModel security;

                Helper.TokenKontrol(token, out message, out security);

                if (security == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, message);
                }

                // Same rights rule as the cash summary: admins pass, others need read rights on
                // "Dashboard".
                YetkiModel pageAuth = null;
                if (!security.Admin)
                {
                    pageAuth = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");
                    if (pageAuth == null || !pageAuth.ReadIslem)
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashTable = new Hashtable();

                // kasaKodu selects the single cash account whose movements are listed.
                hashTable["@KasaKodu"] = kasaKodu;
                hashTable["@Tarih1"] = date1;
                hashTable["@Tarih2"] = date2;

                // Kod picks the counterparty text by movement Tip: the customer name for F and C,
                // the bank account description for B, the target cash name for T, fixed texts for
                // M, S, E and G, and empty for any other type. Tutar is signed: 'G' rows are
                // positive and all others negative, so an outgoing 75 shows as -75. The cash
                // account's own DovizTipi decides between Tutar and DovizTutar.
                var query = @"select 
	 kh.Tarih
    ,kh.FisNo
	,case when kh.Tip = 'F' then (case when c.CariIsim = '000000000000000' then 'Muhtelif' else c.CariIsim end)
	      when kh.Tip = 'C' then c.CariIsim
		  when kh.Tip = 'M' then 'Muhtelif'
		  when kh.Tip = 'S' then 'Senet'
		  when kh.Tip = 'E' then 'Çek'
		  when kh.Tip = 'B' then b.Aciklama
		  when kh.Tip = 'T' then k.KasaAdi
		  when kh.Tip = 'G' then 'Gider Fişi'
	 else '' end as Kod
	,(case when kh.Aciklama = '000000000000000' then 'Muhtelif Belge' else kh.Aciklama end) as Aciklama
	,case when kh.GCKod = 'G' then (case when khs.DovizTipi = 0 then kh.Tutar else kh.DovizTutar end) else (case when khs.DovizTipi = 0 then -kh.Tutar else -kh.DovizTutar end) end as Tutar
	,case when DovizSimge is null then 'TL' else DovizSimge end DovizSimge
from KasaHareket kh with(nolock)
inner join Kasa khs with(nolock) on kh.KasaKodu = khs.KasaKodu
left join CariKarti c with(nolock) on kh.Kod = c.CariKodu
left join BankaHesap b with(nolock) on kh.Kod = b.HesapKodu
left join Kasa k with(nolock) on kh.Kod = k.KasaKodu
left join DovizIsim i with(nolock) on khs.DovizTipi = i.Id
where kh.KasaKodu = @KasaKodu AND kh.Tarih between @Tarih1 and @Tarih2
order by kh.Tarih desc";
                var result = database.GetDataTable(query, hashTable);

                List<object> columns = new List<object>();

                // Same column metadata shape as the other report endpoints, so a client can render
                // any of them generically.
                foreach (DataColumn item in result.Columns)
                {
                    columns.Add(new { name = item.ColumnName, type = item.DataType.Name, caption = item.Caption, length = item.MaxLength });
                }

                var jsonDataColumns = JsonConvert.SerializeObject(columns);
                var jsonDataTables = JsonConvert.SerializeObject(result);

                StandartRaporResponse response = new StandartRaporResponse();
                response = new StandartRaporResponse()
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<object>(jsonDataColumns),
                    Data = JsonConvert.DeserializeObject<object>(jsonDataTables)
                };

                // Any exception before this point is returned by the catch below as an error
                // result built from the exception.
                return new SuccessDataResult<StandartRaporResponse>(response);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Bank summary per bank account for a date range: money in, money out and the balance
        /// before the range.
        /// </summary>
        [HttpGet, Route("api/rapor/{token}/banka-durum-bilgisi")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> BankaDurumBilgisi(string token, DateTime date1, DateTime date2)
        {
            try
            {


                string message;
                SecurityModel security;

                Helper.TokenKontrol(token, out message, out security);

                if (security == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, message);
                }

                // Same rights rule: admins pass, others need read rights on "Dashboard".
                YetkiModel pageAuth = null;
                if (!security.Admin)
                {
                    pageAuth = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");
                    if (pageAuth == null || !pageAuth.ReadIslem)
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashTable = new Hashtable();

                // Only the two dates are passed; the query covers every bank account.
                hashTable["@Tarih1"] = date1;
                hashTable["@Tarih2"] = date2;

                // Each bank account gets one row. Giren sums 'B' movements and Cikan sums 'A'
                // movements between @Tarih1 and @Tarih2 inclusive. Bakiye is the signed sum of all
                // movements dated before @Tarih1, with 'B' as plus and the rest as
                // minus. For example, earlier B 200 and A 50 give a Bakiye of 150. Accounts with
                // no movements get 0 through ISNULL. Accounts with DovizTipi 0 use Tutar, and the
                // others use DovizTutar.
                var query = @"select 
	 RP1.HesapKodu
	,RP1.HesapAdi
	,RP1.DovizSimge
	,RP1.Giren
	,RP1.Cikan
	,RP2.Bakiye
from (
select 
	 b.HesapKodu
	,b.Aciklama as HesapAdi
	,case when DovizSimge is null then 'TL' else DovizSimge end DovizSimge
	,ISNULL(SUM(case when BorcAlacak = 'B' then (case when b.DovizTipi = 0 then Tutar else h.DovizTutar end) else 0 end), 0) Giren
	,ISNULL(SUM(case when BorcAlacak = 'A' then (case when b.DovizTipi = 0 then Tutar else h.DovizTutar end) else 0 end), 0) Cikan	
from BankaHesap b with(nolock)
left join BankaHesapHareket h with(nolock) on b.HesapKodu = h.HesapKodu and h.Tarih between @Tarih1 and @Tarih2
left join DovizIsim i with(nolock) on b.DovizTipi = i.Id
group by  b.HesapKodu ,b.Aciklama, i.DovizSimge
) AS RP1
INNER JOIN
(
select 
	 b.HesapKodu
	,b.Aciklama as HesapAdi
	,case when DovizSimge is null then 'TL' else DovizSimge end DovizSimge
	,ISNULL(SUM(case when BorcAlacak = 'B' then (case when b.DovizTipi = 0 then Tutar else h.DovizTutar end) else (case when b.DovizTipi = 0 then -Tutar else -h.DovizTutar end) end), 0) Bakiye	
from BankaHesap b with(nolock)
left join BankaHesapHareket h with(nolock) on b.HesapKodu = h.HesapKodu and h.Tarih < @Tarih1
left join DovizIsim i with(nolock) on b.DovizTipi = i.Id
group by  b.HesapKodu ,b.Aciklama, i.DovizSimge
) AS RP2 ON RP1.HesapKodu = RP2.HesapKodu";
                // The two subqueries are joined on HesapKodu with an inner join, and both start
                // from the same account table, so each account appears once.
                var result = database.GetDataTable(query, hashTable);

                List<object> columns = new List<object>();

                // Same column metadata shape as the other report endpoints.
                foreach (DataColumn item in result.Columns)
                {
                    columns.Add(new { name = item.ColumnName, type = item.DataType.Name, caption = item.Caption, length = item.MaxLength });
                }

                var jsonDataColumns = JsonConvert.SerializeObject(columns);
                var jsonDataTables = JsonConvert.SerializeObject(result);

                StandartRaporResponse response = new StandartRaporResponse();
                response = new StandartRaporResponse()
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<object>(jsonDataColumns),
                    Data = JsonConvert.DeserializeObject<object>(jsonDataTables)
                };

                // The response is built exactly as in the cash endpoints, so clients handle all
                // four reports alike.
                return new SuccessDataResult<StandartRaporResponse>(response);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }

        /// <summary>
        /// Movement list for one bank account between the two dates inclusive, newest first.
        /// </summary>
        [HttpGet, Route("api/rapor/{token}/banka-hareket-bilgisi")]
        [ResponseType(typeof(StandartRaporResponse))]
        public IDataResult<StandartRaporResponse> BankaHareketBilgisi(string token, string hesapKodu, DateTime date1, DateTime date2)
        {
            try
            {


                string message;
                SecurityModel security;

                Helper.TokenKontrol(token, out message, out security);

                if (security == null)
                {
                    return new ErrorDataResult<StandartRaporResponse>(true, message);
                }

                // Same rights rule: admins pass, others need read rights on "Dashboard".
                YetkiModel pageAuth = null;
                if (!security.Admin)
                {
                    pageAuth = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Dashboard");
                    if (pageAuth == null || !pageAuth.ReadIslem)
                        return new ErrorDataResult<StandartRaporResponse>(Resources.Resource.YetkisizIslem + ": " + Resources.Resource.RaporGoruntulemeYetkisiYok);
                }

                MsSQLDatabase database = new MsSQLDatabase();
                Hashtable hashTable = new Hashtable();

                // hesapKodu selects the single bank account whose movements are listed.
                hashTable["@HesapKodu"] = hesapKodu;
                hashTable["@Tarih1"] = date1;
                hashTable["@Tarih2"] = date2;

                // Tutar is positive for 'B' movements and negative otherwise, using Tutar for
                // DovizTipi 0 and DovizTutar for the rest. Because the date test sits in WHERE, an
                // account with no movement in the range returns no rows, since a NULL h.Tarih
                // fails the BETWEEN test.
                var query = @"select 
	 h.Tarih
    ,h.BelgeNo
	,h.Aciklama
	,case when DovizSimge is null then 'TL' else DovizSimge end DovizSimge
	,case when BorcAlacak = 'B' then (case when b.DovizTipi = 0 then Tutar else h.DovizTutar end) else (case when b.DovizTipi = 0 then -Tutar else -h.DovizTutar end) end AS Tutar	
from BankaHesap b with(nolock)
left join BankaHesapHareket h with(nolock) on b.HesapKodu = h.HesapKodu
left join DovizIsim i with(nolock) on b.DovizTipi = i.Id
where b.HesapKodu = @HesapKodu and h.Tarih between @Tarih1 and @Tarih2
order by h.Tarih desc";
                var result = database.GetDataTable(query, hashTable);

                List<object> columns = new List<object>();

                // Same column metadata shape as the other report endpoints.
                foreach (DataColumn item in result.Columns)
                {
                    columns.Add(new { name = item.ColumnName, type = item.DataType.Name, caption = item.Caption, length = item.MaxLength });
                }

                var jsonDataColumns = JsonConvert.SerializeObject(columns);
                var jsonDataTables = JsonConvert.SerializeObject(result);

                StandartRaporResponse response = new StandartRaporResponse();
                response = new StandartRaporResponse()
                {
                    Type = StandartRaporResponse.ReportType.Report.ToString(),
                    Columns = JsonConvert.DeserializeObject<object>(jsonDataColumns),
                    Data = JsonConvert.DeserializeObject<object>(jsonDataTables)
                };

                // The response is built the same way as in the other three report endpoints.
                return new SuccessDataResult<StandartRaporResponse>(response);
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<StandartRaporResponse>(ex);
            }
        }
    }
}
