/*
 * Prints cargo labels for every order in a picking list. It first validates the token and, for
 * non-admin users, the "Toplama Listesi" permission. It then reads the picking's distinct order
 * ids and loads the cargo-label designs for the session. If the caller must choose between several
 * designs, it returns that list without printing. Otherwise it fills one report per order and
 * sends it to a printer.
 */
using DevExpress.XtraReports.UI;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Microsoft.Win32;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Results;
using System.Web.UI.WebControls;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class DepoController : ApiController
    {
        [HttpGet]
        [Route("api/depo/{token}/toplama/kargo-etiket-bas/{toplamaId}")]
        [ResponseType(typeof(List<FilePrintModel>))]
        public async Task<IDataResult<List<FilePrintModel>>> KargoEtiketleriniBas(string token, long toplamaId, string printerName = "", int dizaynNo = 0)
        {
            try
            {
                var error = "";
                // TokenKontrol returns an error text and a security object; a null security object
                // means the token was rejected, and its error text is returned.
                var t = await Helper.TokenKontrol(token);
                error = t.error;
                var security = t.security;
                if (security is null)
                {
                    return new Results.ErrorDataResult<List<FilePrintModel>>(true, error);
                }

                YetkiModel yetki = null;
                // Admins skip the permission lookup. For other users, only a permission record
                // that exists and has ReadIslem set to false stops the request.
                if (!security.Admin)
                {
                    yetki = await Helper.KullaniciYetkiKontrol(security.KullaniciId, "Toplama Listesi");
                    if (yetki != null)
                    {
                        if (yetki.ReadIslem == false)
                        {
                            return new Results.ErrorDataResult<List<FilePrintModel>>(Resources.Resource.YetkisizIslem + ":\n" + Resources.Resource.KullaniciDepoSiparisToplamaYetkisiYok);
                        }
                    }
                }

                // Grouping by SiparisId returns each order once, even when the picking holds
                // several movement rows for it, so each order gets one label.
                var query = "select SiparisId from SiparisToplamaHareket with(nolock) where SiparisToplamaId = @SiparisToplamaId group by SiparisId";
                var db = new MsSQLDatabase();
                Hashtable parameters = new Hashtable();
                parameters["@SiparisToplamaId"] = toplamaId;
                var dt = await db.GetDataTable(query, parameters);
                var orderIds = dt.AsEnumerable().Select(d => new { OrderId = Convert.ToInt64(d["SiparisId"]) }).Select(s => s.OrderId).ToArray();

                DizaynHelper dh = new DizaynHelper();
                var dizaynDtos = await dh.DizaynOku(security, DizaynHelper.DizaynTipi.KargoEtiketi);
                if (dizaynDtos.Count > 0)
                {
                    DizaynDTO dizaynDto = dizaynDtos.FirstOrDefault();
                    if (dizaynDto != null)
                    {
                        if (dizaynNo == 0)
                        {
                            // With dizaynNo 0 and two or more designs, nothing is printed. The
                            // caller gets each design's id, name and description and can call
                            // again with a chosen dizaynNo. With exactly one design, that design
                            // is used.
                            if (dizaynDtos.Count > 1)
                            {
                                var ds = dizaynDtos.Select(r => new FilePrintModel
                                {
                                    DizaynId = r.Id,
                                    DizaynAdi = r.DizaynAdi,
                                    Aciklama = r.Aciklama
                                }).ToList();

                                return new Results.SuccessDataResult<List<FilePrintModel>>(ds);
                            }
                        }
                        else
                        {
                            // A non-zero dizaynNo selects the design whose Id equals it.
                            dizaynDto = dizaynDtos.FirstOrDefault(q=>q.Id == dizaynNo);
                        }

                        foreach (var orderId in orderIds)
                        {
                            // A fresh report is built for each order, so every label loads the
                            // layout with only that order's data.
                            XtraReport dizayn = new XtraReport();
                            dizayn.LoadLayout(dizaynDto.DizaynYolu);

                            var fatdizayn = await dh.EticaretSiparisSource(orderId);
                            // DataMember must match the table name given to the source so the
                            // layout binds to the KargoEtiketi table.
                            fatdizayn.TableName = "KargoEtiketi";
                            dizayn.DataSource = fatdizayn;
                            dizayn.DataMember = fatdizayn.TableName;

                            // A non-empty printerName replaces the design's stored printer for
                            // this and every later order in the loop.
                            if (!string.IsNullOrEmpty(printerName))
                            {
                                dizaynDto.YaziciAdi = printerName;
                            }
                            dizayn.Print(dizaynDto.YaziciAdi);
                        }
                    }
                    
                }
                else
                {
                    return new Results.ErrorDataResult<List<FilePrintModel>>(Resources.Resource.KargoEtiketBasBelgeBulunamadi);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an error result carrying its message; labels already
                // printed before the failure are not undone.
                return new Results.ErrorDataResult<List<FilePrintModel>>(ex.Message);
            }
            // The success message is also returned when the picking has no orders, in which case
            // nothing was printed.
            return new Results.SuccessDataResult<List<FilePrintModel>>(Resources.Resource.KargoEtiketBasGönderildi);
        }
    }
}
