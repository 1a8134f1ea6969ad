/*
 * Builds the data table behind a membership-card style printout for one ticket sold on one
 * invoice. A single method fills a parameter table, picks one of two SQL texts and hands both to
 * the database helper, returning its table unchanged. The query joins the invoice header and its
 * extra fields, the account card, the invoice's stock lines, their serial records, the stock
 * cards, the salesperson and the ticket row selected by its GUID. When the account code is the
 * fifteen-zero literal and an account model is passed in, the second text takes the account's
 * name, contact, address, code and tax columns from that model instead of the stored account card.
 */
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using System.Collections;
using System.Data;

namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {
        #region UyeKartı

        /// <summary>
        /// Yields one row per matching ticket-stock line, and more if a line has several serial
        /// records. Example: an invoice with three lines, two of them ticket stock, where one of
        /// those has two StokSeri rows and the other has none, gives three rows when one Bilet row
        /// matches the GUID. The optional cariKartiDto is read only in the fifteen-zero account
        /// case; anywhere else it is ignored, and the stored account card supplies every Cari_
        /// column.
        /// </summary>
        public DataTable UyeKartiSource(SecurityModel security, System.Guid biletGuid, string fisNo, string cariKod, CariModel cariKartiDto = null)
        {
            // A new database helper is created for each call, and nothing from it is kept after
            // the method returns.
            MsSQLDatabase MyDb = new MsSQLDatabase();
            // Each key carries its leading @ exactly as the placeholder appears in the SQL text,
            // so a key and a placeholder must be renamed together. Both query texts are verbatim
            // strings with no interpolation holes, so every caller value reaches the SQL only
            // through this table.
            Hashtable hashtable = new Hashtable();

            // The invoice type is fixed at 1 here and is not taken from the caller. Any invoice
            // stored under another type returns no rows, even when its number, account and ticket
            // all match.
            hashtable["@FaturaTip"] = 1;
            // The fisNo argument is matched against Fatura.FaturaNo. Through the joins, the same
            // value must also equal StokHareket.FisNo and Bilet.BelgeNo, so all three tables have
            // to hold the same document number.
            hashtable["@FaturaNo"] = fisNo;
            // Used in the WHERE filter and also as the switch for the account-model branch below.
            // In that branch the value still goes to the query, so the invoice has to be stored
            // under the fifteen-zero account code for any row to come back.
            hashtable["@CariKodu"] = cariKod;
            // The GUID picks one Bilet row out of those linked to the invoice number. A GUID that
            // belongs to a different invoice gives an empty result instead of that other ticket's
            // data.
            hashtable["@BiletGuid"] = biletGuid;

            // Column aliases carry prefixes by source: FatUst_ for invoice header and extra
            // fields, Cari_ for the account, Kalem_ for stock movement lines, Stok_ for stock
            // cards and StokSeri_ for serial data. Bilet.* adds every ticket column under its own
            // name. Kalem_NetTutar and Kalem_Tutar are computed per line as price times quantity;
            // for example, NetFiyat 12.50 with Miktar 4 gives 50.00. Every table is read
            // WITH(NOLOCK), so SQL Server takes no shared locks and the rows may include
            // uncommitted changes. INNER JOINs on StokHareket, StokKarti and Bilet drop lines
            // without a matching row, and the BiletMi = 1 filter keeps only ticket stock. The LEFT
            // JOINs leave FaturaEk, CariKarti, StokSeri and Plasiyer columns null when no partner
            // row exists.
            string sqlQuery =
                    $@"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
                                    Fatura.CariKodu AS FatUst_CariKodu,
                                    Fatura.Tarih AS FatUst_Tarih,
                                    Fatura.BrutTutar AS FatUst_BrutTutar,
                                    Fatura.SatirIskontoTutar AS FatUst_SatirIskontoTutar,
                                    Fatura.MalFazlasiIskontoTutar AS FatUst_MalFazlasiIskontoTutar,
                                    Fatura.GenelIskonto1Tutar AS FatUst_GenelIskonto1Tutar,
                                    Fatura.GenelIskonto2Tutar AS FatUst_GenelIskonto2Tutar,
                                    Fatura.GenelIskonto3Tutar AS FatUst_GenelIskonto3Tutar,
                                    Fatura.GenelIskonto1Oran AS FatUst_GenelIskonto1Oran,
                                    Fatura.GenelIskonto2Oran AS FatUst_GenelIskonto2Oran,
                                    Fatura.GenelIskonto3Oran AS FatUst_GenelIskonto3Oran,
                                    Fatura.Kdv AS FatUst_ToplamKdv,
                                    Fatura.Aciklama AS FatUst_Aciklama,
                                    Fatura.OdemeGunu AS FatUst_OdemeGunu,
                                    Fatura.OdemeTarihi AS FatUst_OdemeTarihi,
                                    Fatura.FaturaKalemAdedi AS FatUst_FaturaKalemAdedi,
                                    Fatura.TeslimTarihi AS FatUst_TeslimTarihi,
                                    Fatura.GenelToplam AS FatUst_GenelToplam,
                                    Fatura.PlasiyerKodu AS FatUst_PlasiyerKodu,
                                    Fatura.DovizTip AS FatUst_DovizTip,
                                    Fatura.DovizTutar AS FatUst_DovizTutar,
                                    Fatura.KasaKodu AS FatUst_KasaKodu,
                                    Fatura.ProjeKodu AS FatUst_ProjeKodu,
                                    Fatura.FiyatTarihi AS FatUst_FiyatTarihi,
                                    Fatura.GibFaturaNo AS FatUst_GibFaturaNo,
                                    FaturaEk.EkAciklama1 AS FatUst_EkAciklama1,
                                    FaturaEk.EkAciklama2 AS FatUst_EkAciklama2,
                                    FaturaEk.EkAciklama3 AS FatUst_EkAciklama3,
                                    FaturaEk.EkAciklama4 AS FatUst_EkAciklama4,
                                    FaturaEk.EkAciklama5 AS FatUst_EkAciklama5,
                                    FaturaEk.EkAciklama6 AS FatUst_EkAciklama6,
                                    FaturaEk.EkAciklama7 AS FatUst_EkAciklama7,
                                    FaturaEk.EkAciklama8 AS FatUst_EkAciklama8,
                                    FaturaEk.EkAciklama9 AS FatUst_EkAciklama9,
                                    FaturaEk.EkAciklama10 AS FatUst_EkAciklama10,
                                    CariKarti.CariIsim AS Cari_CariIsim,
                                    CariKarti.CariTelefon AS Cari_CariTelefon,
                                    CariKarti.CariIl AS Cari_CariIl,
                                    CariKarti.CariIlce AS Cari_CariIlce,
                                    CariKarti.UlkeKodu AS Cari_UlkeKodu,
                                    CariKarti.CariTipi AS Cari_CariTipi,
                                    CariKarti.GrupKodu AS Cari_GrupKodu,
                                    CariKarti.Kod1 AS Cari_Kod1,
                                    CariKarti.Kod2 AS Cari_Kod2,
                                    CariKarti.Kod3 AS Cari_Kod3,
                                    CariKarti.Kod4 AS Cari_Kod4,
                                    CariKarti.Kod5 AS Cari_Kod5,
                                    CariKarti.CariAdres AS Cari_CariAdres,
                                    CariKarti.VergiDairesi AS Cari_VergiDairesi,
                                    CariKarti.VergiNumarasi AS Cari_VergiNumarasi,
                                    CariKarti.TcKimlikNo AS Cari_TcKimlikNo,
                                    CariKarti.Faks AS Cari_Faks,
                                    CariKarti.IskontoOrani AS Cari_IskontoOrani,
                                    CariKarti.VadeGunu AS Cari_VadeGunu,
                                    CariKarti.Acik1 AS Cari_Acik1,
                                    CariKarti.Acik2 AS Cari_Acik2,
                                    CariKarti.Acik3 AS Cari_Acik3,
                                    CariKarti.Web AS Cari_Web,
                                    StokHareket.Miktar AS Kalem_Miktar,
                                    StokHareket.Tarih AS Kalem_Tarih,
                                    StokHareket.NetFiyat AS Kalem_NetFiyat,
                                    StokHareket.BrutFiyat AS Kalem_BrutFiyat,
                                    StokHareket.NetFiyat * StokHareket.Miktar AS Kalem_NetTutar,
                                    StokHareket.BrutFiyat * StokHareket.Miktar AS Kalem_Tutar,
                                    StokHareket.Kdv AS Kalem_Kdv,
                                    StokHareket.Id AS Kalem_Id,
                                    StokHareket.DepoKodu AS Kalem_DepoKodu,
                                    StokHareket.Aciklama AS Kalem_Aciklama,
                                    StokHareket.Iskonto1 AS Kalem_Iskonto1,
                                    StokHareket.Iskonto2 AS Kalem_Iskonto2,
                                    StokHareket.Iskonto3 AS Kalem_Iskonto3,
                                    StokHareket.Iskonto4 AS Kalem_Iskonto4,
                                    StokHareket.Iskonto5 AS Kalem_Iskonto5,
                                    StokHareket.Iskonto6 AS Kalem_Iskonto6,
                                    StokHareket.MalFazlasi AS Kalem_MalFazlasi,
                                    StokHareket.DovizTipi AS Kalem_DovizTipi,
                                    StokHareket.DovizFiyat AS Kalem_DovizFiyat,
                                    StokHareket.DovizKur AS Kalem_DovizKur,
                                    StokHareket.EkALan AS Kalem_EkALan,
                                    StokHareket.EkAlan2 AS Kalem_EkAlan2,
                                    StokHareket.StokKodu AS Kalem_StokKodu,
                                    StokKarti.StokAdi AS Stok_StokAdi,
                                    StokKarti.GrupKodu AS Stok_GrupKodu,
                                    StokKarti.Kod1 AS Stok_Kod1,
                                    StokKarti.Kod2 AS Stok_Kod2,
                                    StokKarti.Kod3 AS Stok_Kod3,
                                    StokKarti.Kod4 AS Stok_Kod4,
                                    StokKarti.Kod5 AS Stok_Kod5,
                                    StokKarti.OlcuBirim1 AS Stok_OlcuBirim1,
                                    StokKarti.OlcuBirim2 AS Stok_OlcuBirim2,
                                    StokKarti.Pay1 AS Stok_Pay1,
                                    StokKarti.Payda1 AS Stok_Payda1,
                                    StokKarti.OlcuBirim3 AS Stok_OlcuBirim3,
                                    StokKarti.Pay2 AS Stok_Pay2,
                                    StokKarti.Payda2 AS Stok_Payda2,
                                    StokKarti.AzemiStok AS Stok_AzemiStok,
                                    StokKarti.AsgariStok AS Stok_AsgariStok,
                                    StokKarti.SatisFiyat1 AS Stok_SatisFiyat1,
                                    StokKarti.SatisFiyat2 AS Stok_SatisFiyat2,
                                    StokKarti.SatisFiyat3 AS Stok_SatisFiyat3,
                                    StokKarti.SatisFiyat4 AS Stok_SatisFiyat4,
                                    StokKarti.SatisDovizTipi AS Stok_SatisDovizTipi,
                                    StokKarti.SatisDovizFiyat AS Stok_SatisDovizFiyat,
                                    StokKarti.AlisDovizTipi AS Stok_AlisDovizTipi,
                                    StokKarti.AlisDovizFiyat AS Stok_AlisDovizFiyat,
                                    StokKarti.SatisKdvOran AS Stok_SatisKdvOran,
                                    StokKarti.AlisKdvOran AS Stok_AlisKdvOran,
                                    StokKarti.DepoKodu AS Stok_DepoKodu,
                                    StokKarti.Barkod1 AS Stok_Barkod1,
                                    StokKarti.Barkod2 AS Stok_Barkod2,
                                    StokKarti.Barkod3 AS Stok_Barkod3,
                                    StokKarti.AlisFiyat1 AS Stok_AlisFiyat1,
                                    StokKarti.AlisFiyat2 AS Stok_AlisFiyat2,
                                    StokKarti.AlisFiyat3 AS Stok_AlisFiyat3,
                                    StokKarti.AlisFiyat4 AS Stok_AlisFiyat4,
                                    Plasiyer.PlasiyerAciklama AS PlasiyerAciklama,
                                    dbo.FuncRakamToYazi(Fatura.GenelToplam) AS YaziIleGenelToplam,
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    Fatura.KayitYapan,
                                    Fatura.KayitTarihi,
                                    Bilet.*                             
                               FROM Fatura [Fatura] WITH(NOLOCK) LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND 
                                                                   (StokHareket.CariKod = Fatura.CariKodu)  AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J') 
                                    LEFT JOIN
                                    StokSeri [StokSeri] WITH(NOLOCK) ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                                    INNER JOIN 
                                    Bilet WITH(NOLOCK) ON (Fatura.FaturaNo = Bilet.BelgeNo)
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (StokKarti.BiletMi = 1) AND 
                                    (Bilet.BiletGuid = @BiletGuid)";

            // The substitution needs both conditions. A fifteen-zero code with a null model keeps
            // the first query, so the Cari_ columns come from whatever CariKarti row, if any, has
            // that code. A model passed with any other code has no effect.
            if (cariKod == "000000000000000" && cariKartiDto != null) // Ziyaretçi ise
            {
                // Each account field is wrapped in an interpolated string, so the parameter is
                // always a string. A null property becomes an empty string rather than a database
                // null, and a non-string property is sent as its text form.
                hashtable["@CariIsim"] = $"{cariKartiDto.CariIsim}";
                hashtable["@CariTelefon"] = $"{cariKartiDto.CariTelefon}";
                hashtable["@CariIl"] = $"{cariKartiDto.CariIl}";
                hashtable["@CariIlce"] = $"{cariKartiDto.CariIlce}";
                hashtable["@UlkeKodu"] = $"{cariKartiDto.UlkeKodu}";
                hashtable["@CariTipi"] = $"{cariKartiDto.CariTipi}";
                // GrupKodu and Kod1 to Kod5 are sent under the same bare names the query uses for
                // the Cari_ aliases. The stock card's GrupKodu and Kod1 to Kod5 columns in the
                // same query still come from StokKarti and are not affected.
                hashtable["@GrupKodu"] = $"{cariKartiDto.GrupKodu}";
                hashtable["@Kod1"] = $"{cariKartiDto.Kod1}";
                hashtable["@Kod2"] = $"{cariKartiDto.Kod2}";
                hashtable["@Kod3"] = $"{cariKartiDto.Kod3}";
                hashtable["@Kod4"] = $"{cariKartiDto.Kod4}";
                hashtable["@Kod5"] = $"{cariKartiDto.Kod5}";
                // Address, tax office, tax number, identity number and fax follow the same
                // pattern. Together with the lines above they make seventeen parameters, one for
                // each Cari_ column from Cari_CariIsim through Cari_Faks in the replacement query.
                hashtable["@CariAdres"] = $"{cariKartiDto.CariAdres}";
                hashtable["@VergiDairesi"] = $"{cariKartiDto.VergiDairesi}";
                hashtable["@VergiNumarasi"] = $"{cariKartiDto.VergiNumarasi}";
                hashtable["@TcKimlikNo"] = $"{cariKartiDto.TcKimlikNo}";
                hashtable["@Faks"] = $"{cariKartiDto.Faks}";

                // Matches the first query in its columns, aliases, joins and filters, so the
                // caller gets the same table shape on either path. The one difference is that the
                // seventeen columns from Cari_CariIsim to Cari_Faks are read from the parameters
                // set above. Cari_IskontoOrani, Cari_VadeGunu, Cari_Acik1 to Cari_Acik3 and
                // Cari_Web are still read from CariKarti through the LEFT JOIN, so they are null
                // when no account card has the fifteen-zero code. A change made to one query text
                // has to be copied into the other, or the two paths will return different columns.
                sqlQuery =
                    $@"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
                                    Fatura.CariKodu AS FatUst_CariKodu,
                                    Fatura.Tarih AS FatUst_Tarih,
                                    Fatura.BrutTutar AS FatUst_BrutTutar,
                                    Fatura.SatirIskontoTutar AS FatUst_SatirIskontoTutar,
                                    Fatura.MalFazlasiIskontoTutar AS FatUst_MalFazlasiIskontoTutar,
                                    Fatura.GenelIskonto1Tutar AS FatUst_GenelIskonto1Tutar,
                                    Fatura.GenelIskonto2Tutar AS FatUst_GenelIskonto2Tutar,
                                    Fatura.GenelIskonto3Tutar AS FatUst_GenelIskonto3Tutar,
                                    Fatura.GenelIskonto1Oran AS FatUst_GenelIskonto1Oran,
                                    Fatura.GenelIskonto2Oran AS FatUst_GenelIskonto2Oran,
                                    Fatura.GenelIskonto3Oran AS FatUst_GenelIskonto3Oran,
                                    Fatura.Kdv AS FatUst_ToplamKdv,
                                    Fatura.Aciklama AS FatUst_Aciklama,
                                    Fatura.OdemeGunu AS FatUst_OdemeGunu,
                                    Fatura.OdemeTarihi AS FatUst_OdemeTarihi,
                                    Fatura.FaturaKalemAdedi AS FatUst_FaturaKalemAdedi,
                                    Fatura.TeslimTarihi AS FatUst_TeslimTarihi,
                                    Fatura.GenelToplam AS FatUst_GenelToplam,
                                    Fatura.PlasiyerKodu AS FatUst_PlasiyerKodu,
                                    Fatura.DovizTip AS FatUst_DovizTip,
                                    Fatura.DovizTutar AS FatUst_DovizTutar,
                                    Fatura.KasaKodu AS FatUst_KasaKodu,
                                    Fatura.ProjeKodu AS FatUst_ProjeKodu,
                                    Fatura.FiyatTarihi AS FatUst_FiyatTarihi,
                                    Fatura.GibFaturaNo AS FatUst_GibFaturaNo,
                                    FaturaEk.EkAciklama1 AS FatUst_EkAciklama1,
                                    FaturaEk.EkAciklama2 AS FatUst_EkAciklama2,
                                    FaturaEk.EkAciklama3 AS FatUst_EkAciklama3,
                                    FaturaEk.EkAciklama4 AS FatUst_EkAciklama4,
                                    FaturaEk.EkAciklama5 AS FatUst_EkAciklama5,
                                    FaturaEk.EkAciklama6 AS FatUst_EkAciklama6,
                                    FaturaEk.EkAciklama7 AS FatUst_EkAciklama7,
                                    FaturaEk.EkAciklama8 AS FatUst_EkAciklama8,
                                    FaturaEk.EkAciklama9 AS FatUst_EkAciklama9,
                                    FaturaEk.EkAciklama10 AS FatUst_EkAciklama10,
                                    @CariIsim AS Cari_CariIsim,
                                    @CariTelefon AS Cari_CariTelefon,
                                    @CariIl AS Cari_CariIl,
                                    @CariIlce AS Cari_CariIlce,
                                    @UlkeKodu AS Cari_UlkeKodu,
                                    @CariTipi AS Cari_CariTipi,
                                    @GrupKodu AS Cari_GrupKodu,
                                    @Kod1 AS Cari_Kod1,
                                    @Kod2 AS Cari_Kod2,
                                    @Kod3 AS Cari_Kod3,
                                    @Kod4 AS Cari_Kod4,
                                    @Kod5 AS Cari_Kod5,
                                    @CariAdres AS Cari_CariAdres,
                                    @VergiDairesi AS Cari_VergiDairesi,
                                    @VergiNumarasi AS Cari_VergiNumarasi,
                                    @TcKimlikNo AS Cari_TcKimlikNo,
                                    @Faks AS Cari_Faks,
                                    CariKarti.IskontoOrani AS Cari_IskontoOrani,
                                    CariKarti.VadeGunu AS Cari_VadeGunu,
                                    CariKarti.Acik1 AS Cari_Acik1,
                                    CariKarti.Acik2 AS Cari_Acik2,
                                    CariKarti.Acik3 AS Cari_Acik3,
                                    CariKarti.Web AS Cari_Web,
                                    StokHareket.Miktar AS Kalem_Miktar,
                                    StokHareket.Tarih AS Kalem_Tarih,
                                    StokHareket.NetFiyat AS Kalem_NetFiyat,
                                    StokHareket.BrutFiyat AS Kalem_BrutFiyat,
                                    StokHareket.NetFiyat * StokHareket.Miktar AS Kalem_NetTutar,
                                    StokHareket.BrutFiyat * StokHareket.Miktar AS Kalem_Tutar,
                                    StokHareket.Kdv AS Kalem_Kdv,
                                    StokHareket.Id AS Kalem_Id,
                                    StokHareket.DepoKodu AS Kalem_DepoKodu,
                                    StokHareket.Aciklama AS Kalem_Aciklama,
                                    StokHareket.Iskonto1 AS Kalem_Iskonto1,
                                    StokHareket.Iskonto2 AS Kalem_Iskonto2,
                                    StokHareket.Iskonto3 AS Kalem_Iskonto3,
                                    StokHareket.Iskonto4 AS Kalem_Iskonto4,
                                    StokHareket.Iskonto5 AS Kalem_Iskonto5,
                                    StokHareket.Iskonto6 AS Kalem_Iskonto6,
                                    StokHareket.MalFazlasi AS Kalem_MalFazlasi,
                                    StokHareket.DovizTipi AS Kalem_DovizTipi,
                                    StokHareket.DovizFiyat AS Kalem_DovizFiyat,
                                    StokHareket.DovizKur AS Kalem_DovizKur,
                                    StokHareket.EkALan AS Kalem_EkALan,
                                    StokHareket.EkAlan2 AS Kalem_EkAlan2,
                                    StokHareket.StokKodu AS Kalem_StokKodu,
                                    StokKarti.StokAdi AS Stok_StokAdi,
                                    StokKarti.GrupKodu AS Stok_GrupKodu,
                                    StokKarti.Kod1 AS Stok_Kod1,
                                    StokKarti.Kod2 AS Stok_Kod2,
                                    StokKarti.Kod3 AS Stok_Kod3,
                                    StokKarti.Kod4 AS Stok_Kod4,
                                    StokKarti.Kod5 AS Stok_Kod5,
                                    StokKarti.OlcuBirim1 AS Stok_OlcuBirim1,
                                    StokKarti.OlcuBirim2 AS Stok_OlcuBirim2,
                                    StokKarti.Pay1 AS Stok_Pay1,
                                    StokKarti.Payda1 AS Stok_Payda1,
                                    StokKarti.OlcuBirim3 AS Stok_OlcuBirim3,
                                    StokKarti.Pay2 AS Stok_Pay2,
                                    StokKarti.Payda2 AS Stok_Payda2,
                                    StokKarti.AzemiStok AS Stok_AzemiStok,
                                    StokKarti.AsgariStok AS Stok_AsgariStok,
                                    StokKarti.SatisFiyat1 AS Stok_SatisFiyat1,
                                    StokKarti.SatisFiyat2 AS Stok_SatisFiyat2,
                                    StokKarti.SatisFiyat3 AS Stok_SatisFiyat3,
                                    StokKarti.SatisFiyat4 AS Stok_SatisFiyat4,
                                    StokKarti.SatisDovizTipi AS Stok_SatisDovizTipi,
                                    StokKarti.SatisDovizFiyat AS Stok_SatisDovizFiyat,
                                    StokKarti.AlisDovizTipi AS Stok_AlisDovizTipi,
                                    StokKarti.AlisDovizFiyat AS Stok_AlisDovizFiyat,
                                    StokKarti.SatisKdvOran AS Stok_SatisKdvOran,
                                    StokKarti.AlisKdvOran AS Stok_AlisKdvOran,
                                    StokKarti.DepoKodu AS Stok_DepoKodu,
                                    StokKarti.Barkod1 AS Stok_Barkod1,
                                    StokKarti.Barkod2 AS Stok_Barkod2,
                                    StokKarti.Barkod3 AS Stok_Barkod3,
                                    StokKarti.AlisFiyat1 AS Stok_AlisFiyat1,
                                    StokKarti.AlisFiyat2 AS Stok_AlisFiyat2,
                                    StokKarti.AlisFiyat3 AS Stok_AlisFiyat3,
                                    StokKarti.AlisFiyat4 AS Stok_AlisFiyat4,
                                    Plasiyer.PlasiyerAciklama AS PlasiyerAciklama,
                                    dbo.FuncRakamToYazi(Fatura.GenelToplam) AS YaziIleGenelToplam,
                                    StokSeri.SeriNo AS StokSeri_SeriNo,
                                    StokSeri.Aciklama1 AS StokSeri_Aciklama1,
                                    StokSeri.Aciklama2 AS StokSeri_Aciklama2,
                                    StokSeri.Aciklama3 AS StokSeri_Aciklama3,
                                    Fatura.KayitYapan,
                                    Fatura.KayitTarihi,
                                    Bilet.*
                               FROM Fatura [Fatura] WITH(NOLOCK) LEFT JOIN FaturaEk [FaturaEk] WITH(NOLOCK) ON Fatura.Id = FaturaEk.FaturaId
                                    LEFT JOIN
                                    CariKarti [CariKarti] WITH(NOLOCK) ON (CariKarti.CariKodu = Fatura.CariKodu) 
                                    INNER JOIN
                                    StokHareket [StokHareket] WITH(NOLOCK) ON ( (StokHareket.FisNo = Fatura.FaturaNo) AND 
                                                                   (StokHareket.CariKod = Fatura.CariKodu) AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
                                    LEFT JOIN
                                    StokSeri [StokSeri] WITH(NOLOCK) ON (StokSeri.StokHareketId = StokHareket.Id) 
                                    INNER JOIN
                                    StokKarti [StokKarti] WITH(NOLOCK) ON (StokKarti.StokKodu = StokHareket.StokKodu) 
                                    LEFT JOIN
                                    Plasiyer [Plasiyer] WITH(NOLOCK) ON (Plasiyer.PlasiyerKodu = Fatura.PlasiyerKodu) 
                                    INNER JOIN 
                                    Bilet WITH(NOLOCK) ON (Fatura.FaturaNo = Bilet.BelgeNo)
                              WHERE (Fatura.FaturaTip = @FaturaTip) AND 
                                    (Fatura.FaturaNo = @FaturaNo) AND 
                                    (Fatura.CariKodu = @CariKodu) AND
                                    (StokKarti.BiletMi = 1) AND 
                                    (Bilet.BiletGuid = @BiletGuid)";
            }

            // Whichever SQL text was chosen goes to the helper together with the parameter table.
            // In the first path the table holds only the four filter keys. In the substitution
            // path it also holds the seventeen account keys, which are referenced only by the
            // second text.
            DataTable dataTable = MyDb.GetDataTable(sqlQuery, hashtable);

            // The table is returned without any row-count or null check. A caller has to handle an
            // empty result, which comes back when the invoice type, number, account, ticket-stock
            // flag or ticket GUID fails to match.
            return dataTable;
        }
        #endregion
    }
}
