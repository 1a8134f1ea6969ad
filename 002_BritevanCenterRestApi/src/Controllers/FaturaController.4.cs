/*
 * Deletes a document of any of the seven FaturaTip kinds through an HTTP DELETE endpoint, after
 * checking the token and, for non-admin users, the delete permission for that type. For invoices,
 * waybills and warehouse transfers, stock movements on lines that carry a waybill number are first
 * re-pointed to that waybill. Deletions are then queued for serial numbers, stock, account, cash
 * or bank, collection and attachment rows, with the Fatura row last. Orders queue the matching
 * Siparis-side rows instead. All queued deletions go to one DeleteTransaction call, and only a
 * positive count from it leads to SiparisTeslimatIsle and a success result.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using System.Web.Http;
using System.Web.Http.Description;
using System.ComponentModel.DataAnnotations;

using Britevan.Center.RestApi.Results;
using Britevan.Center.RestApi.Results.Interface;
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Fatura;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// Satış Faturası - Alış Faturası - Satış İrsaliyesi - Alış İrsaliyesi - Müşteri Siparişi - Satıcı Siparişi - Depolar Arası Transfer
    /// </summary>
    public partial class FaturaController : ApiController
    {
        #region Sil

        /// <summary>
        /// Satış Faturası - Alış Faturası - Satış İrsaliyesi - Alış İrsaliyesi - Müşteri Siparişi - Satıcı Siparişi - Depolar Arası Transfer Kayıt Siler.
        /// </summary>     
        [ResponseType(typeof(Result))]
        [HttpDelete, Route("api/fatura/{token}/sil")]
        public IResult FaturaSil(string token, [FromBody] FaturaModel fatura)
        {
            // Every failure below, including a null fatura or FaturaKalem, ends in the catch block
            // and comes back as an ErrorResult instead of an HTTP fault.
            try
            {
                //Token Kontrol
                var message = "";
                // sistemBilgi supplies Admin, KullaniciId, SirketKodu and SubeKodu, which scope
                // the permission check and every delete and update below.
                SecurityModel sistemBilgi;
                // TokenKontrol reports failure by leaving sistemBilgi null, with the reason in
                // message.
                Helper.TokenKontrol(token, out message, out sistemBilgi);
                // Uses the ErrorResult overload with a leading true flag, unlike the other error
                // returns in this method.
                if (sistemBilgi == null) return new ErrorResult(true, message);

                //Yetki Kontrol
                YetkiModel yetki = null;
                // Admin users skip the permission lookup entirely.
                if (!sistemBilgi.Admin)
                {
                    var yetkiMessage = "";
                    // Each FaturaTip maps to the permission name passed to KullaniciYetkiKontrol
                    // and to the message shown on refusal; a type outside these cases leaves yetki
                    // null.
                    switch (fatura.FaturaTip)
                    {
                        case FaturaTip.SatisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Satış Faturası");
                            yetkiMessage = "Kullanıcının Satış Faturası silme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisFaturasi:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Alış Faturası");
                            yetkiMessage = "Kullanıcının Alış Faturası silme yetkisi yoktur.";
                            break;
                        case FaturaTip.SatisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Satış İrsaliyesi");
                            yetkiMessage = "Kullanıcının Satış İrsaliyesi silme yetkisi yoktur.";
                            break;
                        case FaturaTip.AlisIrsaliyesi:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Alış İrsaliyesi");
                            yetkiMessage = "Kullanıcının Alış İrsaliyesi silme yetkisi yoktur.";
                            break;
                        case FaturaTip.MusteriSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Müşteri Siparişi");
                            yetkiMessage = "Kullanıcının Müşteri Siparişi silme yetkisi yoktur.";
                            break;
                        case FaturaTip.SaticiSiparisi:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Satıcı Siparişi");
                            yetkiMessage = "Kullanıcının Satıcı Siparişi silme yetkisi yoktur.";
                            break;
                        case FaturaTip.DepolarArasiTransfer:
                            yetki = Helper.KullaniciYetkiKontrol(sistemBilgi.KullaniciId, "Depolar arası transfer");
                            yetkiMessage = "Kullanıcının Depolar arası transfer silme yetkisi yoktur.";
                            break;
                    }
                    // The request is refused only when a permission record exists and its
                    // DeleteIslem is false; a null yetki lets the deletion continue.
                    if (yetki != null && !yetki.DeleteIslem) return new ErrorResult(string.Format("Yetkisiz İşlem:\n{0}", yetkiMessage));
                }

                // db is shared by the reads, the per-line update transactions and the final delete
                // transaction.
                var updateList = new List<UpdateList>();
                var deleteList = new List<DeleteList>();
                var db = new MsSQLDatabase();
                // param and data are replaced with a new Hashtable before every entry because each
                // UpdateList or DeleteList keeps a reference to its Hashtable, so reusing one
                // would change entries already queued.
                var param = new Hashtable();
                var data = new Hashtable();

                // Invoice, waybill and transfer types work on StokHareket, CariHareket, Tahsilat,
                // FaturaEk and Fatura; orders take the else-if branch.
                if (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi || fatura.FaturaTip == FaturaTip.AlisFaturasi || fatura.FaturaTip == FaturaTip.AlisIrsaliyesi || fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                {
                    // Each line is handled on its own: its StokSeri rows are always queued for
                    // deletion, and a line with a waybill number also has its stock movement
                    // updated.
                    foreach (var faturaKalem in fatura.FaturaKalem)
                    {
                        var irsaliyeNo = faturaKalem.IrsaliyeNo;
                        var irsaliyeTarih = faturaKalem.IrsaliyeTarihi;

                        // Lines with a null or empty IrsaliyeNo skip the update and only have
                        // their serial rows queued.
                        if (!string.IsNullOrEmpty(irsaliyeNo))
                        {
                            // Clearing the list means each UpdateTransaction call carries exactly
                            // one update, for the current line only.
                            updateList.Clear();
                            param = new Hashtable();
                            // The update targets the StokHareket row whose Id equals the line's
                            // Id.
                            param["@Id"] = faturaKalem.Id;

                            //Stok
                            data = new Hashtable();
                            // The movement is re-pointed to the waybill: FisNo and Tarih take the
                            // waybill number and date, Tip becomes "H", and the line's own
                            // IrsaliyeNo and IrsaliyeTarihi are cleared.
                            data["@FisNo"] = irsaliyeNo;
                            data["@Tip"] = "H";
                            data["@Tarih"] = irsaliyeTarih;
                            // Only SatisFaturasi gets "3"; every other type in this branch,
                            // including waybills and transfers, gets "4".
                            data["@FaturaTip"] = fatura.FaturaTip == FaturaTip.SatisFaturasi ? "3" : "4";
                            data["@IrsaliyeNo"] = null;
                            data["@IrsaliyeTarihi"] = null;
                            updateList.Add(new UpdateList
                            {
                                TableName = "StokHareket",
                                Data = data,
                                Param = param
                            });
                            //End Stok

                            var resultCount = db.UpdateTransaction(updateList);
                            // A zero count stops the whole deletion, but updates already made for
                            // earlier lines are not undone here.
                            if (resultCount > 0)
                            {
                                //İrsaliye'yi Noyaa Al
                                if (fatura.FaturaTip == FaturaTip.SatisFaturasi)
                                {
                                    // When a sales invoice is deleted, the Fatura row numbered as
                                    // the waybill, for the same CariKodu, company and branch, has
                                    // FaturaTip changed from 'A' to '3'; single quotes in the
                                    // values are doubled and a null CariKodu becomes an empty
                                    // string.
                                    db.ExecuteNonQuery("UPDATE Fatura SET FaturaTip = '3' WHERE FaturaTip = 'A' AND FaturaNo = '" + irsaliyeNo.Replace("'", "''") + "' AND CariKodu = '" + (fatura.CariKodu ?? "").Replace("'", "''") + "' AND SirketKodu = " + sistemBilgi.SirketKodu + " AND SubeKodu = " + sistemBilgi.SubeKodu + "");
                                }
                                else if (fatura.FaturaTip == FaturaTip.AlisFaturasi)
                                {
                                    // Same as the sales case, for purchase invoices, changing
                                    // FaturaTip 'B' to '4'.
                                    db.ExecuteNonQuery("UPDATE Fatura SET FaturaTip = '4' WHERE FaturaTip = 'B' AND FaturaNo = '" + irsaliyeNo.Replace("'", "''") + "' AND CariKodu = '" + (fatura.CariKodu ?? "").Replace("'", "''") + "' AND SirketKodu = " + sistemBilgi.SirketKodu + " AND SubeKodu = " + sistemBilgi.SubeKodu + "");
                                }
                            }
                            else
                            {
                                // Returns a plain ErrorResult without a message, and nothing has
                                // been deleted at this point.
                                return new ErrorResult();
                            }
                        }
                        // Queued for every line, whether or not it carried a waybill number.
                        data = new Hashtable();
                        data["@StokHareketId"] = faturaKalem.Id;

                        //Stok Hareket Seri Numarası
                        deleteList.Add(new DeleteList
                        {
                            TableName = "StokSeri",
                            Data = data
                        });

                    }

                    // A transfer also has a counterpart set of StokHareket rows with FaturaTip 9;
                    // their Ids are read here so that their serial rows are queued before the rows
                    // themselves.
                    if (fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                    {
                        data = new Hashtable();
                        data["@FisNo"] = fatura.FaturaNo;
                        data["@CariKod"] = fatura.CariKodu;
                        data["@FaturaTip"] = 9;
                        // For a transfer between branches the counterpart rows are looked up in
                        // GidenSubeKodu, otherwise in the user's own branch.
                        data["@SubeKodu"] = fatura.SubelerArasiTransfer ? fatura.GidenSubeKodu : sistemBilgi.SubeKodu;
                        var query = "select Id from StokHareket WITH(NOLOCK) where FaturaTip = @FaturaTip and FisNo = @FisNo AND CariKod = @CariKod AND SubeKodu = @SubeKodu";

                        // The read uses NOLOCK, so it does not wait for locks held by other
                        // transactions.
                        var dt = db.GetDataTable(query, data);
                        foreach (DataRow dr in dt.Rows)
                        {
                            data = new Hashtable();
                            // Ids are read as text and parsed to long before being passed as
                            // StokHareketId.
                            data["@StokHareketId"] = long.Parse(dr["Id"].ToString());

                            //Stok Hareket Seri Numarası
                            deleteList.Add(new DeleteList
                            {
                                TableName = "StokSeri",
                                Data = data
                            });
                        }
                    }

                    //Stok Hareket
                    data = new Hashtable();
                    // Removes the document's own stock movements, matched by number, account, the
                    // numeric FaturaTip, company and branch.
                    data["@FisNo"] = fatura.FaturaNo;
                    data["@CariKod"] = fatura.CariKodu;
                    // FaturaTip is cast to its numeric enum value here, while the transfer
                    // counterpart uses the literal 9.
                    data["@FaturaTip"] = (int)fatura.FaturaTip;
                    data["@SirketKodu"] = sistemBilgi.SirketKodu;
                    data["@SubeKodu"] = sistemBilgi.SubeKodu;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "StokHareket",
                        Data = data
                    });
                    // Queues the counterpart transfer movements after their serial rows, using the
                    // same branch choice as the lookup above.
                    if (fatura.FaturaTip == FaturaTip.DepolarArasiTransfer)
                    {
                        data = new Hashtable();
                        data["@FisNo"] = fatura.FaturaNo;
                        data["@CariKod"] = fatura.CariKodu;
                        data["@FaturaTip"] = 9;
                        data["@SubeKodu"] = fatura.SubelerArasiTransfer ? fatura.GidenSubeKodu : sistemBilgi.SubeKodu;
                        deleteList.Add(new DeleteList
                        {
                            TableName = "StokHareket",
                            Data = data
                        });
                    }

                    //Cari Hareket
                    data = new Hashtable();
                    // Account movements for invoice-side documents are matched with HareketTuru
                    // "B"; orders use "S".
                    data["@CariKodu"] = fatura.CariKodu;
                    data["@BelgeNo"] = fatura.FaturaNo;
                    data["@HareketTuru"] = "B";
                    data["@SirketKodu"] = sistemBilgi.SirketKodu;
                    data["@SubeKodu"] = sistemBilgi.SubeKodu;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "CariHareket",
                        Data = data
                    });

                    //Tahsilat
                    data = new Hashtable();
                    data["@FaturaId"] = fatura.Id;
                    // Tahsilat rows must be read before the Tahsilat delete is queued below,
                    // because each row's SozlesmeKodu and KasaKodu decide which cash or bank
                    // movement is removed.
                    var query2 = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE FaturaId = @FaturaId";
                    var dt2 = db.GetDataTable(query2, data);
                    foreach (DataRow dr in dt2.Rows)
                    {
                        var hesapKodu = Convert.ToString(dr["SozlesmeKodu"]);
                        // Collections whose SozlesmeKodu is exactly "NAKİT" are cash-register
                        // movements; any other code is treated as a bank account code.
                        if (hesapKodu == "NAKİT")
                        {
                            data = new Hashtable();
                            data["@KasaKodu"] = Convert.ToString(dr["KasaKodu"]);
                            data["@FisNo"] = fatura.FaturaNo;
                            // Cash movements for invoice-side documents are matched with Tip "F";
                            // orders use "S".
                            data["@Tip"] = "F";
                            data["@Kod"] = fatura.CariKodu;
                            // Sales invoices and sales waybills match "G"; for example an
                            // AlisFaturasi or a DepolarArasiTransfer matches "C".
                            data["@GCKod"] = (fatura.FaturaTip == FaturaTip.SatisFaturasi || fatura.FaturaTip == FaturaTip.SatisIrsaliyesi) ? "G" : "C";
                            data["@SirketKodu"] = sistemBilgi.SirketKodu;
                            data["@SubeKodu"] = sistemBilgi.SubeKodu;

                            deleteList.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = data
                            });
                        }
                        else
                        {
                            data = new Hashtable();
                            data["@HesapKodu"] = hesapKodu;
                            data["@BelgeNo"] = fatura.FaturaNo;
                            // Bank movements for invoice-side documents are matched with
                            // HareketTuru 0; orders use 999.
                            data["@HareketTipi"] = 0;
                            data["@HareketTuru"] = 0;
                            data["@SirketKodu"] = sistemBilgi.SirketKodu;
                            data["@SubeKodu"] = sistemBilgi.SubeKodu;

                            deleteList.Add(new DeleteList
                            {
                                TableName = "BankaHesapHareket",
                                Data = data
                            });
                        }
                    }
                    // Tahsilat and FaturaEk rows are queued ahead of the Fatura row they carry the
                    // Id of.
                    data = new Hashtable();
                    data["@FaturaId"] = fatura.Id;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "Tahsilat",
                        Data = data
                    });
                    data = new Hashtable();
                    data["@FaturaId"] = fatura.Id;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "FaturaEk",
                        Data = data
                    });

                    //Fatura
                    data = new Hashtable();
                    // The Fatura row itself is queued last in this branch.
                    data["@Id"] = fatura.Id;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "Fatura",
                        Data = data
                    });
                }
                else if (fatura.FaturaTip == FaturaTip.MusteriSiparisi || fatura.FaturaTip == FaturaTip.SaticiSiparisi)
                {
                    //Sipariş Hareket
                    data = new Hashtable();
                    // Order lines are matched on SiparisTip with the numeric FaturaTip value
                    // rather than on FaturaTip.
                    data["@FisNo"] = fatura.FaturaNo;
                    data["@CariKod"] = fatura.CariKodu;
                    data["@SiparisTip"] = (int)fatura.FaturaTip;
                    data["@SirketKodu"] = sistemBilgi.SirketKodu;
                    data["@SubeKodu"] = sistemBilgi.SubeKodu;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "SiparisHareket",
                        Data = data
                    });

                    //Cari Hareket
                    data = new Hashtable();
                    // Account movements for orders are matched with HareketTuru "S".
                    data["@CariKodu"] = fatura.CariKodu;
                    data["@BelgeNo"] = fatura.FaturaNo;
                    data["@HareketTuru"] = "S";
                    data["@SirketKodu"] = sistemBilgi.SirketKodu;
                    data["@SubeKodu"] = sistemBilgi.SubeKodu;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "CariHareket",
                        Data = data
                    });

                    //Tahsilat
                    data = new Hashtable();
                    data["@SiparisId"] = fatura.Id;
                    // Order collections are linked through SiparisId instead of FaturaId, and are
                    // read before being deleted for the same reason as in the invoice branch.
                    var query2 = "SELECT * FROM Tahsilat WITH(NOLOCK) WHERE SiparisId = @SiparisId";
                    var dt2 = db.GetDataTable(query2, data);
                    foreach (DataRow dr in dt2.Rows)
                    {
                        var hesapKodu = Convert.ToString(dr["SozlesmeKodu"]);
                        if (hesapKodu == "NAKİT")
                        {
                            data = new Hashtable();
                            data["@KasaKodu"] = Convert.ToString(dr["KasaKodu"]);
                            data["@FisNo"] = fatura.FaturaNo;
                            // Cash movements for orders are matched with Tip "S".
                            data["@Tip"] = "S";
                            data["@Kod"] = fatura.CariKodu;
                            // A MusteriSiparisi matches "G" and a SaticiSiparisi matches "C".
                            data["@GCKod"] = fatura.FaturaTip == FaturaTip.MusteriSiparisi ? "G" : "C";
                            data["@SirketKodu"] = sistemBilgi.SirketKodu;
                            data["@SubeKodu"] = sistemBilgi.SubeKodu;

                            deleteList.Add(new DeleteList
                            {
                                TableName = "KasaHareket",
                                Data = data
                            });
                        }
                        else
                        {
                            data = new Hashtable();
                            data["@HesapKodu"] = hesapKodu;
                            data["@BelgeNo"] = fatura.FaturaNo;
                            data["@HareketTipi"] = 0;
                            // Bank movements for orders are matched with HareketTuru 999, where
                            // the invoice branch uses 0.
                            data["@HareketTuru"] = 999;
                            data["@SirketKodu"] = sistemBilgi.SirketKodu;
                            data["@SubeKodu"] = sistemBilgi.SubeKodu;

                            deleteList.Add(new DeleteList
                            {
                                TableName = "BankaHesapHareket",
                                Data = data
                            });
                        }
                    }
                    // Tahsilat and SiparisEk rows are queued before the Siparis row they point to.
                    data = new Hashtable();
                    data["@SiparisId"] = fatura.Id;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "Tahsilat",
                        Data = data
                    });
                    data = new Hashtable();
                    data["@SiparisId"] = fatura.Id;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "SiparisEk",
                        Data = data
                    });

                    //Sipariş
                    data = new Hashtable();
                    // The Siparis row is queued last in this branch.
                    data["@Id"] = fatura.Id;
                    deleteList.Add(new DeleteList
                    {
                        TableName = "Siparis",
                        Data = data
                    });
                }

                // A count above zero counts as success; for any other FaturaTip deleteList is
                // empty, so the outcome rests on what DeleteTransaction returns for an empty list.
                var result = db.DeleteTransaction(deleteList) > 0;
                if (result)
                {
                    // SiparisTeslimatIsle runs only when at least one line has a SiparisHareketId,
                    // but it receives all lines together with the document date.
                    if (fatura.FaturaKalem.Where(q => q.SiparisHareketId.HasValue).Count() > 0)
                    {
                        SiparisTeslimatIsle(fatura.Tarih, fatura.FaturaKalem);
                    }
                    // The message includes the document number so the caller can tell which record
                    // was removed.
                    return new SuccessResult(string.Format("Belge No: {0} Kayıt Başarıyla Silindi.", fatura.FaturaNo));
                }
                return new ErrorResult(string.Format("Belge No: {0} Kayıt Silinemedi.", fatura.FaturaNo));
            }
            catch (Exception ex)
            {
                // The exception is wrapped in the result, so callers always get an IResult back.
                return new ErrorResult(ex);
            }
        }

        #endregion
    }
}
