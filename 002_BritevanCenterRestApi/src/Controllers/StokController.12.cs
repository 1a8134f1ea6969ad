/*
 * Builds an Excel workbook from one of several stock-related lists and returns it to the caller as
 * a downloadable .xlsx file. The endpoint checks the token, picks the list from model.exportList,
 * and checks read permission for non-admin users. It then fetches the rows through the
 * controller's own list methods, passing the same token and filters, and writes a header row plus
 * one row per item by reading the item type's properties through reflection. Columns come from the
 * caller's column list when one is given, otherwise from every public property of the model type.
 * The workbook is assembled in memory and its bytes are sent with the spreadsheet content type,
 * and any exception becomes an internal server error.
 */
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Resources;
using Britevan.Center.RestApi.Models.Kernel;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class StokController : ApiController
    {
        /// <summary>
        /// POST endpoint with the session token in the route and the list choice, filters and
        /// optional column list in the body.
        /// </summary>
        [HttpPost]
        [Route("api/stok/{token}/export/excel")]
        public IHttpActionResult ExportListByExcel(string token, [FromBody] ExportModel model)
        {
            try
            {
                #region TOKEN KONTROL
                // TokenKontrol returns its results through out parameters; a null securityModel
                // means the token was rejected, and the string written to YENIToken is then sent
                // back as the error text.
                string YENIToken = "";
                SecurityModel securityModel;
                Helper.TokenKontrol(token, out YENIToken, out securityModel);
                if (securityModel == null)
                {
                    return BadRequest(YENIToken);
                }
                #endregion

                // Permission record for the chosen list; a null record is not treated as a denial,
                // only a non-null record whose ReadIslem is false stops the export.
                YetkiModel yetki = null;
                string fileName = "";

                // The stream is read only after the using block ends, because the package is
                // written into it when the SpreadsheetDocument is disposed; it must not be
                // disposed inside the block.
                MemoryStream ms = new MemoryStream();
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(ms, SpreadsheetDocumentType.Workbook))
                {
                    // Minimal workbook: one worksheet part holding an empty SheetData, which
                    // receives every row below.
                    WorkbookPart workbookpart = document.AddWorkbookPart();
                    workbookpart.Workbook = new Workbook();
                    WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = new Worksheet(new SheetData());
                    Sheets sheets = document.WorkbookPart.Workbook.AppendChild(new Sheets());
                    // The sheet entry points at the worksheet part through its relationship id,
                    // which is how the workbook finds its single sheet, named Sheet1 with SheetId
                    // 1.
                    Sheet sheet = new Sheet() { Id = document.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Sheet1" };
                    sheets.Append(sheet);

                    // PropList starts empty and data starts null; both stay that way unless the
                    // chosen list call reports success, and bulunamadi marks an exportList value
                    // with no case.
                    PropertyInfo[] PropList = new System.Reflection.PropertyInfo[0];
                    // Declared dynamic so the same foreach loops below can walk whichever List<T>
                    // the chosen case returned.
                    dynamic data = null;
                    bool bulunamadi = false;
                    switch (model.exportList)
                    {
                        case ExportModel.ExportList.StokListesi:
                            // Admin users skip the permission lookup entirely; each case uses its
                            // own screen name and its own denial message.
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok Kart");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokGoruntulemeYetkisiYok);
                                }
                            }

                            // The file name embeds the local time as 14 digits, year through
                            // second, so two exports in the same second get the same name.
                            fileName = string.Format("Products_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            // A result whose Status is false leaves data null, which ends in the
                            // "Not found!!!" response below rather than in an empty file.
                            IDataResult<List<StokModel>> Result1 = StokListesi(token, model.filters);
                            if (Result1.Status)
                            {
                                data = Result1.Data;
                                PropList = typeof(StokModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.DepoListesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Depo Tanımlama");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.DepoGoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("Warehouses_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            // Warehouse rows use DepoModel, so their default columns differ from
                            // the stock list's.
                            IDataResult<List<DepoModel>> Result2 = StokDepo(token, model.filters);
                            if (Result2.Status)
                            {
                                data = Result2.Data;
                                PropList = typeof(DepoModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.GrupKoduListesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kodları");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokGrupKoduGoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("GroupCodes_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            // The group code list and all five report code lists share
                            // StokGrupKodModel, so their default columns are identical and only
                            // the data source and file name differ.
                            IDataResult<List<StokGrupKodModel>> Result3 = StokGrupKoduListesi(token, model.filters);
                            if (Result3.Status)
                            {
                                data = Result3.Data;
                                PropList = typeof(StokGrupKodModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.RaporKod1Listesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kod-1");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokRaporKod1GoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("ReportCodes1_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            IDataResult<List<StokGrupKodModel>> Result4 = StokKod1Listesi(token, model.filters);
                            if (Result4.Status)
                            {
                                data = Result4.Data;
                                PropList = typeof(StokGrupKodModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.RaporKod2Listesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kod-2");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokRaporKod2GoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("ReportCodes2_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            // Same pattern as report code 1, with its own permission screen name
                            // and denial message.
                            IDataResult<List<StokGrupKodModel>> Result5 = StokKod2Listesi(token, model.filters);
                            if (Result5.Status)
                            {
                                data = Result5.Data;
                                PropList = typeof(StokGrupKodModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.RaporKod3Listesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kod-3");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokRaporKod3GoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("ReportCodes3_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            IDataResult<List<StokGrupKodModel>> Result6 = StokKod3Listesi(token, model.filters);
                            if (Result6.Status)
                            {
                                data = Result6.Data;
                                PropList = typeof(StokGrupKodModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.RaporKod4Listesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kod-4");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokRaporKod4GoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("ReportCodes4_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            // Same pattern, reading report code 4 through StokKod4Listesi.
                            IDataResult<List<StokGrupKodModel>> Result7 = StokKod4Listesi(token, model.filters);
                            if (Result7.Status)
                            {
                                data = Result7.Data;
                                PropList = typeof(StokGrupKodModel).GetProperties();
                            }
                            break;
                        case ExportModel.ExportList.RaporKod5Listesi:
                            if (!securityModel.Admin)
                            {
                                yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Stok kod-5");
                                if (yetki != null && !yetki.ReadIslem)
                                {
                                    return BadRequest(Resource.YetkisizIslem + ":\n" + Resource.StokRaporKod5GoruntulemeYetkisiYok);
                                }
                            }

                            fileName = string.Format("ReportCodes5_{0:yyyyMMddHHmmss}.xlsx", DateTime.Now);
                            // Last report code case; its result variable is named Result9, but it
                            // follows the same flow as the others.
                            IDataResult<List<StokGrupKodModel>> Result9 = StokKod5Listesi(token, model.filters);
                            if (Result9.Status)
                            {
                                data = Result9.Data;
                                PropList = typeof(StokGrupKodModel).GetProperties();
                            }
                            break;
                        // Any other exportList value ends the switch with no data and no file
                        // name.
                        default:
                            bulunamadi = true;
                            break;
                    }

                    // Both early returns happen inside the using block, so the partly built
                    // document is disposed and nothing is sent from the stream.
                    if (bulunamadi)
                    {
                        return BadRequest("ExportList Not found!!!");
                    }
                    else if (data == null)
                    {
                        return BadRequest("Not found!!!");
                    }

                    // When the caller gives columns, the header row holds their captions in the
                    // order given, whether or not each FieldName matches a property.
                    if (model.columns != null)
                    {
                        Row row = new Row();
                        foreach (ExportColumns column in model.columns)
                        {
                            Cell cell = CreateTextCell(column.Caption);
                            row.Append(cell);
                        }

                        worksheetPart.Worksheet.GetFirstChild<SheetData>().AppendChild(row);

                        // Each item becomes one row; every item is read through the same property
                        // list resolved from the column field names.
                        foreach (var item in data)
                        {
                            Row dataRow = new Row();
                            // A null FieldName throws here, and the outer catch turns that into an
                            // internal server error response.
                            foreach (var prop in model.columns.Select(s => PropList.FirstOrDefault(p => p.Name.ToLower() == s.FieldName.ToLower())))
                            {
                                // Field names are matched to property names ignoring case, so
                                // "stokkodu" and "StokKodu" select the same property. A requested
                                // FieldName that matches no property produces no data cell. Cells
                                // are appended in the order of model.columns, as the header row.
                                if (prop != null)
                                {
                                    // Convert.ToString turns a null property value into an empty
                                    // string, and other values into their text form, so every data
                                    // cell is written as text.
                                    var value = Convert.ToString(prop.GetValue(item));
                                    Cell dataCell = CreateTextCell(value);
                                    dataRow.Append(dataCell);
                                }
                            }
                            worksheetPart.Worksheet.GetFirstChild<SheetData>().AppendChild(dataRow);
                        }
                    }
                    else
                    {
                        // With no column list, every public property of the model type becomes a
                        // column and its property name is the header; reflection does not promise
                        // any particular property order.
                        Row row = new Row();
                        foreach (PropertyInfo prop in PropList)
                        {
                            Cell cell = CreateTextCell(prop.Name);
                            row.Append(cell);
                        }

                        worksheetPart.Worksheet.GetFirstChild<SheetData>().AppendChild(row);

                        foreach (var item in data)
                        {
                            Row dataRow = new Row();
                            // Data cells follow the same PropList order as the header, so each
                            // value lands under its own property name.
                            foreach (var prop in PropList)
                            {
                                var value = Convert.ToString(prop.GetValue(item));
                                Cell dataCell = CreateTextCell(value);
                                dataRow.Append(dataCell);
                            }
                            worksheetPart.Worksheet.GetFirstChild<SheetData>().AppendChild(dataRow);
                        }
                    }
                }

                // The response is built by hand rather than through a typed result, so that the
                // raw workbook bytes and the download headers can be set directly.
                HttpResponseMessage result = new HttpResponseMessage(System.Net.HttpStatusCode.OK);
                // ToArray copies the whole buffer, which is still readable after the document has
                // been disposed.
                result.Content = new ByteArrayContent(ms.ToArray());
                result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                // string.Format is called with no arguments, so it returns fileName unchanged
                // because the name contains no braces.
                result.Content.Headers.ContentDisposition.FileName = string.Format(fileName);
                // Content type for an OpenXML spreadsheet, so the client treats the attachment as
                // an .xlsx workbook.
                result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                return ResponseMessage(result);
            }
            catch (Exception ex)
            {
                // Any exception from the token check, the permission lookups, the list calls,
                // reflection or the workbook code ends up here and is returned as a 500 carrying
                // the exception.
                return InternalServerError(ex);
            }
        }
    }
}
