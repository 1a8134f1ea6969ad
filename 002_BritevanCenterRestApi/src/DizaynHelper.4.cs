/*
 * Runs one SQL query that returns a flat table describing a single invoice. Each row holds the
 * invoice header, extension, customer, line, stock card, serial, salesperson and Bilet columns,
 * and only lines whose stock card has BiletMi = 1 are kept. The invoice type, invoice number and
 * customer code travel to the query as named parameters in a Hashtable. When the customer code
 * equals one fixed fifteen-character literal and a CariModel is passed in, the query is replaced
 * by a copy that takes seventeen customer columns from extra parameters filled from that model
 * instead of from CariKarti. The chosen query and parameter set are handed to
 * MsSQLDatabase.GetDataTable, and the resulting DataTable is returned as it is.
 */
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using System;
using System.Collections;
using System.Data;
using System.Threading.Tasks;

/// <summary>
/// The class declares no fields, so nothing is shared between calls: each call of GirisBiletiSource
/// builds its own database object, parameter set and query text, and calls can run side by side
/// without touching each other's state.
/// </summary>
public class DizaynHelper
{



    /// <summary>
    /// Builds the result in three steps: it fills the three base parameters, optionally swaps in
    /// the model-fed query with seventeen more parameters, and then awaits a single GetDataTable
    /// call. The security argument is not read in this method. cariKartiDto defaults to null, so
    /// callers without a model always get the first query, whatever cariKod is. Two columns are
    /// computed in SQL for each row. For example, NetFiyat 12.50 with Miktar 4 gives Kalem_NetTutar
    /// 50.00, and BrutFiyat 15 with Miktar 4 gives Kalem_Tutar 60.
    /// </summary>
    public async Task<DataTable> GirisBiletiSource(SecurityModel security, string fisNo, string cariKod, CariModel cariKartiDto = null)
    {
        // A fresh MsSQLDatabase is created for every call and kept only in this local. Whatever
        // connection settings it uses come from inside that class, not from this method or its
        // arguments.
        var db = new MsSQLDatabase();

        // Keys include the leading @ and must match the placeholders in the query text exactly.
        // Hashtable.Add throws ArgumentException on a key that is already present, so each name
        // can be added only once per call. This holds here because the branch below adds seventeen
        // names that differ from the first three.
        Hashtable parameters = new Hashtable();
        // The invoice type is fixed at 1 rather than taken from the caller, so the WHERE clause
        // only ever matches Fatura rows whose FaturaTip equals 1.
        parameters.Add("@FaturaTip", 1);
        // fisNo is compared with Fatura.FaturaNo for exact equality. The same invoice number also
        // drives the Bilet join through Bilet.BelgeNo, and that join uses no other key. So every
        // Bilet row with that BelgeNo pairs with every line row. For example, two stock lines and
        // three Bilet rows give six result rows.
        parameters.Add("@FaturaNo", fisNo);
        // cariKod has two jobs: it filters Fatura.CariKodu in SQL, and it is the value tested by
        // the branch below that decides which of the two query texts is sent.
        parameters.Add("@CariKodu", cariKod);

        // Fatura is the driving table. FaturaEk, CariKarti, StokSeri and Plasiyer are LEFT JOINs,
        // so missing rows there only leave their columns NULL. StokHareket, StokKarti and Bilet
        // are INNER JOINs, so an invoice with no lines of BelgeTipi 'F' and Tip 'J', no matching
        // stock card or no Bilet row returns no rows at all. A line with two StokSeri rows yields
        // two result rows. WITH(NOLOCK) reads without shared locks, so rows from uncommitted
        // transactions can appear. The $@ string has no interpolation holes; every value reaches
        // SQL as a parameter.
        string query = $@"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
                                                                   (StokHareket.CariKod = Fatura.CariKodu)  AND StokHareket.BelgeTipi = 'F' AND StokHareket.Tip = 'J' ) 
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
                                    (StokKarti.BiletMi = 1)";

