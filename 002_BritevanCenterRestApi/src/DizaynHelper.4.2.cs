/*
 * Builds one flat DataTable for GirisBiletiSource by running a single SQL query that joins a
 * document header from Fatura with FaturaEk, CariKarti, its StokHareket lines, StokSeri,
 * StokKarti, Plasiyer and the matching Bilet rows. Column aliases carry prefixes (FatUst_, Cari_,
 * Kalem_, Stok_, StokSeri_) so a consumer can tell which table a field came from, while Bilet.*
 * adds that table's columns under their own names. A caller-supplied CariModel can replace most
 * account columns, but only when the account code is the fifteen-zero code. The parameter
 * Hashtable and the SQL text are built in step: every placeholder in whichever query runs needs a
 * key of the same name before GetDataTable is called.
 */
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Models.StokKart;
using System.Collections;
using System.Data;

namespace Britevan.Center.RestApi
{
    public partial class DizaynHelper
    {

        /// <summary>
        /// Returns every row of the joined query for the document numbered fisNo under account
        /// cariKod. The result is a rowset, not a single record: one row per combination of
        /// ticket-flagged line, serial row and Bilet row. If the document does not exist, has no
        /// qualifying lines, or has no Bilet row with a matching BelgeNo, the table has no rows.
        /// The security argument is not read in this method. cariKartiDto matters only in the
        /// fifteen-zero branch below; elsewhere it is ignored even when supplied.
        /// </summary>
        public DataTable GirisBiletiSource(SecurityModel security, string fisNo, string cariKod, CariModel cariKartiDto = null)
        {
            // A new MsSQLDatabase is created on every call and not shared between calls, so this
            // method keeps no state of its own between requests.
            MsSQLDatabase databaseContext = new MsSQLDatabase();
            // The keys include the leading @ so that they match the placeholder names written in
            // the SQL text exactly. A key missing here for a placeholder the query uses would
            // leave that placeholder unbound when the query runs.
            Hashtable var_hashtable = new Hashtable();
            // The document type is fixed at 1 rather than taken from the caller, so a document
            // with the same number but a different FaturaTip never matches the WHERE clause.
            var_hashtable["@FaturaTip"] = 1;
            // fisNo is compared with Fatura.FaturaNo. The same number is also what
            // StokHareket.FisNo and Bilet.BelgeNo must equal through the joins, so the document
            // number drives all three tables.
            var_hashtable["@FaturaNo"] = fisNo;
            // cariKod filters Fatura.CariKodu in both queries, including the branch that replaces
            // the account columns. That means the stored document must still carry this exact code
            // for any row to be returned.
            var_hashtable["@CariKodu"] = cariKod;

            // Default query, which takes every Cari_ column from CariKarti. Because CariKarti is a
            // LEFT JOIN, a document whose account card is missing still returns rows with null
            // Cari_ values. StokHareket, StokKarti and Bilet are INNER JOINs, so each one can drop
            // rows entirely. StokHareket must match on FisNo, on CariKod and on the literal
            // BelgeTipi 'F' and Tip 'J'. StokKarti.BiletMi = 1 in the WHERE clause keeps only
            // lines whose stock card has that flag set. Kalem_NetTutar and Kalem_Tutar are
            // computed per row, for example NetFiyat 12.50 × Miktar 4 = 50.00. Row count
            // multiplies: 2 flagged lines, each with 1 StokSeri row, against 3 Bilet rows with
            // that BelgeNo gives 2 × 1 × 3 = 6 rows. Every table carries WITH(NOLOCK), a SQL
            // Server hint that reads without taking shared locks. dbo.FuncRakamToYazi runs on
            // Fatura.GenelToplam for each returned row.
            string sqlString = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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

            // The replacement path needs both conditions. With the fifteen-zero code but a null
            // cariKartiDto, the default query runs and the account columns come from CariKarti as
            // usual. With any other code, a supplied DTO is ignored. The comparison is an exact,
            // case-sensitive string match, so a code with padding or a different length takes the
            // default path.
            if (cariKod == "000000000000000" && cariKartiDto != null)
            {
                // Each value is prefixed with "" so that it is converted to a string. In C#,
                // concatenating a null operand yields an empty string, so a null CariIsim becomes
                // "" rather than a null parameter value. Non-string properties are turned into
                // their ToString() text.
                var_hashtable["@Cari_CariIsim"] = "" + cariKartiDto.CariIsim;
                // Same string conversion as above: a null CariTelefon is bound as "", so
                // Cari_CariTelefon in this branch is never null even though the CariKarti column
                // could be.
                var_hashtable["@Cari_CariTelefon"] = "" + cariKartiDto.CariTelefon;
                // CariIl is bound as text, so the column type in this branch follows the parameter
                // and not the CariKarti column definition.
                var_hashtable["@Cari_CariIl"] = "" + cariKartiDto.CariIl;
                // Same conversion for CariIlce, which becomes "" when null.
                var_hashtable["@Cari_CariIlce"] = "" + cariKartiDto.CariIlce;
                // UlkeKodu is converted to its string form. A consumer that expects the CariKarti
                // column type here receives text in this branch.
                var_hashtable["@Cari_UlkeKodu"] = "" + cariKartiDto.UlkeKodu;
                // CariTipi is bound as its string form, so if the model property is not a string,
                // Cari_CariTipi carries its ToString() text instead of the stored column value.
                var_hashtable["@Cari_CariTipi"] = "" + cariKartiDto.CariTipi;
                // GrupKodu is taken from the DTO, which makes grouping on Cari_GrupKodu reflect
                // the supplied model rather than the card stored for the fifteen-zero code.
                var_hashtable["@Cari_GrupKodu"] = "" + cariKartiDto.GrupKodu;
                // Kod1 through Kod5 are each copied separately. Each one needs its own key because
                // the replacement query names all five placeholders.
                var_hashtable["@Cari_Kod1"] = "" + cariKartiDto.Kod1;
                // Same as Kod1, for Kod2.
                var_hashtable["@Cari_Kod2"] = "" + cariKartiDto.Kod2;
                // Same as Kod1, for Kod3.
                var_hashtable["@Cari_Kod3"] = "" + cariKartiDto.Kod3;
                // Same as Kod1, for Kod4.
                var_hashtable["@Cari_Kod4"] = "" + cariKartiDto.Kod4;
                // Kod5 is the last of the five code fields the replacement query reads from
                // parameters.
                var_hashtable["@Cari_Kod5"] = "" + cariKartiDto.Kod5;
                // CariAdres is passed through as text with no trimming or length check here. Any
                // length limit comes only from how the parameter is bound downstream.
                var_hashtable["@Cari_CariAdres"] = "" + cariKartiDto.CariAdres;
                // Same conversion for VergiDairesi, which becomes "" when null.
                var_hashtable["@Cari_VergiDairesi"] = "" + cariKartiDto.VergiDairesi;
                // VergiNumarasi is bound as its string form, so any leading zeros survive only if
                // the model already holds it as text.
                var_hashtable["@Cari_VergiNumarasi"] = "" + cariKartiDto.VergiNumarasi;
                // TcKimlikNo follows the same rule: null becomes "" and any other value becomes
                // its ToString() text.
                var_hashtable["@Cari_TcKimlikNo"] = "" + cariKartiDto.TcKimlikNo;
                // Faks is the last parameter-driven account column. Cari_IskontoOrani,
                // Cari_VadeGunu, Cari_Acik1 to Cari_Acik3 and Cari_Web have no matching keys
                // because this query still reads them from CariKarti.
                var_hashtable["@Cari_Faks"] = "" + cariKartiDto.Faks;

                // Identical to the default query except that the first seventeen Cari_ columns are
                // SELECT-list parameters instead of CariKarti columns. The column names and their
                // order stay the same, so a design bound to the result works with either branch.
                // Each parameter is a constant, so every returned row repeats the same account
                // values. CariKarti stays LEFT JOINed for the six remaining Cari_ columns, and the
                // joins, the BiletMi filter and the row multiplication all behave exactly as in
                // the default query. Any edit to the shared part of one query has to be made in
                // the other as well, or the two branches will return different columns.
                sqlString = @"SELECT Fatura.FaturaNo AS FatUst_FaturaNo,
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
            // Runs whichever SQL text was chosen above with the shared Hashtable. In the default
            // path the table also holds the seventeen @Cari_ keys only if the branch ran, and the
            // default query does not reference them. What happens on a missing table, a timeout or
            // a connection failure depends on MsSQLDatabase.GetDataTable, because this method has
            // no try/catch.
            var result = databaseContext.GetDataTable(sqlString, var_hashtable);

            // The table is returned exactly as GetDataTable produced it, with no filtering,
            // de-duplication of the multiplied rows, or check for an empty result.
            return result;
        }
    }
}
