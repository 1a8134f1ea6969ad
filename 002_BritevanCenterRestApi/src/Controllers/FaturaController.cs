/*
 * Part of the invoice controller that fetches invoice PDFs from an e-invoice integrator, reads a
 * series text from a database function, stores e-invoice send results, and works out the next
 * document number. EFaturaPDF reads the integrator parameters for the caller's company and branch,
 * then branches on the integrator name into one of three client paths; each path returns the PDF
 * bytes in a FileModel or an error result. Both numbering endpoints read the highest existing
 * number for the series from the database, add one to its numeric tail and left-pad the result to
 * 15 characters. Database helpers return an empty string or false on any exception instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.eLogoTestService;
using Britevan.Center.RestApi.HizliBilisimTestService;
using Britevan.Center.RestApi.Models.Ayarlar;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.n11FaturamTestService;
using Britevan.Center.RestApi.Results;
using Convert = System.Convert;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class FaturaController : ApiController
    {
        /// <summary>
        /// Returns the PDF for the invoice with the given UUID; tip selects "EFATURA" or "EARSIV",
        /// and any exception along the way comes back as an ErrorDataResult rather than being
        /// thrown.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public IDataResult<FileModel> EFaturaPDF(SecurityModel security, Guid uuid, string tip)
        {
            try
            {
                var result = new InvoiceInfoResult();
                var paramIslem = new ParametreIslemleri();
                // Blocks on the async parameter read with .Result; the Entegrator value decides
                // which of the three branches below runs, and any name other than the two matched
                // goes to the default service.
                var efaturaparam = paramIslem.EFaturaParametreOku(security.SirketKodu, security.SubeKodu).Result;

                if (efaturaparam.Entegrator == "eLogo")
                {
                    var FileService = Helper.GetELogoMethods(efaturaparam);

                    // The ticket is checked only after the client has been built by the same
                    // helper, so that call has to come first.
                    if (string.IsNullOrEmpty(Helper.Ticket))
                        return new ErrorDataResult<FileModel>("E-Fatura entegratör giriş bilgileri hatalıdır.");

                    var isSucceeded = false;
                    var Belge = new DocumentType();
                    var invoicePDF = new byte[] { };
                    if (tip == "EFATURA")
                    {
                        // eLogo returns the e-invoice PDF inside a zip, which is saved to disk,
                        // extracted and read back.
                        Belge = FileService.getDocumentData(Helper.Ticket, uuid.ToString(), GetDocumentType.EINVOICE, DocumentDataType.PDF);
                        var path = $"{HttpRuntime.AppDomainAppPath}eLogo/E-Belge/";
                        if (!Directory.Exists(path))
                            Directory.CreateDirectory(path);

                        // Both the zip and the extracted PDF are removed first because
                        // ZipFile.ExtractToDirectory throws if a target file already exists, so a
                        // leftover from an earlier call would make extraction fail.
                        if (File.Exists(path + Belge.fileName))
                            File.Delete(path + Belge.fileName);

                        if (File.Exists(path + Belge.fileName.Replace(".zip", ".pdf")))
                            File.Delete(path + Belge.fileName.Replace(".zip", ".pdf"));

                        File.WriteAllBytes(path + Belge.fileName, Belge.binaryData.Value);
                        ZipFile.ExtractToDirectory(path + Belge.fileName, path);
                        // The PDF is read under the zip's own name with ".zip" swapped for ".pdf",
                        // so this works only if the archive holds a PDF named that way; both files
                        // are then deleted.
                        invoicePDF = File.ReadAllBytes(path + Belge.fileName.Replace(".zip", ".pdf"));
                        File.Delete(path + Belge.fileName);
                        File.Delete(path + Belge.fileName.Replace(".zip", ".pdf"));
                        isSucceeded = true;
                    }

                    else if (tip == "EARSIV")
                    {
                        // The e-archive PDF comes back directly through the out parameter, with
                        // the returned bool as the success flag.
                        isSucceeded = FileService.getEArchiveInvoicePdfData(Helper.Ticket, uuid.ToString(), true, false, out invoicePDF);
                    }

                    // A tip other than the two handled leaves isSucceeded false, so it ends in the
                    // not-found error.
                    if (isSucceeded)
                    {
                        var response = new FileModel();
                        response.file = invoicePDF;
                        return new SuccessDataResult<FileModel>(response);
                    }

                    return new ErrorDataResult<FileModel>("Belge Bulunamadı.");
                }
                else if (efaturaparam.Entegrator == "Hızlı Bilişim")
                {
                    var FileService = Helper.GetHizliBilisimMethods(efaturaparam);
                    // The scope makes the headers set below apply to the service calls made inside
                    // this using block on this channel.
                    using (new OperationContextScope(FileService.InnerChannel))
                    {
                        var httpRequestProperty = new HttpRequestMessageProperty();
                        // Credentials go to Hızlı Bilişim as plain HTTP request headers rather
                        // than as method arguments.
                        httpRequestProperty.Headers.Add("username", efaturaparam.KullaniciAdi);
                        httpRequestProperty.Headers.Add("password", efaturaparam.Sifre);
                        var scope = OperationContext.Current;
                        scope.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;

                        var isSucceeded = false;
                        var invoicePDF = new byte[] { };
                        if (tip == "EFATURA")
                        {
                            // The first argument is 2 here and 3 in the EARSIV branch; apart from
                            // that and the error text, the two branches match.
                            var Belge = FileService.GetDocumentFile(2, uuid.ToString(), "PDF", false);
                            if (Belge.IsSucceeded)
                            {
                                // The file is named after the UUID, so a second request for the
                                // same invoice overwrites the earlier file after deleting it.
                                var faturaNo = $"{uuid}.pdf";
                                var path = $"{HttpRuntime.AppDomainAppPath}HızlıBilişim/E-Belge/";
                                if (!Directory.Exists(path))
                                    Directory.CreateDirectory(path);

                                if (File.Exists(path + faturaNo))
                                    File.Delete(path + faturaNo);

                                // The bytes are written to disk and read straight back, so the
                                // returned PDF holds the same bytes the service sent; the file is
                                // left in place.
                                File.WriteAllBytes(path + faturaNo, Belge.DocumentFile);
                                invoicePDF = File.ReadAllBytes(path + faturaNo);
                                var response = new FileModel();
                                response.file = invoicePDF;
                                return new SuccessDataResult<FileModel>(response);
                            }
                            return new ErrorDataResult<FileModel>(Belge.Message);
                        }
                        else if (tip == "EARSIV")
                        {
                            var Belge = FileService.GetDocumentFile(3, uuid.ToString(), "PDF", false);
                            if (Belge.IsSucceeded)
                            {
                                var faturaNo = $"{uuid}.pdf";
                                var path = $"{HttpRuntime.AppDomainAppPath}HızlıBilişim/E-Belge/";
                                if (!Directory.Exists(path))
                                    Directory.CreateDirectory(path);

                                if (File.Exists(path + faturaNo))
                                    File.Delete(path + faturaNo);

                                File.WriteAllBytes(path + faturaNo, Belge.DocumentFile);
                                invoicePDF = File.ReadAllBytes(path + faturaNo);
                                var response = new FileModel();
                                response.file = invoicePDF;
                                return new SuccessDataResult<FileModel>(response);
                            }
                            return new ErrorDataResult<FileModel>(Belge.Message);
                        }

                        // Reached only when tip is neither EFATURA nor EARSIV.
                        return new ErrorDataResult<FileModel>("Belge tipi bulunamadı...");
                    }
                }
                else
                {
                    var FileService = Helper.GetEFaturaMethods(efaturaparam);

                    if (string.IsNullOrEmpty(Helper.Ticket))
                        return new ErrorDataResult<FileModel>("E-Fatura entegratör giriş bilgileri hatalıdır.");

                    if (tip == "EFATURA")
                    {
                        // The default service reports success through ServiceResult, and the PDF
                        // bytes arrive in ReturnValue.
                        result = FileService.GetInvoicePDF(Helper.Ticket, uuid.ToString());
                    }

                    else if (tip == "EARSIV")
                    {
                        result = FileService.GetEArchiveInvoice(Helper.Ticket, uuid.ToString(), "UUID", "PDF");
                    }

                    // ServiceResult 0 is taken as success; anything else returns the service's own
                    // description as the error message.
                    if (result.ServiceResult == 0)
                    {
                        var response = new FileModel();
                        response.file = result.ReturnValue;
                        return new SuccessDataResult<FileModel>(response);
                    }

                    return new ErrorDataResult<FileModel>(result.ServiceResultDescription);
                }
            }
            catch (Exception exc)
            {
                return new ErrorDataResult<FileModel>(exc);
            }
        }


        /// <summary>
        /// Returns the text from the FuncSeriDizayn SQL function for one invoice number and type,
        /// or an empty string when no row comes back or any exception occurs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public string FaturaUrunSerileri(FaturaTip faturaTip, string faturaNo)
        {
            string result = "";
            try
            {
                var db = new MsSQLDatabase();
                var filter = new Hashtable();
                var saveData = new Hashtable();
                saveData["@FaturaNo"] = faturaNo;
                // The enum is sent as its numeric value in string form, the same way the numbering
                // queries below send FaturaTip.
                saveData["@FaturaTip"] = ((int)faturaTip).ToString();

                var sorgu = "SELECT [dbo].[FuncSeriDizayn] (@FaturaNo, @FaturaTip)";
                var dt = db.GetDataTable(sorgu, saveData);
                if (dt.Rows.Count > 0)
                {
                    result = Convert.ToString(dt.Rows[0][0]);
                }
            }
            catch (Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// Writes the e-invoice number, UUID and status onto the FaturaEk row(s) with the given
        /// FaturaId; returns true only when at least one row was updated.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public bool EFaturaSonucKaydet(int faturaId, bool isEFatura, string eFaturaNo, string eFaturaUUID, int statusCode, string statusDescription)
        {
            bool result = false;
            try
            {
                var db = new MsSQLDatabase();

                var filter = new Hashtable();
                filter["@FaturaId"] = faturaId;

                var saveData = new Hashtable();
                saveData["@IsEFatura"] = isEFatura;
                saveData["@EFaturaNo"] = eFaturaNo;
                // Guid.Parse throws on a malformed UUID; the catch below swallows it, so the
                // method returns false and nothing is written.
                saveData["@EFaturaUUID"] = Guid.Parse(eFaturaUUID);
                saveData["@StatusCode"] = statusCode;
                saveData["@StatusDescription"] = statusDescription;

                result = db.Update("FaturaEk", saveData, filter) > 0;
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Gives the next number in a plain (non e-invoice) series; an empty or blank seri falls
        /// back to "0".
        /// </summary>
        [HttpGet]
        [Route("api/fatura/yeni-numara")]
        [ResponseType(typeof(string))]
        public IDataResult<string> YeniNumara(FaturaTip faturaTipi, string seri = "0")
        {
            if (string.IsNullOrEmpty(seri.Trim()))
            {
                seri = "0";
            }
            int serilen = seri.Length;
            // Default for a series with no numbers yet: seri, then zeros, then "1", 15 characters
            // in total; for seri "AB" that is "AB" + 12 zeros + "1".
            var yeniNumara = string.Format("{0}{1}1", seri, "0".PadLeft(14 - serilen, '0'));
            try
            {
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable filter = new Hashtable();
                filter["@FaturaTip"] = ((int)faturaTipi).ToString();
                filter["@Seri"] = seri;
                // LIKE @Seri + '0%' matches only numbers where the series is followed by a zero,
                // and DESC ordering is by string, so with equal lengths the top row is the highest
                // number.
                string sorgu = "SELECT top 1 FaturaNo FROM Fatura WITH(NOLOCK) WHERE FaturaTip = @FaturaTip AND FaturaNo LIKE @Seri + '0%' ORDER BY FaturaNo DESC";

                // The two waybill types also look at the second type code in their IN list, and
                // the two order types read order numbers from the Siparis table, aliased to
                // FaturaNo so the code below can read the same column.
                if (faturaTipi == FaturaTip.SatisIrsaliyesi)
                { 
                    sorgu = "SELECT top 1 FaturaNo FROM Fatura WITH(NOLOCK) WHERE FaturaTip IN ('3', 'A') AND FaturaNo LIKE @Seri + '0%' ORDER BY FaturaNo DESC";
                }
                else if (faturaTipi == FaturaTip.AlisIrsaliyesi)
                {
                    sorgu = "SELECT top 1 FaturaNo FROM Fatura WITH(NOLOCK) WHERE FaturaTip IN ('4', 'B') AND FaturaNo LIKE @Seri + '0%' ORDER BY FaturaNo DESC";
                }
                else if (faturaTipi == FaturaTip.MusteriSiparisi)
                {
                    sorgu = "SELECT top 1 SiparisNo as FaturaNo FROM Siparis WITH(NOLOCK) WHERE SiparisTip IN ('A', '6') AND SiparisNo LIKE @Seri + '0%' ORDER BY SiparisNo DESC";
                }
                else if (faturaTipi == FaturaTip.SaticiSiparisi)
                {
                    sorgu = "SELECT top 1 SiparisNo as FaturaNo FROM Siparis WITH(NOLOCK) WHERE SiparisTip IN ('A', '7') AND SiparisNo LIKE @Seri + '0%' ORDER BY SiparisNo DESC";
                }

                DataTable dt = db.GetDataTable(sorgu, filter);

                if (dt.Rows.Count > 0)
                {
                    string last;
                    var row = dt.Rows[0];
                    // Numbers shorter than 15 characters drop a fixed two-character prefix instead
                    // of the series length; full-length numbers keep the 15-serilen characters
                    // after the series.
                    if (Convert.ToString(row["FaturaNo"]).Length < 15)
                    {
                        last = Convert.ToString(row["FaturaNo"]).Substring(2, Convert.ToString(row["FaturaNo"]).Length - 2);
                    }
                    else
                    {
                        last = Convert.ToString(row["FaturaNo"]).Substring(serilen, 15 - serilen);
                    }
                    // If the tail is not numeric, TryParse leaves 0, so the next number becomes 1.
                    long.TryParse(last, out var sonNumara);
                    sonNumara++;
                    // Example: seri "AB", last "AB0000000000041" gives tail "0000000000041", 41
                    // becomes 42, padded to 13 digits: "AB0000000000042".
                    yeniNumara = string.Format("{0}{1}", seri, Convert.ToString(sonNumara).PadLeft(15 - serilen, '0'));
                }

                // Left-padding with zeros keeps every returned number at 15 characters or longer.
                if (yeniNumara.Length < 15)
                {
                    yeniNumara = yeniNumara.PadLeft(15, '0');
                }

                return new SuccessDataResult<string>(yeniNumara, "Sıradaki numara");
            }
            catch (Exception e)
            {
                return new ErrorDataResult<string>(e);
            }
        }

        /// <summary>
        /// Gives the next e-invoice number, built from seri, the current four-digit year and an
        /// eight-digit sequence.
        /// </summary>
        [HttpGet]
        [Route("api/fatura/yeni-numara-efatura")]
        [ResponseType(typeof(string))]
        public IDataResult<string> YeniNumaraEFatura(FaturaTip faturaTipi, string seri)
        {
            int yil = DateTime.Now.Year;
            // First number of the year: seri + year + "00000001", which is 15 characters when seri
            // has three characters.
            var yeniNumara = string.Format("{0}{1}00000001", seri, yil);
            try
            {
                MsSQLDatabase db = new MsSQLDatabase();
                Hashtable filter = new Hashtable();
                filter["@FaturaTip"] = ((int)faturaTipi).ToString();
                // The filter matches every number that starts with this series and the current
                // year, so the sequence restarts each year.
                filter["@SeriYil"] = seri + yil;
                string sorgu = "SELECT top 1 FaturaNo FROM Fatura WITH(NOLOCK) WHERE FaturaTip = @FaturaTip AND FaturaNo LIKE @SeriYil + '%' ORDER BY FaturaNo DESC";

                if (faturaTipi == FaturaTip.SatisIrsaliyesi)
                {
                    sorgu = "SELECT top 1 FaturaNo FROM Fatura WITH(NOLOCK) WHERE FaturaTip IN ('3', 'A') AND FaturaNo LIKE @SeriYil + '%' ORDER BY FaturaNo DESC";
                }
                else if (faturaTipi == FaturaTip.AlisIrsaliyesi)
                {
                    sorgu = "SELECT top 1 FaturaNo FROM Fatura WITH(NOLOCK) WHERE FaturaTip IN ('4', 'B') AND FaturaNo LIKE @SeriYil + '%' ORDER BY FaturaNo DESC";
                }

                DataTable dt = db.GetDataTable(sorgu, filter);

                if (dt.Rows.Count > 0)
                {
                    var row = dt.Rows[0];
                    // Offset 9 with length 6 lines up with the last six sequence digits only for a
                    // three-character seri; for "ABC" + year + "00000041" it reads "000041", which
                    // becomes 42 and is written back padded to eight digits as "00000042".
                    var numara = Convert.ToString(row["FaturaNo"]).Substring(9, 6);

                    long.TryParse(numara, out var sonNumara);
                    sonNumara++;
                    yeniNumara = string.Format("{0}{1}{2}", seri, yil, Convert.ToString(sonNumara).PadLeft(8, '0'));
                }
                else if (seri.Length > 3)
                {
                    yeniNumara = seri.PadLeft(12, '0');
                }

                // Both the found and the default numbers are left-padded to 15 characters, so a
                // short seri still gives a 15-character number.
                if (yeniNumara.Length < 15)
                {
                    yeniNumara = yeniNumara.PadLeft(15, '0');
                }

                return new SuccessDataResult<string>(yeniNumara, "Sıradaki Numara");
            }
            catch (Exception e)
            {
                return new ErrorDataResult<string>(e);
            }
        }

    }
}