        // The replacement path runs only when both conditions hold. With the fixed code but a null
        // model, or with a model but any other code, the first query is kept unchanged. The
        // comparison is ordinal string equality, so surrounding spaces or a different length make
        // it fail.
        if (cariKod == "000000000000000" && cariKartiDto!=null)
        {
            // Each value is passed through string interpolation, which turns a null property into
            // an empty string. The database therefore receives '' rather than NULL for a missing
            // field, and the column reads as empty text in the result instead of DBNull.
            parameters.Add("@Cari_CariIsim", $"{cariKartiDto.CariIsim}");
            // Every model value is bound as a string, whatever the type of the property behind it,
            // because the interpolated string is what is added to the Hashtable.
            parameters.Add("@Cari_CariTelefon", $"{cariKartiDto.CariTelefon}");
            parameters.Add("@Cari_CariIl", $"{cariKartiDto.CariIl}");
            parameters.Add("@Cari_CariIlce", $"{cariKartiDto.CariIlce}");
            parameters.Add("@Cari_UlkeKodu", $"{cariKartiDto.UlkeKodu}");
            parameters.Add("@Cari_CariTipi", $"{cariKartiDto.CariTipi}");
            // GrupKodu and Kod1 through Kod5 are only echoed back as output columns. They do not
            // filter anything, so an empty model field still returns every matching row.
            parameters.Add("@Cari_GrupKodu", $"{cariKartiDto.GrupKodu}");
            parameters.Add("@Cari_Kod1", $"{cariKartiDto.Kod1}");
            parameters.Add("@Cari_Kod2", $"{cariKartiDto.Kod2}");
            parameters.Add("@Cari_Kod3", $"{cariKartiDto.Kod3}");
            parameters.Add("@Cari_Kod4", $"{cariKartiDto.Kod4}");
            parameters.Add("@Cari_Kod5", $"{cariKartiDto.Kod5}");
            // The address, tax office, tax number and identity number placeholders all feed the
            // Cari_ output columns of the same names, keeping the column set identical to the
            // first query's.
            parameters.Add("@Cari_CariAdres", $"{cariKartiDto.CariAdres}");
            parameters.Add("@Cari_VergiDairesi", $"{cariKartiDto.VergiDairesi}");
            parameters.Add("@Cari_VergiNumarasi", $"{cariKartiDto.VergiNumarasi}");
            parameters.Add("@Cari_TcKimlikNo", $"{cariKartiDto.TcKimlikNo}");
            // This is the last of seventeen names added in the branch. Each one has a placeholder
            // of the same name in the replacement query, so removing a line here, or renaming one
            // side only, leaves a placeholder with no value when the query runs.
            parameters.Add("@Cari_Faks", $"{cariKartiDto.Faks}");

            // This text matches the first query except for the seventeen Cari_ columns from
            // Cari_CariIsim through Cari_Faks, which now come from parameters. Column names and
            // order stay the same, so callers read either result the same way. Cari_IskontoOrani,
            // Cari_VadeGunu, Cari_Acik1 to Cari_Acik3 and Cari_Web still come from the CariKarti
            // LEFT JOIN and stay NULL when no card with the fixed code exists. The joins, WHERE
            // clause and BiletMi filter are unchanged, so both branches return the same set of
            // rows.
            query = $@"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
                                    @Cari_CariIsim AS Cari_CariIsim,
                                    @Cari_CariTelefon AS Cari_CariTelefon,
                                    @Cari_CariIl AS Cari_CariIl,
                                    @Cari_CariIlce AS Cari_CariIlce,
                                    @Cari_UlkeKodu AS Cari_UlkeKodu,
                                    @Cari_CariTipi AS Cari_CariTipi,
                                    @Cari_GrupKodu AS Cari_GrupKodu,
                                    @Cari_Kod1 AS Cari_Kod1,
                                    @Cari_Kod2 AS Cari_Kod2,
                                    @Cari_Kod3 AS Cari_Kod3,
                                    @Cari_Kod4 AS Cari_Kod4,
                                    @Cari_Kod5 AS Cari_Kod5,
                                    @Cari_CariAdres AS Cari_CariAdres,
                                    @Cari_VergiDairesi AS Cari_VergiDairesi,
                                    @Cari_VergiNumarasi AS Cari_VergiNumarasi,
                                    @Cari_TcKimlikNo AS Cari_TcKimlikNo,
                                    @Cari_Faks AS Cari_Faks,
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
                                    (StokKarti.BiletMi = 1)";

        }

        // Both the query text and the parameter set must be final before this call, which is why
        // the branch above runs first. Whichever query was chosen is sent here together with all
        // parameters added so far; on the first path that is three, on the replacement path
        // twenty.
        DataTable bilet = await db.GetDataTable(query, parameters);

        // The table comes back without further shaping, so any grouping of rows by invoice line,
        // serial or Bilet row is left to the caller.
        return bilet;
    }
}
