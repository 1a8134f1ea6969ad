/*
 * Reads one stored document (an invoice, waybill, order or transfer) and returns it as a
 * FaturaModel with its header, line items, serial records, mixed-parcel components, payments and
 * customer record. The caller's token is checked first. Non-admin users then need read permission
 * for the document type. The type picks the tables: the four order types read from Siparis and
 * SiparisHareket, and all other types read from Fatura and StokHareket. The header row's Id,
 * document number and customer code then drive every later query. The header and line queries are
 * limited to the SirketKodu and SubeKodu carried in the caller's token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using Britevan.Center.RestApi.Models.Fatura;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class FaturaController : ApiController
    {
        /// <summary>
        /// Belgeyi Okur
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="faturaTip">Belge Tipi</param>
        /// <param name="belgeNo">Belge No</param>
        /// <param name="cariKodu">Cari Kodu</param>
        /// <returns>FaturaModel</returns>
        [HttpGet]
        [ResponseType(typeof(FaturaModel))]
        [Route("api/fatura/{token}/oku")]
        public IDataResult<FaturaModel> FaturaOku(string token, FaturaTip faturaTip, string belgeNo, string cariKodu = "", bool isCrypto = false)
        {
            // Every step down to the final result sits inside this try, so a failed token check
            // call, query, conversion or decryption ends in the catch at the bottom as an error
            // result instead of an unhandled exception.
            try
            {
                // The Crypto object is built on every call from the SeriKey application setting.
                // It is used only further down, when isCrypto asks for serial record fields to be
                // decrypted.
                Crypto crypto = new Crypto(System.Configuration.ConfigurationManager.AppSettings["SeriKey"]);

                String message;
                SecurityModel securityModel;
                // TokenKontrol reports through two out parameters. A null securityModel is treated
                // as a rejected token, and message then becomes the error text. A non-null
                // securityModel supplies the admin flag, the user id for permission checks and the
                // company and branch codes used to filter the queries.
                Helper.TokenKontrol(token, out message, out securityModel);

                if (securityModel == null)
                {
                    // The message text from TokenKontrol is passed back unchanged, and nothing
                    // else in the method runs.
                    return new ErrorDataResult<FaturaModel>(true, message);
                }

                // Admin users skip the permission lookup entirely. For everyone else, the document
                // type selects which permission name is looked up and which denial text goes back
                // if reading is not allowed.
                if (!securityModel.Admin)
                {
                    YetkiModel yetki = null;

                    string islemAciklama = "";

                    // Only the seven types listed here have a permission name. Any other type
                    // falls into the default case, leaves yetki null and passes the check below
                    // without a lookup.
                    switch (faturaTip)
                    {
                        case FaturaTip.SatisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Satış Faturası");
                            islemAciklama = "Kullanıcının Satış Faturası görüntüleme yetkisi yoktur.";
                            break;

                        case FaturaTip.AlisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Alış Faturası");
                            islemAciklama = "Kullanıcının Alış Faturası görüntüleme yetkisi yoktur.";
                            break;

                        case FaturaTip.SatisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Satış İrsaliyesi");
                            islemAciklama = "Kullanıcının Satış İrsaliyesi görüntüleme yetkisi yoktur.";
                            break;

                        case FaturaTip.AlisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Alış İrsaliyesi");
                            islemAciklama = "Kullanıcının Alış İrsaliyesi görüntüleme yetkisi yoktur.";
                            break;

                        case FaturaTip.MusteriSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Müşteri Siparişi");
                            islemAciklama = "Kullanıcının Müşteri Siparişi görüntüleme yetkisi yoktur.";
                            break;

                        case FaturaTip.SaticiSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Satıcı Siparişi");
                            islemAciklama = "Kullanıcının Satıcı Siparişi görüntüleme yetkisi yoktur.";
                            break;

                        case FaturaTip.DepolarArasiTransfer:
                            yetki = Helper.KullaniciYetkiKontrol(securityModel.KullaniciId, "Depolar arası transfer");
                            islemAciklama = "Kullanıcının Depolar arası transfer görüntüleme yetkisi yoktur.";
                            break;

                        default:
                            break;
                    }


                    // Access is refused only when a permission record came back and its ReadIslem
                    // flag is false. A null yetki, from the default case or from a lookup that
                    // returned nothing, lets the read continue.
                    if (yetki != null && yetki.ReadIslem == false)
                    {
                        // The denial message joins a fixed prefix with the description chosen in
                        // the matching case above, so the caller can tell which document type was
                        // refused.
                        return new ErrorDataResult<FaturaModel>("Yetkisiz İşlem:\n" + islemAciklama);
                    }
                }


                // cariFilter stays empty unless the caller passed a customer code. Only the fixed
                // clause text is appended to the SQL; the code itself travels as the @CariKodu
                // parameter.
                string cariFilter = "";

                // This single database object serves the header, line, serial, component and
                // payment queries made during the call.
                var database = new MsSQLDatabase();

                // These are the header parameters for the Fatura table. The two closed order types
                // are sent as the letters A and B, and every other type is sent as its numeric
                // enum value in text form. The order types replace this whole table below, so for
                // invoices the numeric form is the one used.
                var parametre = new Hashtable
                {
                    {"@FaturaTip", faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "A" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "B" : Convert.ToInt16(faturaTip).ToString()},
                    {"@FaturaNo", belgeNo},
                    {"@SirketKodu", securityModel.SirketKodu},
                    {"@SubeKodu", securityModel.SubeKodu},
                };

                // The optional customer filter narrows the match when the same document number
                // exists for more than one customer.
                if (string.IsNullOrEmpty(cariKodu) == false)
                {
                    cariFilter = " AND CariKodu = @CariKodu";
                    parametre["@CariKodu"] = cariKodu;
                }

                // The invoice-side header is one Fatura row left-joined to its FaturaEk row, so a
                // document without an extension row still matches, with NULL extension columns.
                // NOLOCK reads without shared locks, so rows still being written by other
                // transactions can be returned.
                string sql = @"SELECT * FROM Fatura  WITH(NOLOCK)
                        LEFT JOIN FaturaEk WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                        WHERE FaturaTip = @FaturaTip AND FaturaNo = @FaturaNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu" + cariFilter;

                // These two names say which columns hold the document number and the line count.
                // The names differ between Fatura and Siparis, so they are switched together with
                // the query for the order types, and the same model fields get filled either way.
                string belgeNointSiparis = "FaturaNo";
                string toplamSayi = "FaturaKalemAdedi";

                // The four order types, open and closed, customer and supplier, are read from the
                // Siparis tables instead. The parameter table is replaced rather than edited,
                // which is why the @CariKodu entry has to be added again just below.
                if (faturaTip == FaturaTip.MusteriSiparisi || faturaTip == FaturaTip.SaticiSiparisi || faturaTip == FaturaTip.KapatilmisMusteriSiparisi || faturaTip == FaturaTip.KapatilmisSaticiSiparisi)
                {
                    // The same mapping applies here: A and B for the closed order types, and the
                    // numeric enum value as text for open orders.
                    parametre = new Hashtable
                {
                    {"@SiparisTip", faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "A" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "B" : Convert.ToInt32(faturaTip).ToString()},
                    {"@SiparisNo", belgeNo},
                    {"@SirketKodu", securityModel.SirketKodu},
                    {"@SubeKodu", securityModel.SubeKodu},
                };

                    if (string.IsNullOrEmpty(cariKodu) == false)
                    {
                        cariFilter = " AND CariKodu = @CariKodu";
                        parametre["@CariKodu"] = cariKodu;
                    }

                    // This is the order header: one Siparis row with its SiparisEk extension,
                    // filtered by the same company, branch and optional customer rules as the
                    // invoice query.
                    sql = @"SELECT * FROM Siparis WITH(NOLOCK)
                        LEFT JOIN SiparisEk WITH(NOLOCK) ON Siparis.Id = SiparisEk.SiparisId
                        WHERE SiparisTip = @SiparisTip AND SiparisNo = @SiparisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu" + cariFilter;

                    belgeNointSiparis = "SiparisNo";
                    toplamSayi = "SiparisKalemAdedi";
                }

                // The collections start empty, so a found document with no lines, serials or
                // payments returns empty lists rather than null.
                var faturaModel = new FaturaModel
                {
                    FaturaEk = new FaturaEkModel(),
                    FaturaKalem = new List<FaturaKalemModel>(),
                    FaturaTahsilat = new List<FaturaTahsilatModel>(),
                };

                // All columns of both joined tables arrive in one DataTable, and the mapping below
                // reads them by column name.
                DataTable dt = database.GetDataTable(sql, parametre);
                // When no header row matches, control skips straight to the not-found error near
                // the end of the method.
                if (dt.Rows.Count > 0)
                {
                    // Only the first matching row is used. Any further rows that satisfy the same
                    // filters are ignored.
                    DataRow row = dt.Rows[0];

                    // Convert on a DBNull column throws InvalidCastException for number, date and
                    // boolean targets, which ends in the outer catch. Convert.ToString on DBNull
                    // gives an empty string. So fields read with a plain numeric, date or boolean
                    // Convert need a non-NULL column.
                    faturaModel.Id = Convert.ToInt32(row["Id"]);
                    faturaModel.Aciklama = Convert.ToString(row["Aciklama"]);
                    faturaModel.BrutTutar = Convert.ToDecimal(row["BrutTutar"]);
                    faturaModel.CariKodu = Convert.ToString(row["CariKodu"]);
                    faturaModel.DovizTip = Convert.ToByte(row["DovizTip"]);
                    faturaModel.DovizTutar = Convert.ToDecimal(row["DovizTutar"]);
                    // The line count and the document number are read through the column names
                    // chosen above, so both header tables fill the same two fields.
                    faturaModel.FaturaKalemAdedi = Convert.ToInt16(row[toplamSayi]);
                    faturaModel.FaturaNo = Convert.ToString(row[belgeNointSiparis]);
                    // The type is taken from the request, not from the row, so a closed order
                    // keeps its closed type in the returned model.
                    faturaModel.FaturaTip = faturaTip;
                    faturaModel.FiyatTarihi = Convert.ToDateTime(row["FiyatTarihi"]);
                    faturaModel.GenelIskonto1Oran = Convert.ToDecimal(row["GenelIskonto1Oran"]);
                    faturaModel.GenelIskonto1Tutar = Convert.ToDecimal(row["GenelIskonto1Tutar"]);
                    faturaModel.GenelIskonto2Oran = Convert.ToDecimal(row["GenelIskonto2Oran"]);
                    faturaModel.GenelIskonto2Tutar = Convert.ToDecimal(row["GenelIskonto2Tutar"]);
                    faturaModel.GenelIskonto3Oran = Convert.ToDecimal(row["GenelIskonto3Oran"]);
                    faturaModel.GenelIskonto3Tutar = Convert.ToDecimal(row["GenelIskonto3Tutar"]);
                    faturaModel.GenelToplam = Convert.ToDecimal(row["GenelToplam"]);
                    faturaModel.GibFaturaNo = Convert.ToString(row["GibFaturaNo"]);
                    faturaModel.KasaKodu = Convert.ToString(row["KasaKodu"]);
                    faturaModel.Kdv = Convert.ToDecimal(row["Kdv"]);
                    faturaModel.KdvDahilMi = Convert.ToBoolean(row["KdvDahilMi"]);
                    faturaModel.MalFazlasiIskontoTutar = Convert.ToDecimal(row["MalFazlasiIskontoTutar"]);
                    faturaModel.OdemeGunu = Convert.ToInt16(row["OdemeGunu"]);
                    faturaModel.OdemeTarihi = Convert.ToDateTime(row["OdemeTarihi"]);
                    faturaModel.PlasiyerKodu = Convert.ToString(row["PlasiyerKodu"]);
                    faturaModel.ProjeKodu = Convert.ToString(row["ProjeKodu"]);
                    faturaModel.SatirIskontoTutar = Convert.ToDecimal(row["SatirIskontoTutar"]);
                    faturaModel.Tarih = Convert.ToDateTime(row["Tarih"]);
                    faturaModel.TeslimTarihi = Convert.ToDateTime(row["TeslimTarihi"]);

                    // The ten extra description fields come from the left-joined extension table,
                    // and a missing extension row gives empty strings here.
                    faturaModel.FaturaEk.EkAciklama1 = Convert.ToString(row["EkAciklama1"]);
                    faturaModel.FaturaEk.EkAciklama2 = Convert.ToString(row["EkAciklama2"]);
                    faturaModel.FaturaEk.EkAciklama3 = Convert.ToString(row["EkAciklama3"]);
                    faturaModel.FaturaEk.EkAciklama4 = Convert.ToString(row["EkAciklama4"]);
                    faturaModel.FaturaEk.EkAciklama5 = Convert.ToString(row["EkAciklama5"]);
                    faturaModel.FaturaEk.EkAciklama6 = Convert.ToString(row["EkAciklama6"]);
                    faturaModel.FaturaEk.EkAciklama7 = Convert.ToString(row["EkAciklama7"]);
                    faturaModel.FaturaEk.EkAciklama8 = Convert.ToString(row["EkAciklama8"]);
                    faturaModel.FaturaEk.EkAciklama9 = Convert.ToString(row["EkAciklama9"]);
                    faturaModel.FaturaEk.EkAciklama10 = Convert.ToString(row["EkAciklama10"]);

                    // From here on, nullable fields use the empty-string test. Convert.ToString
                    // turns DBNull into an empty string, so a NULL column becomes null in the
                    // model instead of throwing.
                    faturaModel.TevkifatTutar = Convert.ToDecimal(row["TevkifatTutar"]);
                    faturaModel.IadeFaturaId = string.IsNullOrEmpty(Convert.ToString(row["IadeFaturaId"])) ? (int?)null : Convert.ToInt32(row["IadeFaturaId"]);
                    faturaModel.IptalFaturaNo = string.IsNullOrEmpty(Convert.ToString(row["IptalFaturaNo"])) ? "" : Convert.ToString(row["IptalFaturaNo"]);
                    faturaModel.IptalTarih = string.IsNullOrEmpty(Convert.ToString(row["IptalTarih"])) ? (DateTime?)null : Convert.ToDateTime(row["IptalTarih"]);
                    faturaModel.FisMi = Convert.ToBoolean(row["FisMi"]);
                    faturaModel.InternetSatisi = Convert.ToBoolean(row["InternetSatisi"]);
                    faturaModel.FaturaEk.EFaturaNo = Convert.ToString(row["EFaturaNo"]);
                    // Guid.Parse accepts only text in GUID form. Non-empty text in any other shape
                    // throws FormatException and ends the request in the catch.
                    faturaModel.FaturaEk.EFaturaUUID = string.IsNullOrEmpty(Convert.ToString(row["EFaturaUUID"])) ? (Guid?)null : Guid.Parse(Convert.ToString(row["EFaturaUUID"]));
                    faturaModel.FaturaEk.StatusCode = string.IsNullOrEmpty(Convert.ToString(row["StatusCode"])) ? (int?)null : Convert.ToInt32(row["StatusCode"]);
                    faturaModel.FaturaEk.StatusDescription = Convert.ToString(row["StatusDescription"]);
                    faturaModel.FaturaEk.IsEFatura = Convert.ToBoolean(row["IsEFatura"]);
                    faturaModel.FaturaEk.OdemeSekli = string.IsNullOrEmpty(Convert.ToString(row["OdemeSekli"])) ? (int?)null : Convert.ToInt32(row["OdemeSekli"]);
                    faturaModel.FaturaEk.OdemeSekliAciklama = Convert.ToString(row["OdemeSekliAciklama"]);
                    faturaModel.FaturaEk.InternetSiteKodu = Convert.ToString(row["InternetSiteKodu"]);
                    faturaModel.FaturaEk.KargoFirmaKodu = Convert.ToString(row["KargoFirmaKodu"]);
                    faturaModel.FiyatKodu = Convert.ToString(row["FiyatKodu"]);
                    faturaModel.ToplamPuan = Convert.ToInt32(row["ToplamPuan"]);
                    faturaModel.FaturaEk.YazarKasaSicilNo = Convert.ToString(row["YazarKasaSicilNo"]);
                    faturaModel.FaturaEk.YazarKasaZNo = string.IsNullOrEmpty(Convert.ToString(row["YazarKasaZNo"])) ? (int?)null : Convert.ToInt32(row["YazarKasaZNo"]);

                    // This value passes through its string form before integer conversion, so a
                    // non-numeric text value throws a FormatException.
                    faturaModel.FaturaEk.YazarkasaBilgiFisNo = string.IsNullOrEmpty(Convert.ToString(row["YazarkasaBilgiFisNo"])) ? (int?)null : Convert.ToInt32(Convert.ToString(row["YazarkasaBilgiFisNo"]));

                    faturaModel.SubelerArasiTransfer = Convert.ToBoolean(row["SubelerArasiTransfer"]);
                    // A NULL GidenSubeKodu becomes 0 rather than null, because the target field
                    // takes a plain integer.
                    faturaModel.GidenSubeKodu = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(row["GidenSubeKodu"])) ? 0 : Convert.ToInt32(row["GidenSubeKodu"]));
                    faturaModel.Aktarildi = Convert.ToBoolean(row["Aktarildi"]);
                    faturaModel.Islem = Convert.ToBoolean(row["Islem"]);

                    // Stored Tipi codes 1 to 4 map to Kapali, Acik, Muhtelif and Iade. Any other
                    // code, for example 0 or 5, falls back to Acik instead of failing.
                    switch (Convert.ToInt32(row["Tipi"]))
                    {
                        case 1:
                            faturaModel.Tipi = Tipi.Kapali;
                            break;

                        case 2:
                            faturaModel.Tipi = Tipi.Acik;
                            break;

                        case 3:
                            faturaModel.Tipi = Tipi.Muhtelif;
                            break;

                        case 4:
                            faturaModel.Tipi = Tipi.Iade;
                            break;

                        default:
                            faturaModel.Tipi = Tipi.Acik;
                            break;
                    }


                    // The line queries take the document number and customer code from the header
                    // row just read. So the lines follow that header's customer even when the
                    // caller passed no cariKodu.
                    parametre = new Hashtable();

                    if (faturaTip == FaturaTip.MusteriSiparisi || faturaTip == FaturaTip.SaticiSiparisi || faturaTip == FaturaTip.KapatilmisMusteriSiparisi || faturaTip == FaturaTip.KapatilmisSaticiSiparisi)
                    {
                        parametre["@FisNo"] = faturaModel.FaturaNo;
                        parametre["@CariKod"] = faturaModel.CariKodu;
                        // Closed orders are matched on the line table with the codes 6 and 7, not
                        // the letters A and B used for their header. Open orders use their numeric
                        // enum value.
                        parametre["@SiparisTip"] = faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "6" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "7" : Convert.ToInt32(faturaTip).ToString();
                        parametre["@SirketKodu"] = securityModel.SirketKodu;
                        parametre["@SubeKodu"] = securityModel.SubeKodu;

                        // Order lines are joined to their stock card to get the unit ratios, the
                        // ticket and mixed-parcel flags, and group names from StokGrupKodu and the
                        // five report-code tables. KoliStokId IS NULL leaves out component rows of
                        // mixed parcels, which are loaded under their parent line later. Lines
                        // come back in ascending Id order.
                        sql = @"SELECT SiparisHareket.*, StokKarti.OlcuBirim1
                                , StokKarti.OlcuBirim2
                                , StokKarti.OlcuBirim3
                                , StokKarti.Pay1
                                , StokKarti.Payda1
                                , StokKarti.Pay2
                                , StokKarti.Payda2
                                , StokKarti.BiletMi
                                , StokKarti.BiletTipi
                                , StokKarti.GrupKodu
                                , StokGrupKodu.GrupAciklama
                                , StokKarti.KarmaKoli
                                , grup.GrupAciklama as Grup
                                , grup1.GrupAciklama as Grup1
                                , grup2.GrupAciklama as Grup2
                                , grup3.GrupAciklama as Grup3
                                , grup4.GrupAciklama as Grup4
                                , grup5.GrupAciklama as Grup5
                                ,StokKarti.StokAdi
                                FROM SiparisHareket WITH(NOLOCK) INNER JOIN StokKarti WITH(NOLOCK) ON SiparisHareket.StokKodu = StokKarti.StokKodu
                                                 LEFT JOIN StokGrupKodu WITH(NOLOCK) ON StokGrupKodu.GrupKodu = StokKarti.GrupKodu
                                                    LEFT JOIN StokGrupKodu grup WITH(NOLOCK) on grup.GrupKodu = StokKarti.GrupKodu
                                                   LEFT JOIN StokRaporKod1 grup1 WITH(NOLOCK) on  grup1.GrupKodu = StokKarti.Kod1
                                                   LEFT JOIN StokRaporKod2 grup2 WITH(NOLOCK) on  grup2.GrupKodu = StokKarti.Kod2
                                                   LEFT JOIN StokRaporKod3 grup3 WITH(NOLOCK) on  grup3.GrupKodu = StokKarti.Kod3
                                                   LEFT JOIN StokRaporKod4 grup4 WITH(NOLOCK) on  grup4.GrupKodu = StokKarti.Kod4
                                                   LEFT JOIN StokRaporKod5 grup5 WITH(NOLOCK) on  grup5.GrupKodu = StokKarti.Kod5
                                WHERE SiparisTip = @SiparisTip AND CariKod = @CariKod AND FisNo = @FisNo 
                                             AND SiparisHareket.SirketKodu = @SirketKodu AND SiparisHareket.SubeKodu = @SubeKodu
                                             AND SiparisHareket.KoliStokId IS NULL
                                ORDER BY Id ASC";
                    }
                    else
                    {
                        // For invoice, waybill and transfer types, lines come from StokHareket
                        // with the same keys taken from the header: document number, customer
                        // code, company and branch, plus the type sent as its numeric value in
                        // text form.
                        parametre["@FisNo"] = faturaModel.FaturaNo;
                        parametre["@CariKod"] = faturaModel.CariKodu;
                        parametre["@FaturaTip"] = faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "1" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "2" : Convert.ToInt32(faturaTip).ToString();
                        parametre["@SirketKodu"] = securityModel.SirketKodu;
                        parametre["@SubeKodu"] = securityModel.SubeKodu;

                        // Only movements with BelgeTipi 'F' are read. The left join through
                        // SiparisHareketId exposes the originating order's number and date as
                        // SiparisFisNo and SiparisTarih. Lines not created from an order get NULL
                        // there, and component rows are left out as in the order query.
                        sql = @"SELECT StokHareket.*, StokKarti.OlcuBirim1
                                , StokKarti.OlcuBirim2
                                , StokKarti.OlcuBirim3
                                , StokKarti.Pay1
                                , StokKarti.Payda1
                                , StokKarti.Pay2
                                , StokKarti.Payda2
                                , StokKarti.BiletMi
                                , StokKarti.BiletTipi
                                , StokKarti.GrupKodu
                                , StokGrupKodu.GrupAciklama
                                , StokKarti.KarmaKoli
                                , grup.GrupAciklama as Grup
                                , grup1.GrupAciklama as Grup1
                                , grup2.GrupAciklama as Grup2
                                , grup3.GrupAciklama as Grup3
                                , grup4.GrupAciklama as Grup4
                                , grup5.GrupAciklama as Grup5
                                , SiparisHareket.FisNo as SiparisFisNo
                                , SiparisHareket.Tarih as SiparisTarih
                                , StokKarti.StokAdi
                                FROM StokHareket WITH(NOLOCK) INNER JOIN StokKarti WITH(NOLOCK) ON StokHareket.StokKodu = StokKarti.StokKodu
                                                 LEFT JOIN StokGrupKodu WITH(NOLOCK) ON StokGrupKodu.GrupKodu = StokKarti.GrupKodu
                                                   LEFT JOIN StokGrupKodu grup WITH(NOLOCK) on grup.GrupKodu = StokKarti.GrupKodu
                                                   LEFT JOIN StokRaporKod1 grup1 WITH(NOLOCK) on  grup1.GrupKodu = StokKarti.Kod1
                                                   LEFT JOIN StokRaporKod2 grup2 WITH(NOLOCK) on  grup2.GrupKodu = StokKarti.Kod2
                                                   LEFT JOIN StokRaporKod3 grup3 WITH(NOLOCK) on  grup3.GrupKodu = StokKarti.Kod3
                                                   LEFT JOIN StokRaporKod4 grup4 WITH(NOLOCK) on  grup4.GrupKodu = StokKarti.Kod4
                                                   LEFT JOIN StokRaporKod5 grup5 WITH(NOLOCK) on  grup5.GrupKodu = StokKarti.Kod5
                                                   left join SiparisHareket on StokHareket.SiparisHareketId = SiparisHareket.Id
                                WHERE StokHareket.FaturaTip = @FaturaTip AND StokHareket.CariKod = @CariKod AND StokHareket.FisNo = @FisNo AND StokHareket.BelgeTipi = 'F'
                                     AND StokHareket.SirketKodu = @SirketKodu AND StokHareket.SubeKodu = @SubeKodu
                                     AND StokHareket.KoliStokId IS NULL
                                ORDER BY StokHareket.Id ASC";
                    }


                    // The line query runs only after the header was found, since every key it uses
                    // comes from that header row.
                    DataTable dt2 = database.GetDataTable(sql, parametre);

                    // Each line row becomes a FaturaKalemModel. It gets quantities in the other
                    // units, its serials and its mixed-parcel components, and is then added in
                    // query order.
                    foreach (DataRow row2 in dt2.Rows)
                    {
                        // Pay and Payda pairs are the stock card's numerator and denominator,
                        // which the switch below uses to convert between the line's unit and the
                        // other units.
                        var pay1 = Convert.ToDecimal(row2["Pay1"]);
                        var payda1 = Convert.ToDecimal(row2["Payda1"]);

                        var pay2 = Convert.ToDecimal(row2["Pay2"]);
                        var payda2 = Convert.ToDecimal(row2["Payda2"]);

                        // Both ratios are computed for every row before the unit switch. So a zero
                        // Payda1 or Payda2 throws DivideByZeroException even for a base-unit line,
                        // and the whole request returns an error.
                        var katsayi1 = pay1 / payda1;
                        var katsayi2 = pay2 / payda2;

                        // Both stay 1 when OlcuBirim is not 0, 1 or 2, and in that case Miktar and
                        // BrutFiyat are also left unconverted.
                        decimal birim2 = 1, birim3 = 1;


                        // The line starts with empty serial and component lists, which the later
                        // steps replace only when rows exist. Nullable dates and ids use the same
                        // empty-string test as the header. BiletSlotId is filled from the
                        // BiletSeansId column.
                        var kalem = new FaturaKalemModel
                        {
                            KalemSeri = new List<FaturaKalemSeriModel>(),
                            KarmaKoli = new List<FaturaKalemKarmaKoliModel>(),
                            StokAdi = Convert.ToString(row2["StokAdi"]),
                            Aciklama = Convert.ToString(row2["Aciklama"]),
                            BrutFiyat = Convert.ToDecimal(row2["BrutFiyat"]),
                            CariKod = Convert.ToString(row2["CariKod"]),
                            DepoKodu = Convert.ToInt16(row2["DepoKodu"]),
                            DovizFiyat = Convert.ToDecimal(row2["DovizFiyat"]),
                            DovizKur = Convert.ToDecimal(row2["DovizKur"]),
                            DovizTipi = Convert.ToInt32(row2["DovizTipi"]),
                            EkALan = Convert.ToString(row2["EkAlan"]),
                            EkAlan2 = Convert.ToString(row2["EkAlan2"]),
                            FisNo = Convert.ToString(row2["FisNo"]),
                            GCKod = Convert.ToString(row2["GCKod"]),
                            Id = Convert.ToInt32(row2["Id"]),
                            Iskonto1 = Convert.ToDecimal(row2["Iskonto1"]),
                            Iskonto2 = Convert.ToDecimal(row2["Iskonto2"]),
                            Iskonto3 = Convert.ToDecimal(row2["Iskonto3"]),
                            Iskonto4 = Convert.ToDecimal(row2["Iskonto4"]),
                            Iskonto5 = Convert.ToDecimal(row2["Iskonto5"]),
                            Iskonto6 = Convert.ToDecimal(row2["Iskonto6"]),
                            Kdv = Convert.ToDecimal(row2["Kdv"]),
                            MalFazlasi = Convert.ToDecimal(row2["MalFazlasi"]),
                            Miktar = Convert.ToDecimal(row2["Miktar"]),
                            NetFiyat = Convert.ToDecimal(row2["NetFiyat"]),
                            OlcuBirim = Convert.ToByte(row2["OlcuBirim"]),
                            PlasiyerKodu = Convert.ToString(row2["PlasiyerKodu"]),
                            StokKodu = Convert.ToString(row2["StokKodu"]),
                            Tarih = Convert.ToDateTime(row2["Tarih"]),
                            BelgeTipi = Convert.ToString(row2["BelgeTipi"]),
                            Tip = Convert.ToString(row2["Tip"]),
                            GidenDepo = Convert.ToInt32(row2["GidenDepo"]),
                            IrsaliyeNo = Convert.ToString(row2["IrsaliyeNo"]),
                            IrsaliyeTarihi = string.IsNullOrEmpty(Convert.ToString(row2["IrsaliyeTarihi"])) ? (DateTime?)null : Convert.ToDateTime(row2["IrsaliyeTarihi"]),
                            Onay = Convert.ToBoolean(row2["Onay"]),
                            Red = Convert.ToBoolean(row2["Red"]),
                            KampanyaKodu = Convert.ToString(row2["KampanyaKodu"]),
                            VergiMuafiyet = Convert.ToString(row2["VergiMuafiyet"]),
                            TeslimTarihi = string.IsNullOrEmpty(Convert.ToString(row2["TeslimTarihi"])) ? (DateTime?)null : Convert.ToDateTime(row2["TeslimTarihi"]),
                            FiyatKodu = Convert.ToString(row2["FiyatKodu"]),
                            Puan = Convert.ToInt32(row2["Puan"]),
                            Grup = Convert.ToString(row2["Grup"]),
                            Grup1 = Convert.ToString(row2["Grup1"]),
                            Grup2 = Convert.ToString(row2["Grup2"]),
                            Grup3 = Convert.ToString(row2["Grup3"]),
                            Grup4 = Convert.ToString(row2["Grup4"]),
                            Grup5 = Convert.ToString(row2["Grup5"]),
                            VadeGunu = Convert.ToInt32(row2["VadeGunu"]),
                            TevkifatKodu = Convert.ToString(row2["TevkifatKodu"]),
                            TevkifatOrani = Convert.ToDecimal(row2["TevkifatOrani"]),
                            TevkifatTutari = Convert.ToDecimal(row2["TevkifatTutari"]),
                            BiletSlotId = string.IsNullOrEmpty(Convert.ToString(row2["BiletSeansId"])) ? (long?)null : long.Parse(Convert.ToString(row2["BiletSeansId"])),
                            BiletRezervasyonTarihi = string.IsNullOrEmpty(Convert.ToString(row2["RezervasyonTarih"])) ? (DateTime?)null : Convert.ToDateTime(row2["RezervasyonTarih"]),
                        };

                        // Lines of non-order documents carry a link back to the order line they
                        // came from. For orders these columns are absent from the query, which is
                        // why they are read only on this branch.
                        if (faturaModel.FaturaTip != FaturaTip.MusteriSiparisi && faturaModel.FaturaTip != FaturaTip.SaticiSiparisi && faturaModel.FaturaTip != FaturaTip.KapatilmisMusteriSiparisi && faturaModel.FaturaTip != FaturaTip.KapatilmisSaticiSiparisi)
                        {
                            kalem.SiparisHareketId = string.IsNullOrEmpty(Convert.ToString(row2["SiparisHareketId"])) ? (int?)null : Convert.ToInt32(row2["SiparisHareketId"]);
                            kalem.SiparisFisNo = Convert.ToString(row2["SiparisFisNo"]);
                            // A missing order date becomes DateTime.MinValue rather than null,
                            // because the field takes a plain date.
                            kalem.SiparisTarihi = string.IsNullOrEmpty(Convert.ToString(row2["SiparisTarih"])) ? DateTime.MinValue : Convert.ToDateTime(row2["SiparisTarih"]);
                        }
                        else
                        {
                            // Order lines read TeslimMiktar instead, a column that only the
                            // SiparisHareket query returns.
                            kalem.TeslimMiktar = Convert.ToDecimal(row2["TeslimMiktar"]);
                        }

                        switch (kalem.OlcuBirim)
                        {
                            // The line is already in the base unit, so Miktar and BrutFiyat stay
                            // as stored. For example, with Pay1 = 12 and Payda1 = 1, a Miktar of 24
                            // gives Birim2 = 2.
                            case 0:
                                birim2 = kalem.Miktar * Convert.ToDecimal(row2["Payda1"]) / Convert.ToDecimal(row2["Pay1"]);
                                birim3 = kalem.Miktar * Convert.ToDecimal(row2["Pay2"]) / Convert.ToDecimal(row2["Payda2"]);
                                break;
                            // A unit 1 line is stored in the first alternate unit. The quantity is
                            // moved to the base unit, and the price is divided by the same ratio,
                            // so Miktar times BrutFiyat is unchanged. Example: Pay1 12, Payda1 1,
                            // Miktar 2 at BrutFiyat 120 gives Miktar 24 and BrutFiyat 10, then
                            // Birim2 = 24 × 1 / 12 = 2 and Birim3 = 2 × Pay2 / Payda2.
                            case 1:
                                kalem.Miktar = kalem.Miktar * (Convert.ToDecimal(row2["Pay1"]) / Convert.ToDecimal(row2["Payda1"]));
                                kalem.BrutFiyat = kalem.BrutFiyat / katsayi1;
                                birim2 = kalem.Miktar * Convert.ToDecimal(row2["Payda1"]) / Convert.ToDecimal(row2["Pay1"]);
                                birim3 = birim2 * Convert.ToDecimal(row2["Pay2"]) / Convert.ToDecimal(row2["Payda2"]);
                                break;
                            // A unit 2 line is scaled by the second ratio instead. Example: Pay2
                            // 6, Payda2 1, Miktar 3 at BrutFiyat 60 gives Miktar 18 and BrutFiyat
                            // 10, then Birim2 = 18 × 1 / 6 = 3 and Birim3 = 3 × Pay1 / Payda1.
                            case 2:
                                kalem.Miktar = kalem.Miktar * (Convert.ToDecimal(row2["Pay2"]) / Convert.ToDecimal(row2["Payda2"]));
                                kalem.BrutFiyat = kalem.BrutFiyat / katsayi2;
                                birim2 = kalem.Miktar * Convert.ToDecimal(row2["Payda2"]) / Convert.ToDecimal(row2["Pay2"]);
                                birim3 = birim2 * Convert.ToDecimal(row2["Pay1"]) / Convert.ToDecimal(row2["Payda1"]);
                                break;
                        }

                        // The converted quantities are stored on the line after the switch, so the
                        // unit 0 case, the alternate-unit cases and the default of 1 all write
                        // through the same two assignments.
                        kalem.Birim2 = birim2;
                        kalem.Birim3 = birim3;

                        //Seri
                        if (StokIslemler.SeriKontrol(faturaTip, kalem.StokKodu))
                        {
                            // StokIslemler.SeriKontrol decides, per document type and stock code,
                            // whether serial records apply. Even when it does, only the five
                            // invoice, waybill and transfer types load them here, so order lines
                            // keep their empty serial list.
                            if (faturaTip == FaturaTip.SatisFaturasi || faturaTip == FaturaTip.SatisIrsaliyesi || faturaTip == FaturaTip.AlisFaturasi || faturaTip == FaturaTip.AlisIrsaliyesi || faturaTip == FaturaTip.DepolarArasiTransfer)
                            {
                                parametre = new Hashtable();
                                // Serial rows are keyed by the raw line Id of the movement, taken
                                // from the row before any unit conversion.
                                parametre["@StokHareketId"] = Convert.ToInt32(row2["Id"]);
                                sql = "SELECT * FROM StokSeri WITH(NOLOCK) WHERE StokHareketId = @StokHareketId";
                                DataTable dt3 = database.GetDataTable(sql, parametre);
                                if (dt3.Rows.Count > 0)
                                {
                                    // A fresh list replaces the initial one only when serial rows
                                    // exist. Otherwise the empty list set in the initializer
                                    // stays.
                                    kalem.KalemSeri = new List<FaturaKalemSeriModel>();
                                    foreach (DataRow row3 in dt3.Rows)
                                    {
                                        var kalemSeri = new FaturaKalemSeriModel();
                                        // With isCrypto set, the three descriptions and SeriNo are
                                        // decrypted with the Crypto object built at the start.
                                        // Without it they are returned exactly as stored.
                                        kalemSeri.Aciklama1 = isCrypto ? crypto.DecryptString(Convert.ToString(row3["Aciklama1"])) : Convert.ToString(row3["Aciklama1"]);
                                        kalemSeri.Aciklama2 = isCrypto ? crypto.DecryptString(Convert.ToString(row3["Aciklama2"])) : Convert.ToString(row3["Aciklama2"]);
                                        kalemSeri.Aciklama3 = isCrypto ? crypto.DecryptString(Convert.ToString(row3["Aciklama3"])) : Convert.ToString(row3["Aciklama3"]);
                                        kalemSeri.DepoKodu = Convert.ToInt16(row3["DepoKodu"]);
                                        kalemSeri.GCKod = Convert.ToString(row3["GCKod"]);
                                        kalemSeri.Id = Convert.ToInt32(row3["Id"]);
                                        kalemSeri.Miktar = Convert.ToDecimal(row3["Miktar"]);
                                        kalemSeri.SeriNo = isCrypto ? crypto.DecryptString(Convert.ToString(row3["SeriNo"])) : Convert.ToString(row3["SeriNo"]);
                                        kalemSeri.StokHareketId = Convert.ToInt32(row3["StokHareketId"]);
                                        kalemSeri.StokKodu = Convert.ToString(row3["StokKodu"]);
                                        kalemSeri.Tarih = Convert.ToDateTime(row3["Tarih"]);
                                        // A NULL expiry date becomes null, while the other serial
                                        // fields use plain conversions that need non-NULL columns.
                                        kalemSeri.SonKullanmaTarihi = string.IsNullOrEmpty(Convert.ToString(row3["SonKullanmaTarihi"])) ? (DateTime?)null : Convert.ToDateTime(row3["SonKullanmaTarihi"]);
                                        kalem.KalemSeri.Add(kalemSeri);
                                    }
                                }
                            }
                        }

                        //Karma Koli
                        if (Convert.ToBoolean(row2["KarmaKoli"]))
                        {
                            // For a mixed parcel, the components are separate rows whose
                            // KoliStokId holds this parent line's Id. That is why the main line
                            // queries excluded them, and why they appear only nested under their
                            // parent.
                            parametre = new Hashtable();

                            if (faturaTip == FaturaTip.MusteriSiparisi || faturaTip == FaturaTip.SaticiSiparisi || faturaTip == FaturaTip.KapatilmisMusteriSiparisi || faturaTip == FaturaTip.KapatilmisSaticiSiparisi)
                            {
                                parametre["@FisNo"] = faturaModel.FaturaNo;
                                parametre["@CariKod"] = faturaModel.CariKodu;
                                // The same closed-order codes 6 and 7 as in the order line query
                                // pick the component rows of closed orders.
                                parametre["@SiparisTip"] = faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "6" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "7" : Convert.ToInt32(faturaTip).ToString();
                                parametre["@KoliStokId"] = kalem.Id;

                                // Component rows need only the stock card columns read below, so
                                // this query leaves out the report-group joins of the main line
                                // query.
                                sql = @"SELECT SiparisHareket.*, StokKarti.OlcuBirim1
                                , StokKarti.OlcuBirim2
                                , StokKarti.OlcuBirim3
                                , StokKarti.Pay1
                                , StokKarti.Payda1
                                , StokKarti.Pay2
                                , StokKarti.Payda2
                                , StokKarti.BiletMi
                                , StokKarti.BiletTipi
                                , StokKarti.GrupKodu
                                , StokGrupKodu.GrupAciklama
                                , StokKarti.KarmaKoli
                                FROM SiparisHareket WITH(NOLOCK) INNER JOIN StokKarti WITH(NOLOCK) ON SiparisHareket.StokKodu = StokKarti.StokKodu
                                                 LEFT JOIN StokGrupKodu WITH(NOLOCK) ON StokGrupKodu.GrupKodu = StokKarti.GrupKodu
                                WHERE SiparisTip = @SiparisTip AND CariKod = @CariKod AND FisNo = @FisNo 
                                        AND SiparisHareket.KoliStokId = @KoliStokId
                                ORDER BY Id ASC";
                            }
                            else
                            {
                                // For non-order documents, components are found in StokHareket
                                // with the same document number, customer and parent-line keys.
                                parametre["@FisNo"] = faturaModel.FaturaNo;
                                parametre["@CariKod"] = faturaModel.CariKodu;
                                parametre["@FaturaTip"] = faturaTip == FaturaTip.KapatilmisMusteriSiparisi ? "1" : faturaTip == FaturaTip.KapatilmisSaticiSiparisi ? "2" : Convert.ToInt32(faturaTip).ToString();
                                parametre["@KoliStokId"] = kalem.Id;

                                sql = @"SELECT StokHareket.*, StokKarti.OlcuBirim1
                                , StokKarti.OlcuBirim2
                                , StokKarti.OlcuBirim3
                                , StokKarti.Pay1
                                , StokKarti.Payda1
                                , StokKarti.Pay2
                                , StokKarti.Payda2
                                , StokKarti.BiletMi
                                , StokKarti.BiletTipi
                                , StokKarti.GrupKodu
                                , StokGrupKodu.GrupAciklama
                                , StokKarti.KarmaKoli
                                FROM StokHareket WITH(NOLOCK) INNER JOIN StokKarti WITH(NOLOCK) ON StokHareket.StokKodu = StokKarti.StokKodu
                                                 LEFT JOIN StokGrupKodu WITH(NOLOCK) ON StokGrupKodu.GrupKodu = StokKarti.GrupKodu
                                WHERE FaturaTip = @FaturaTip AND CariKod = @CariKod AND FisNo = @FisNo AND BelgeTipi = 'F'
                                     AND  StokHareket.KoliStokId = @KoliStokId
                                ORDER BY Id ASC";

                            }

                            // The component query runs once per mixed-parcel line, so a document
                            // with many parcels makes one extra round trip for each of them.
                            DataTable dt3 = database.GetDataTable(sql, parametre);

                            // Each component row becomes one model, with quantity and price taken
                            // as stored and no unit conversion. BilesenTutar is Miktar times
                            // BrutFiyat, for example 3 × 5.50 = 16.50. StokAdiBul runs once per
                            // component to fill its name.
                            kalem.KarmaKoli = dt3.AsEnumerable().Select(k => new FaturaKalemKarmaKoliModel()
                            {
                                KoliStokKodu = kalem.StokKodu,
                                BilesenStokKodu = Convert.ToString(k["StokKodu"]),
                                BilesenStokAdi = StokIslemler.StokAdiBul(Convert.ToString(k["StokKodu"])),
                                BilesenMiktar = Convert.ToDecimal(k["Miktar"]),
                                BilesenFiyat = Convert.ToDecimal(k["BrutFiyat"]),
                                BilesenTutar = Convert.ToDecimal(k["Miktar"]) * Convert.ToDecimal(k["BrutFiyat"]),
                                StokHareketId = Convert.ToInt32(k["Id"]),
                                BiletMi = Convert.ToBoolean(k["BiletMi"]),
                                BiletTipi = Convert.ToString(k["BiletTipi"])
                            }).ToList();
                        }

                        // The line is added only after its units, serials and components are
                        // filled, so the list order matches the query's ascending Id order.
                        faturaModel.FaturaKalem.Add(kalem);
                    }

                    // Payments hang off the header Id: SiparisId for the order types and FaturaId
                    // for all others. The two loops copy the same fields except for that key.
                    if (faturaTip == FaturaTip.MusteriSiparisi || faturaTip == FaturaTip.SaticiSiparisi || faturaTip == FaturaTip.KapatilmisMusteriSiparisi || faturaTip == FaturaTip.KapatilmisSaticiSiparisi)
                    {
                        parametre = new Hashtable();

                        // The header Id read earlier is the only key here. Payments are not
                        // filtered by company, branch or customer in this query.
                        parametre["@SiparisId"] = faturaModel.Id;
                        sql = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE SiparisId = @SiparisId";

                        DataTable dt4 = database.GetDataTable(sql, parametre);

                        // Each payment row is copied field by field. These plain conversions need
                        // non-NULL numeric columns, or the catch returns an error.
                        foreach (DataRow row4 in dt4.Rows)
                        {
                            var faturaTahsilatModel = new FaturaTahsilatModel();

                            faturaTahsilatModel.Id = Convert.ToInt32(row4["Id"]);
                            faturaTahsilatModel.SozlesmeKodu = Convert.ToString(row4["SozlesmeKodu"]);
                            faturaTahsilatModel.TaksitSayisi = Convert.ToInt32(row4["TaksitSayisi"]);
                            faturaTahsilatModel.DovizTip = Convert.ToByte(row4["DovizTip"]);
                            faturaTahsilatModel.DovizTutar = Convert.ToDecimal(row4["DovizTutar"]);
                            faturaTahsilatModel.Kur = Convert.ToDecimal(row4["Kur"]);
                            faturaTahsilatModel.Tutar = Convert.ToDecimal(row4["Tutar"]);
                            faturaTahsilatModel.KartNo = Convert.ToString(row4["KartNo"]);
                            faturaTahsilatModel.ProjeKodu = Convert.ToString(row4["ProjeKodu"]);
                            faturaTahsilatModel.PlasiyerKodu = Convert.ToString(row4["PlasiyerKodu"]);
                            faturaTahsilatModel.Aciklama = Convert.ToString(row4["Aciklama"]);
                            faturaTahsilatModel.KasaKodu = Convert.ToString(row4["KasaKodu"]);
                            faturaTahsilatModel.SiparisId = Convert.ToInt32(row4["SiparisId"]);
                            faturaModel.FaturaTahsilat.Add(faturaTahsilatModel);
                        }

                    }
                    else
                    {
                        parametre = new Hashtable();

                        // Invoice-side payments are looked up by the invoice header Id.
                        parametre["@FaturaId"] = faturaModel.Id;
                        sql = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE FaturaId = @FaturaId";

                        DataTable dt4 = database.GetDataTable(sql, parametre);

                        foreach (DataRow row4 in dt4.Rows)
                        {
                            var faturaTahsilatModel = new FaturaTahsilatModel();

                            faturaTahsilatModel.Id = Convert.ToInt32(row4["Id"]);
                            faturaTahsilatModel.SozlesmeKodu = Convert.ToString(row4["SozlesmeKodu"]);
                            faturaTahsilatModel.TaksitSayisi = Convert.ToInt32(row4["TaksitSayisi"]);
                            faturaTahsilatModel.DovizTip = Convert.ToByte(row4["DovizTip"]);
                            faturaTahsilatModel.DovizTutar = Convert.ToDecimal(row4["DovizTutar"]);
                            faturaTahsilatModel.Kur = Convert.ToDecimal(row4["Kur"]);
                            faturaTahsilatModel.Tutar = Convert.ToDecimal(row4["Tutar"]);
                            faturaTahsilatModel.KartNo = Convert.ToString(row4["KartNo"]);
                            faturaTahsilatModel.ProjeKodu = Convert.ToString(row4["ProjeKodu"]);
                            faturaTahsilatModel.PlasiyerKodu = Convert.ToString(row4["PlasiyerKodu"]);
                            faturaTahsilatModel.Aciklama = Convert.ToString(row4["Aciklama"]);
                            faturaTahsilatModel.KasaKodu = Convert.ToString(row4["KasaKodu"]);
                            faturaTahsilatModel.FaturaId = Convert.ToInt32(row4["FaturaId"]);
                            faturaModel.FaturaTahsilat.Add(faturaTahsilatModel);
                        }
                    }

                    // The customer record is fetched for any customer code other than this fixed
                    // literal. A failed lookup leaves Cari unset, but the document still comes
                    // back as a success.
                    if (faturaModel.CariKodu != "000000000000000")
                    {
                        var cari = new CariController();
                        // The nested read goes through CariController with the caller's token and
                        // the header's customer code, not the optional request filter.
                        var cariResult = cari.CariOku(token, faturaModel.CariKodu);
                        if (cariResult.Status)
                        {
                            faturaModel.Cari = cariResult.Data;
                        }
                    }

                    // A success result is returned only on this path, after the header, lines,
                    // payments and optional customer have all been gathered.
                    return new SuccessDataResult<FaturaModel>(faturaModel);
                }

                // Reached only when the header query returned no rows, whether the number, type,
                // customer, company or branch failed to match.
                return new ErrorDataResult<FaturaModel>("Belge bulunamadı.");
            }
            catch (Exception ex)
            {
                // Any exception along the way, such as conversion of NULL columns, division by a
                // zero ratio or a decryption failure, is wrapped into an error result instead of
                // propagating to the framework.
                return new ErrorDataResult<FaturaModel>(ex);
            }
        }
    }
}
