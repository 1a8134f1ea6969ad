/*
 * Builds the data table behind an invoice-based ticket printout. A single SQL query joins an
 * invoice header to several related tables: its extra descriptions, the customer card, the stock
 * movement lines and their serial records, the stock cards, the salesperson, and a Bilet row
 * chosen by GUID. Every matching line comes back as one flat row. Column aliases carry prefixes
 * (FatUst_, Cari_, Kalem_, Stok_, StokSeri_) so a layout can tell which part of the document each
 * field belongs to. UyeKartiSource fills one parameter table, picks one of two query texts and
 * passes both to MsSQLDatabase.GetDataTable. When the customer code equals one fixed literal and a
 * CariModel is supplied, seventeen customer columns come from that model instead of the CariKarti
 * table, while the column names and their order stay the same.
 */
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Dokuman;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.Stok;
using Britevan.Center.RestApi.Services;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;
using System.Threading.Tasks;
using System.Web.Configuration;

public partial class DizaynHelper
{
    /// <summary>
    /// Returns the lines of invoice fisNo for customer cariKod, with three restrictions. The
    /// invoice must have FaturaTip 1. Only lines whose stock card has BiletMi = 1 are kept. A Bilet
    /// row with biletGuid must exist whose BelgeNo equals the invoice number. Because StokHareket,
    /// StokKarti and Bilet are inner joins, a miss in any of them yields no rows at all rather than
    /// a partial header. cariKartiDto is read only in the branch below and may be left null.
    /// </summary>
    public async Task<DataTable> UyeKartiSource(SecurityModel security, Guid biletGuid, string fisNo, string cariKod, CariModel cariKartiDto = null)
    {
        // A fresh database helper is created on every call, so no connection or state is shared
        // between calls of this method.
        MsSQLDatabase db = new MsSQLDatabase();

        // Keys carry the @ prefix and must match the placeholders of whichever query text runs.
        // Hashtable.Add throws on a repeated key, so each name may be added only once. The Dto
        // keys are added only in the branch that also switches to the query using them.
        Hashtable parameters = new Hashtable();
        // Fixed at 1 rather than taken from the caller, so only invoices whose FaturaTip is 1 are
        // ever read here.
        parameters.Add("@FaturaTip", 1);
        // fisNo is matched against Fatura.FaturaNo and, through the joins, against
        // StokHareket.FisNo and Bilet.BelgeNo. This one number ties header, lines and ticket
        // together.
        parameters.Add("@FaturaNo", fisNo);
        // cariKod filters Fatura.CariKodu and also joins StokHareket.CariKod, so lines recorded
        // under another customer with the same document number are excluded.
        parameters.Add("@CariKodu", cariKod);
        // Bilet is joined on document number alone, so this GUID is the only thing that narrows
        // it. If several Bilet rows shared both the GUID and the number, every line would repeat
        // once per Bilet row.
        parameters.Add("@BiletGuid", biletGuid);

        // Each result row is one StokHareket line with BelgeTipi 'F' and Tip 'J'; header, customer
        // and salesperson values repeat on every row. FaturaEk, CariKarti, StokSeri and Plasiyer
        // are left joins, so a missing match leaves NULL columns. A line with several StokSeri
        // rows appears once per serial. Kalem_NetTutar and Kalem_Tutar multiply unit price by
        // quantity: NetFiyat 12.50 and Miktar 4 give 50.00, and BrutFiyat 15 with Miktar 4 gives
        // 60. Bilet.* appends every Bilet column, so changing that table changes this schema.
        // WITH(NOLOCK) reads without shared locks, so uncommitted rows can be included.
        string query = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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

        // This exact string comparison, together with a non-null model, is the only switch to the
        // model-based query. A null cariKod, any other code, or a missing model keeps the
        // table-based query built above. The DTO alone never overrides the customer card.
        if (cariKod == "000000000000000" && cariKartiDto != null)
        {
            // Appending "" turns a null property into an empty string and converts non-string
            // properties through ToString. Every Dto parameter is therefore sent as a string and
            // never as null. For example, a null CariTelefon arrives as '' and Cari_CariTelefon
            // becomes an empty string rather than NULL.
            parameters.Add("@DtoCariIsim", cariKartiDto.CariIsim + "");
            parameters.Add("@DtoCariTelefon", cariKartiDto.CariTelefon + "");
            parameters.Add("@DtoCariIl", cariKartiDto.CariIl + "");
            parameters.Add("@DtoCariIlce", cariKartiDto.CariIlce + "");
            parameters.Add("@DtoUlkeKodu", cariKartiDto.UlkeKodu + "");
            parameters.Add("@DtoCariTipi", cariKartiDto.CariTipi + "");
            // Each key here pairs with exactly one placeholder of the same name in the replacement
            // query. Renaming either side without the other leaves a placeholder unbound when the
            // query runs.
            parameters.Add("@DtoGrupKodu", cariKartiDto.GrupKodu + "");
            parameters.Add("@DtoKod1", cariKartiDto.Kod1 + "");
            parameters.Add("@DtoKod2", cariKartiDto.Kod2 + "");
            parameters.Add("@DtoKod3", cariKartiDto.Kod3 + "");
            parameters.Add("@DtoKod4", cariKartiDto.Kod4 + "");
            parameters.Add("@DtoKod5", cariKartiDto.Kod5 + "");
            parameters.Add("@DtoCariAdres", cariKartiDto.CariAdres + "");
            parameters.Add("@DtoVergiDairesi", cariKartiDto.VergiDairesi + "");
            parameters.Add("@DtoVergiNumarasi", cariKartiDto.VergiNumarasi + "");
            parameters.Add("@DtoTcKimlikNo", cariKartiDto.TcKimlikNo + "");
            // Only these seventeen customer fields come from the model. IskontoOrani, VadeGunu,
            // Acik1 to Acik3 and Web are still read from CariKarti.
            parameters.Add("@DtoFaks", cariKartiDto.Faks + "");

            // Identical to the first query except that the first seventeen Cari_ columns select
            // the @Dto parameters. Cari_IskontoOrani through Cari_Web still come from the
            // CariKarti left join and are NULL when no card exists for this code. Aliases and
            // column order match the first text, so a layout binds to either result the same way.
            // A column added to or removed from one query must be mirrored in the other at the
            // same position. The seventeen parameter-fed columns are strings, whatever type the
            // matching CariKarti columns have.
            query = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
                                    @DtoCariIsim AS Cari_CariIsim,
                                    @DtoCariTelefon AS Cari_CariTelefon,
                                    @DtoCariIl AS Cari_CariIl,
                                    @DtoCariIlce AS Cari_CariIlce,
                                    @DtoUlkeKodu AS Cari_UlkeKodu,
                                    @DtoCariTipi AS Cari_CariTipi,
                                    @DtoGrupKodu AS Cari_GrupKodu,
                                    @DtoKod1 AS Cari_Kod1,
                                    @DtoKod2 AS Cari_Kod2,
                                    @DtoKod3 AS Cari_Kod3,
                                    @DtoKod4 AS Cari_Kod4,
                                    @DtoKod5 AS Cari_Kod5,
                                    @DtoCariAdres AS Cari_CariAdres,
                                    @DtoVergiDairesi AS Cari_VergiDairesi,
                                    @DtoVergiNumarasi AS Cari_VergiNumarasi,
                                    @DtoTcKimlikNo AS Cari_TcKimlikNo,
                                    @DtoFaks AS Cari_Faks,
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

        // Whichever query text was chosen runs against the one parameter table. The result is
        // returned without any further check or reshaping, so deciding what to do when no rows
        // match is left to the caller.
        DataTable bilet = await db.GetDataTable(query, parameters);
        return bilet;
    }
}
