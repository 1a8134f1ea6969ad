/*
 * Serves read-only endpoints for quick collection vouchers and for cheque and note numbering.
 * HizliTahsilatOku validates the token and, for non-admin users, the read permission. It then
 * reads the voucher header and runs seven detail queries on one MsSQLDatabase instance, each
 * limited to the caller's SirketKodu and SubeKodu. Payment lines go into model.Odemes in a fixed
 * order: cash, credit card and bank rows one by one, then Cek, Senet, BorcCek and BorcSenet rows
 * grouped into one entry per kind. The two numbering endpoints take a column maximum, add one and
 * left-pad the result to fifteen digits; exceptions come back as ErrorDataResult.
 */
using Britevan.Center.RestApi.Models;
using Britevan.Center.RestApi.Models.Kasa;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using Result = Britevan.Center.RestApi.Results.Result;

namespace Britevan.Center.RestApi.Controllers
{
    public partial class KasaController : ApiController
    {
        /// <summary>
        /// KASA -> HIZLI TAHSILAT | OKUMA
        /// </summary>
        [ResponseType(typeof(HizliTahsilatModel))]
        [HttpGet]
        [Route("api/kasa/hizli-tahsilat/{token}/oku")]
        public IDataResult<HizliTahsilatModel> HizliTahsilatOku(string token, HizliTahsilatTipi tahsilatTipi,
            string fisNo)
        {
            // Everything, including the token check, runs inside the try. Any exception from a
            // query or a column conversion is returned as an ErrorDataResult built from the
            // exception instead of leaving the controller.
            try
            {
                // Helper.TokenKontrol reports through two out parameters. tokenResult holds the
                // message sent back when no security object is produced.
                var tokenResult = "";
                SecurityModel security;
                Helper.TokenKontrol(token, out tokenResult, out security);
                // A null security object is the only failure signal checked. This is the only
                // error result in the file that passes the extra true argument alongside the
                // message.
                if (security == null)
                {
                    return new ErrorDataResult<HizliTahsilatModel>(true, tokenResult);
                }

                // Admin users skip the permission lookup entirely. For other users only the
                // ReadIslem flag of the "Hızlı Tahsilat" permission record is consulted here.
                YetkiModel y = null;
                if (!security.Admin)
                {
                    y = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Hızlı Tahsilat");
                    if (y != null)
                    {
                        if (!y.ReadIslem)
                        {
                            return new ErrorDataResult<HizliTahsilatModel>(
                                "Yetkisiz İşlem:\nKullanıcının Hızlı Tahsilat görüntüleme yetkisi yoktur.");
                        }
                    }
                }

                // This single instance serves the header query and all seven detail queries below.
                MsSQLDatabase msSQLDatabase = new MsSQLDatabase();
                Hashtable ht = new Hashtable();
                // The enum becomes a one-character direction code: Tahsilat gives "G" and every
                // other HizliTahsilatTipi value gives "C". The cash query reuses this mapping for
                // GCKod, and the bank queries use the parallel "B"/"A" mapping for BorcAlacak.
                ht["@GirisCikisKod"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "G" : "C";
                ht["@FisNo"] = fisNo;
                // Company and branch come from the token, not the request. A FisNo that exists
                // only under another company or branch therefore matches nothing and takes the
                // not-found path.
                ht["@SirketKodu"] = security.SirketKodu;
                ht["@SubeKodu"] = security.SubeKodu;
                // The INNER JOIN means a voucher whose CariKodu has no CariKarti row is not
                // returned at all. WITH(NOLOCK) makes each read skip shared locks, and the same
                // hint appears in every query in this file.
                var sql =
                    @"SELECT HizliTahsilat.*, CariKarti.CariIsim FROM HizliTahsilat WITH(NOLOCK) 
                                     INNER JOIN CariKarti WITH(NOLOCK) ON  HizliTahsilat.CariKodu = CariKarti.CariKodu 
                                WHERE HizliTahsilat.GirisCikisKod = @GirisCikisKod AND HizliTahsilat.FisNo = @FisNo AND HizliTahsilat.SirketKodu = @SirketKodu AND HizliTahsilat.SubeKodu = @SubeKodu";
                var dt = msSQLDatabase.GetDataTable(sql, ht);
                // Only the first matching row is mapped, so any further rows with the same key are
                // ignored.
                if (dt.Rows.Count > 0)
                {
                    var model = new HizliTahsilatModel();
                    var r = dt.Rows[0];

                    // Convert.ToDateTime, ToBoolean, ToInt32 and ToDecimal throw on DBNull. A NULL
                    // in Tarih, Aktarildi, SirketKodu, SubeKodu or ToplamTutar therefore ends in
                    // the catch block.
                    model.Tarih = Convert.ToDateTime(r["Tarih"]);
                    // Convert.ToString turns DBNull into an empty string, so nullable text columns
                    // reach the model as "" rather than null.
                    model.PlasiyerKodu = Convert.ToString(r["PlasiyerKodu"]);
                    model.ProjeKodu = Convert.ToString(r["ProjeKodu"]);
                    model.CariKodu = Convert.ToString(r["CariKodu"]);
                    model.CariIsim = Convert.ToString(r["CariIsim"]);
                    model.FisNo = Convert.ToString(r["FisNo"]);
                    model.BelgeNo = Convert.ToString(r["BelgeNo"]);
                    model.Aktarildi = Convert.ToBoolean(r["Aktarildi"]);
                    model.GirisCikisKod = Convert.ToString(r["GirisCikisKod"]);
                    model.KayitAciklama = Convert.ToString(r["KayitAciklama"]);
                    model.SirketKodu = Convert.ToInt32(r["SirketKodu"]);
                    model.SubeKodu = Convert.ToInt32(r["SubeKodu"]);
                    // Nullable dates are tested through their string form, because DBNull
                    // stringifies to "". For example, a NULL KayitTarihi becomes "", which yields
                    // null, while a stored date is converted normally.
                    model.KayitTarihi = string.IsNullOrEmpty(Convert.ToString(r["KayitTarihi"]))
                        ? (DateTime?)null
                        : Convert.ToDateTime(r["KayitTarihi"]);
                    model.ToplamTutar = Convert.ToDecimal(r["ToplamTutar"]);
                    model.KayitYapan = Convert.ToString(r["KayitYapan"]);
                    model.DuzeltmeTarihi = string.IsNullOrEmpty(Convert.ToString(r["DuzeltmeTarihi"]))
                        ? (DateTime?)null
                        : Convert.ToDateTime(r["DuzeltmeTarihi"]);
                    model.DuzeltmeYapan = Convert.ToString(r["DuzeltmeYapan"]);
                    model.ExtraAlfaNumeric1 = Convert.ToString(r["ExtraAlfaNumeric1"]);
                    model.ExtraAlfaNumeric2 = Convert.ToString(r["ExtraAlfaNumeric2"]);
                    // float.Parse uses the current culture. A NULL in these columns reads as an
                    // empty string and is left at the default value.
                    model.ExtraNumeric1 = string.IsNullOrEmpty(Convert.ToString(r["ExtraNumeric1"]))
                        ? default(float)
                        : float.Parse(Convert.ToString(r["ExtraNumeric1"]));
                    model.ExtraNumeric2 = string.IsNullOrEmpty(Convert.ToString(r["ExtraNumeric2"]))
                        ? default(float)
                        : float.Parse(Convert.ToString(r["ExtraNumeric2"]));

                    // The list is created before any detail query so that every section can append
                    // to it. It stays empty, not null, when no payment rows match.
                    model.Odemes = new List<HizliSatisOdemeListModel>();

                    #region KASA ÖDEMELERI

                    // Each section builds a fresh Hashtable, so every query carries only the
                    // parameters it names.
                    ht = new Hashtable();
                    // Cash rows are tied to the voucher by Tip "H", the same direction code and
                    // FisNo. Each KasaHareket row becomes its own Nakit entry, with KasaKodu as
                    // OdemeKodu.
                    ht["@Tip"] = "H";
                    ht["@GCKod"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "G" : "C";
                    ht["@FisNo"] = fisNo;
                    ht["@SirketKodu"] = security.SirketKodu;
                    ht["@SubeKodu"] = security.SubeKodu;
                    sql = @"SELECT * FROM KasaHareket WITH(NOLOCK) WHERE Tip = @Tip AND GCKod = @GCKod AND FisNo = @FisNo AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                    var dt1 = msSQLDatabase.GetDataTable(sql, ht);

                    foreach (DataRow row1 in dt1.Rows)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.Nakit,
                            OdemeKodu = Convert.ToString(row1["KasaKodu"]),
                            OdemeAciklama = "NAKİT",
                            Tutar = Convert.ToDecimal(row1["Tutar"]),
                            KayitAciklama = Convert.ToString(row1["Aciklama"]),
                        });
                    }

                    #endregion

                    #region KREDİ ÖDEMELERİ

                    // The credit card and bank sections query the same BankaHesapHareket table
                    // with BelgeNo equal to the voucher's FisNo. They differ only in HareketTipi:
                    // 0 here and 1 in the bank section. BorcAlacak is "B" for Tahsilat and "A"
                    // otherwise.
                    ht = new Hashtable();
                    ht["@BelgeNo"] = fisNo;
                    ht["@HareketTipi"] = 0;
                    ht["@HareketTuru"] = 1;
                    ht["@BorcAlacak"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "B" : "A";
                    ht["@SirketKodu"] = security.SirketKodu;
                    ht["@SubeKodu"] = security.SubeKodu;
                    sql =
                        @"SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE BelgeNo = @BelgeNo AND HareketTipi = @HareketTipi AND HareketTuru = @HareketTuru AND BorcAlacak = @BorcAlacak AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                    var dt2 = msSQLDatabase.GetDataTable(sql, ht);

                    // Credit card rows are not grouped; each movement row adds one Kredi entry,
                    // with HesapKodu as OdemeKodu.
                    foreach (DataRow row2 in dt2.Rows)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.Kredi,
                            OdemeKodu = Convert.ToString(row2["HesapKodu"]),
                            OdemeAciklama = "KREDİ KARTI",
                            Tutar = Convert.ToDecimal(row2["Tutar"]),
                            KayitAciklama = Convert.ToString(row2["Aciklama"]),
                        });
                    }
                    
                    #endregion

                    #region BANKA ÖDEMELERİ

                    // This query is the same as the credit card query except for HareketTipi 1.
                    // Its rows become Banka entries.
                    ht = new Hashtable();
                    ht["@BelgeNo"] = fisNo;
                    ht["@HareketTipi"] = 1;
                    ht["@HareketTuru"] = 1;
                    ht["@BorcAlacak"] = tahsilatTipi == HizliTahsilatTipi.Tahsilat ? "B" : "A";
                    ht["@SirketKodu"] = security.SirketKodu;
                    ht["@SubeKodu"] = security.SubeKodu;
                    sql =
                        @"SELECT * FROM BankaHesapHareket WITH(NOLOCK) WHERE BelgeNo = @BelgeNo AND HareketTipi = @HareketTipi AND HareketTuru = @HareketTuru AND BorcAlacak = @BorcAlacak AND SirketKodu = @SirketKodu AND SubeKodu = @SubeKodu";
                    var dt3 = msSQLDatabase.GetDataTable(sql, ht);

                    foreach (DataRow row3 in dt3.Rows)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.Banka,
                            OdemeKodu = Convert.ToString(row3["HesapKodu"]),
                            OdemeAciklama = "BANKA HAVALE/EFT",
                            Tutar = Convert.ToDecimal(row3["Tutar"]),
                            KayitAciklama = Convert.ToString(row3["Aciklama"]),
                        });
                    }
                    
                    #endregion

                    #region MÜŞTERİ ÇEKLERİ

                    // By default, cheques are found through HizliTahsilatFisNo and joined on
                    // VerenKod. The query also requires the joined account to equal the header's
                    // CariKodu, so model.CariKodu must already be filled from the header row.
                    ht = new Hashtable
                    {
                        ["@HizliTahsilatFisNo"] = fisNo,
                        ["@CariKodu"] = model.CariKodu,
                        ["@SirketKodu"] = security.SirketKodu,
                        ["@SubeKodu"] = security.SubeKodu
                    };
                    sql = @"SELECT Cek.*, CariKarti.CariIsim
                                        FROM Cek WITH(NOLOCK) INNER JOIN CariKarti WITH(NOLOCK) ON Cek.VerenKod = CariKarti.CariKodu 
                                        WHERE HizliTahsilatFisNo = @HizliTahsilatFisNo AND CariKarti.CariKodu = @CariKodu
                                                AND Cek.SirketKodu = @SirketKodu AND Cek.SubeKodu = @SubeKodu";
                    // For Gider, the Hashtable and the SQL are replaced together because the
                    // parameter name changes. Cheques are then matched by VerildiHizliTahsilatNo
                    // and joined on VerilenKod, so the given-out side is read.
                    if (tahsilatTipi == HizliTahsilatTipi.Gider)
                    {
                        ht = new Hashtable
                        {
                            ["@VerildiHizliTahsilatNo"] = fisNo,
                            ["@CariKodu"] = model.CariKodu,
                            ["@SirketKodu"] = security.SirketKodu,
                            ["@SubeKodu"] = security.SubeKodu
                        };
                        sql = @"SELECT Cek.*, CariKarti.CariIsim
                                        FROM Cek WITH(NOLOCK) INNER JOIN CariKarti WITH(NOLOCK) ON Cek.VerilenKod = CariKarti.CariKodu 
                                        WHERE VerildiHizliTahsilatNo = @VerildiHizliTahsilatNo AND CariKarti.CariKodu = @CariKodu
                                            AND Cek.SirketKodu = @SirketKodu AND Cek.SubeKodu = @SubeKodu";
                    }

                    // The query runs after the possible swap, so it uses whichever parameter set
                    // and SQL text the tahsilatTipi selected.
                    var dt4 = msSQLDatabase.GetDataTable(sql, ht);

                    // Cheques are collected into one list and later reported as a single Odemes
                    // entry, not one entry per row.
                    var cekler = new List<CekDTO>();
                    foreach (DataRow row in dt4.Rows)
                    {
                        // AsilCiro, SonDurum and Yeri go through Convert.ToChar, which throws for
                        // DBNull or for a string that is not exactly one character long. The three
                        // dates and Tutar must also be non-null, or the whole read fails.
                        cekler.Add(new CekDTO
                        {
                            Aciklama1 = Convert.ToString(row["Aciklama1"]),
                            Aciklama2 = Convert.ToString(row["Aciklama2"]),
                            Aciklama3 = Convert.ToString(row["Aciklama3"]),
                            AlindiBodroNo = Convert.ToString(row["AlindiBodroNo"]),
                            AsilBorclu = Convert.ToString(row["AsilBorclu"]),
                            AsilCiro = Convert.ToChar(row["AsilCiro"]),
                            CekBanka = Convert.ToString(row["Aciklama1"]),
                            CekIl = Convert.ToString(row["CekIl"]),
                            CekIlce = Convert.ToString(row["CekIlce"]),
                            CekNo = Convert.ToString(row["CekNo"]),
                            CekSeri = Convert.ToString(row["CekSeri"]),
                            CekSube = Convert.ToString(row["CekSube"]),
                            GirisTarihi = Convert.ToDateTime(row["GirisTarihi"]),
                            Iban = Convert.ToString(row["Iban"]),
                            OdemeTarihi = Convert.ToDateTime(row["OdemeTarihi"]),
                            PlasiyerKodu = Convert.ToString(row["PlasiyerKodu"]),
                            ProjeKodu = Convert.ToString(row["ProjeKodu"]),
                            SonDurum = Convert.ToChar(row["SonDurum"]),
                            Tutar = Convert.ToDecimal(row["Tutar"]),
                            VadeTarihi = Convert.ToDateTime(row["VadeTarihi"]),
                            VerenAdi = Convert.ToString(row["CariIsim"]),
                            VerenKod = Convert.ToString(row["VerenKod"]),
                            VerildiBodroNo = Convert.ToString(row["VerildiBodroNo"]),
                            VerilenKod = Convert.ToString(row["VerilenKod"]),
                            Yeri = Convert.ToChar(row["Yeri"]),
                        });
                    }

                    // The entry is added only when at least one cheque matched, and its Tutar is
                    // the sum of the cheque amounts. For example, cheques of 1500 and 2500 give
                    // one entry of 4000, with both cheques in Cekler and OdemeKodu "Cek".
                    if (cekler.Count > 0)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.Cek,
                            OdemeAciklama = "MÜŞTERİ ÇEKİ",
                            Tutar = cekler.Sum(q => q.Tutar),
                            OdemeKodu = "Cek",
                            Cekler = cekler
                        });
                    }
                    #endregion
                    
                    #region MÜŞTERİ SENETLERİ

                    // The Senet section mirrors the cheque section. It has the same default
                    // HizliTahsilatFisNo/VerenKod query and the same Gider swap to
                    // VerildiHizliTahsilatNo/VerilenKod.
                    ht = new Hashtable
                    {
                        ["@HizliTahsilatFisNo"] = fisNo,
                        ["@CariKodu"] = model.CariKodu,
                        ["@SirketKodu"] = security.SirketKodu,
                        ["@SubeKodu"] = security.SubeKodu
                    };
                    sql = @"SELECT Senet.*, CariKarti.CariIsim
                                        FROM Senet WITH(NOLOCK) INNER JOIN CariKarti WITH(NOLOCK) ON Senet.VerenKod = CariKarti.CariKodu 
                                        WHERE HizliTahsilatFisNo = @HizliTahsilatFisNo AND CariKarti.CariKodu = @CariKodu
                                            AND Senet.SirketKodu = @SirketKodu AND Senet.SubeKodu = @SubeKodu";
                    if (tahsilatTipi == HizliTahsilatTipi.Gider)
                    {
                        ht = new Hashtable
                        {
                            ["@VerildiHizliTahsilatNo"] = fisNo,
                            ["@CariKodu"] = model.CariKodu,
                            ["@SirketKodu"] = security.SirketKodu,
                            ["@SubeKodu"] = security.SubeKodu
                        };
                        sql = @"SELECT Senet.*, CariKarti.CariIsim
                                        FROM Senet WITH(NOLOCK) INNER JOIN CariKarti WITH(NOLOCK) ON Senet.VerilenKod = CariKarti.CariKodu
                                        WHERE VerildiHizliTahsilatNo = @VerildiHizliTahsilatNo AND CariKarti.CariKodu = @CariKodu
                                            AND Senet.SirketKodu = @SirketKodu AND Senet.SubeKodu = @SubeKodu";
                    }
                    
                    // The Senet query runs with whichever of the two parameter sets and SQL texts
                    // was chosen just above.
                    var dt7 = msSQLDatabase.GetDataTable(sql, ht);

                    var senetler = new List<SenetDTO>();
                    foreach (DataRow row in dt7.Rows)
                    {
                        // SenetDTO stores Senet columns in Cek-named properties: SenetIl goes to
                        // CekIl, SenetIlce to CekIlce, SenetNo to CekNo and SenetSube to CekSube.
                        // CekSeri and Iban are not set here.
                        senetler.Add(new SenetDTO()
                        {
                            Aciklama1 = Convert.ToString(row["Aciklama1"]),
                            Aciklama2 = Convert.ToString(row["Aciklama2"]),
                            Aciklama3 = Convert.ToString(row["Aciklama3"]),
                            AlindiBodroNo = Convert.ToString(row["AlindiBodroNo"]),
                            AsilBorclu = Convert.ToString(row["AsilBorclu"]),
                            AsilCiro = Convert.ToChar(row["AsilCiro"]),
                            CekBanka = Convert.ToString(row["Aciklama1"]),
                            CekIl = Convert.ToString(row["SenetIl"]),
                            CekIlce = Convert.ToString(row["SenetIlce"]),
                            CekNo = Convert.ToString(row["SenetNo"]),
                            CekSube = Convert.ToString(row["SenetSube"]),
                            GirisTarihi = Convert.ToDateTime(row["GirisTarihi"]),
                            OdemeTarihi = Convert.ToDateTime(row["OdemeTarihi"]),
                            PlasiyerKodu = Convert.ToString(row["PlasiyerKodu"]),
                            ProjeKodu = Convert.ToString(row["ProjeKodu"]),
                            SonDurum = Convert.ToChar(row["SonDurum"]),
                            Tutar = Convert.ToDecimal(row["Tutar"]),
                            VadeTarihi = Convert.ToDateTime(row["VadeTarihi"]),
                            VerenAdi = Convert.ToString(row["CariIsim"]),
                            VerenKod = Convert.ToString(row["VerenKod"]),
                            VerildiBodroNo = Convert.ToString(row["VerildiBodroNo"]),
                            VerilenKod = Convert.ToString(row["VerilenKod"]),
                            Yeri = Convert.ToChar(row["Yeri"]),
                        });
                    }

                    // As with cheques, matching notes are summed into one Senet entry, which is
                    // skipped when none matched.
                    if (senetler.Count > 0)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.Senet,
                            OdemeAciklama = "MÜŞTERİ SENETİ",
                            Tutar = senetler.Sum(q => q.Tutar),
                            OdemeKodu = "Senet",
                            Senetler = senetler
                        });
                    }
                    
                    #endregion
                    
                    #region BORÇ ÇEKLERİ

                    // BorcCek has no Gider variant. It always matches on HizliTahsilatFisNo and
                    // joins on VerilenKodu, whatever the tahsilatTipi.
                    ht = new Hashtable
                    {
                        ["@HizliTahsilatFisNo"] = fisNo,
                        ["@CariKodu"] = model.CariKodu,
                        ["@SirketKodu"] = security.SirketKodu,
                        ["@SubeKodu"] = security.SubeKodu
                    };
                    sql = @"SELECT BorcCek.*, CariKarti.CariIsim
                                        FROM BorcCek WITH(NOLOCK) INNER JOIN CariKarti WITH(NOLOCK) ON BorcCek.VerilenKodu = CariKarti.CariKodu 
                                        WHERE HizliTahsilatFisNo = @HizliTahsilatFisNo AND CariKarti.CariKodu = @CariKodu
                                            AND BorcCek.SirketKodu = @SirketKodu AND BorcCek.SubeKodu = @SubeKodu";
                    
                    // The BorcCek rows are read with the same company, branch and CariKodu filters
                    // as the other grouped sections.
                    var dt5 = msSQLDatabase.GetDataTable(sql, ht);

                    var borcCekler = new List<BorcCekDTO>();
                    foreach (DataRow row in dt5.Rows)
                    {
                        // BorcCek rows carry CikisTarihi instead of GirisTarihi. SonDurum and Yeri
                        // use Convert.ToChar, with the same one-character and non-null requirement
                        // as in the cheque section.
                        borcCekler.Add(new BorcCekDTO()
                        {
                            Aciklama1 = Convert.ToString(row["Aciklama1"]),
                            Aciklama2 = Convert.ToString(row["Aciklama2"]),
                            Aciklama3 = Convert.ToString(row["Aciklama3"]),
                            CekBanka = Convert.ToString(row["CekBanka"]),
                            CekNo = Convert.ToString(row["CekNo"]),
                            CikisTarihi = Convert.ToDateTime(row["CikisTarihi"]),
                            OdemeTarihi = Convert.ToDateTime(row["OdemeTarihi"]),
                            PlasiyerKodu = Convert.ToString(row["PlasiyerKodu"]),
                            ProjeKodu = Convert.ToString(row["ProjeKodu"]),
                            SonDurum = Convert.ToChar(row["SonDurum"]),
                            Tutar = Convert.ToDecimal(row["Tutar"]),
                            VadeTarihi = Convert.ToDateTime(row["VadeTarihi"]),
                            VerilenAdi = Convert.ToString(row["CariIsim"]),
                            VerildiBodroNo = Convert.ToString(row["VerildiBodroNo"]),
                            VerilenKodu = Convert.ToString(row["VerilenKodu"]),
                            Yeri = Convert.ToChar(row["Yeri"]),
                            SeriNo = Convert.ToString(row["SeriNo"]),
                            HizliTahsilatFisNo = Convert.ToString(row["HizliTahsilatFisNo"]),
                            HesapNo = Convert.ToString(row["HesapNo"]),
                            Iban = Convert.ToString(row["Iban"]),
                        });
                    }

                    // Debt cheques are summed into a single BorcCek entry with OdemeKodu
                    // "BorcCek", added only when the list is not empty.
                    if (borcCekler.Count > 0)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.BorcCek,
                            OdemeAciklama = "BORC ÇEKİ",
                            Tutar = borcCekler.Sum(q => q.Tutar),
                            OdemeKodu = "BorcCek",
                            BorcCekler = borcCekler
                        });
                    }
                    #endregion
                    
                    #region BORÇ SENETLERİ

                    // BorcSenet is filtered exactly like BorcCek, with no Gider variant and a join
                    // on VerilenKodu.
                    ht = new Hashtable
                    {
                        ["@HizliTahsilatFisNo"] = fisNo,
                        ["@CariKodu"] = model.CariKodu,
                        ["@SirketKodu"] = security.SirketKodu,
                        ["@SubeKodu"] = security.SubeKodu
                    };
                    sql = @"SELECT BorcSenet.*, CariKarti.CariIsim
                                        FROM BorcSenet WITH(NOLOCK) INNER JOIN CariKarti WITH(NOLOCK) ON BorcSenet.VerilenKodu = CariKarti.CariKodu 
                                        WHERE HizliTahsilatFisNo = @HizliTahsilatFisNo AND CariKarti.CariKodu = @CariKodu
                                            AND BorcSenet.SirketKodu = @SirketKodu AND BorcSenet.SubeKodu = @SubeKodu";
                    
                    // This is the last of the seven detail queries, run on the same database
                    // instance as the rest.
                    var dt6 = msSQLDatabase.GetDataTable(sql, ht);

                    var borcSenetler = new List<BorcSenetDTO>();
                    foreach (DataRow row in dt6.Rows)
                    {
                        // SenetYeri is read as a string while Yeri goes through Convert.ToChar. A
                        // NULL Yeri, a NULL date or a NULL Tutar fails the whole read.
                        borcSenetler.Add(new BorcSenetDTO()
                        {
                            Aciklama1 = Convert.ToString(row["Aciklama1"]),
                            Aciklama2 = Convert.ToString(row["Aciklama2"]),
                            Aciklama3 = Convert.ToString(row["Aciklama3"]),
                            SenetYeri = Convert.ToString(row["SenetYeri"]),
                            SenetNo = Convert.ToString(row["SenetNo"]),
                            CikisTarihi = Convert.ToDateTime(row["CikisTarihi"]),
                            OdemeTarihi = Convert.ToDateTime(row["OdemeTarihi"]),
                            PlasiyerKodu = Convert.ToString(row["PlasiyerKodu"]),
                            ProjeKodu = Convert.ToString(row["ProjeKodu"]),
                            SonDurum = Convert.ToChar(row["SonDurum"]),
                            Tutar = Convert.ToDecimal(row["Tutar"]),
                            VadeTarihi = Convert.ToDateTime(row["VadeTarihi"]),
                            VerilenAdi = Convert.ToString(row["CariIsim"]),
                            VerildiBodroNo = Convert.ToString(row["VerildiBodroNo"]),
                            VerilenKodu = Convert.ToString(row["VerilenKodu"]),
                            Yeri = Convert.ToChar(row["Yeri"]),
                            HizliTahsilatFisNo = Convert.ToString(row["HizliTahsilatFisNo"]),
                        });
                    }

                    // Debt notes become one BorcSenet entry with the summed amount, added only
                    // when at least one row matched.
                    if (borcSenetler.Count > 0)
                    {
                        model.Odemes.Add(new HizliSatisOdemeListModel()
                        {
                            OdemeTipi = HizliSatisOdemeListModel.HizliOdemeTipi.BorcSenet,
                            OdemeAciklama = "BORC SENETİ",
                            Tutar = borcSenetler.Sum(q => q.Tutar),
                            OdemeKodu = "BorcSenet",
                            BorcSenetler = borcSenetler
                        });
                    }
                    
                    #endregion
                    
                    // Success is returned only after all seven detail sections have run. An
                    // exception in any of them discards the partly built model.
                    return new SuccessDataResult<HizliTahsilatModel>(model);
                }

                // This result is reached only when the header query returned no rows.
                return new ErrorDataResult<HizliTahsilatModel>(
                    "Okuma yapılamadı. İlgili parametrelere uygun kayıt bulunamadı.");
            }
            catch (Exception ex)
            {
                // Any exception from the token check, a query or a conversion is wrapped here.
                return new ErrorDataResult<HizliTahsilatModel>(ex);
            }
        }
        
        /// <summary>
        /// Müşteri Çek / Müşteri Senet / Borç Çek / Borç Senet,
        /// okuması yapılacak belge tipine göre son cek/senet numarası üretip döner.
        /// </summary>
        [HttpGet]
        [Route("api/kasa/cek-senet/siradaki-cek-senet-numara")]
        public IDataResult<object> YeniCekSenetNumara(CekSenetTipi belgeTipi)
        {
            // This fifteen-character default is returned when the table has no usable maximum.
            var yeniCekSenetNumarasi = "000000000000001";
            try
            {
                var context = new MsSQLDatabase();
                var sql = "";
                // Each document type maps to one table. The number column is cast to int, so every
                // stored value must convert to int or the query fails and the error result is
                // returned. SenetNo is aliased as CekNo so that one column name is read below.
                switch (belgeTipi)
                {
                    case CekSenetTipi.MusteriCek:
                        sql = @"SELECT MAX(cast(CekNo as int)) AS CekNo FROM Cek WITH(NOLOCK)";
                        break;
                    case CekSenetTipi.BorcCek:
                        sql = @"SELECT MAX(cast(CekNo as int)) AS CekNo FROM BorcCek WITH(NOLOCK)";
                        break;
                    case CekSenetTipi.MusteriSenet:
                        sql = @"SELECT MAX(cast(SenetNo as int)) AS CekNo FROM Senet WITH(NOLOCK)";
                        break;
                    case CekSenetTipi.BorcSenet:
                        sql = @"SELECT MAX(cast(SenetNo as int)) AS CekNo FROM BorcSenet WITH(NOLOCK)";
                        break;
                }

                // The query has no parameters and no company or branch filter, so the maximum
                // covers every row in the chosen table.
                var dt = context.GetDataTable(sql);

                if (dt.Rows.Count > 0)
                {
                    DataRow r = dt.Rows[0];
                    // MAX over an empty table still returns one row, holding NULL.
                    // Convert.ToString turns that into "", which keeps the default.
                    if (!String.IsNullOrEmpty(Convert.ToString(r["CekNo"])))
                    {
                        // The maximum is incremented and left-padded with zeros to fifteen digits.
                        // For example, a maximum of 41 gives 42, which becomes "000000000000042".
                        yeniCekSenetNumarasi =
                            Convert.ToString(Convert.ToInt32(r["CekNo"]) + 1).PadLeft(15, '0');
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed query or conversion returns the exception instead of the default
                // number.
                return new ErrorDataResult<object>(ex);
            }

            // The number is wrapped in an anonymous object with a NewNumber property.
            return new SuccessDataResult<object>(new { NewNumber = yeniCekSenetNumarasi });
        }
        
        /// <summary>
        /// Müşteri Çek / Müşteri Senet
        /// okuması yapılacak belge tipine göre son alindibodro numarası üretip döner.
        /// </summary>
        [HttpGet]
        [Route("api/kasa/cek-senet/siradaki-alindi-bodro-numara")]
        public IDataResult<object> YeniAlindiBodroNumarasi(CekSenetTipi belgeTipi)
        {
            // This default is kept when no AlindiBodroNo maximum can be read.
            var yeniAlindiBodroNumarasi = "000000000000001";
            try
            {
                var context = new MsSQLDatabase();
                var sql = "";
                // Only MusteriCek and MusteriSenet map to a table here: Cek and Senet
                // respectively, with AlindiBodroNo cast to int.
                switch (belgeTipi)
                {
                    case CekSenetTipi.MusteriCek:
                        sql = @"SELECT MAX(cast(AlindiBodroNo as int)) AS AlindiBodroNo FROM Cek WITH(NOLOCK)";
                        break;
                    case CekSenetTipi.MusteriSenet:
                        sql = @"SELECT MAX(cast(AlindiBodroNo as int)) AS AlindiBodroNo FROM Senet WITH(NOLOCK)";
                        break;
                }

                // Like the cheque number query, this maximum spans the whole table, with no
                // company or branch filter.
                var dt = context.GetDataTable(sql);

                if (dt.Rows.Count > 0)
                {
                    DataRow r = dt.Rows[0];
                    // A NULL maximum from an empty table stringifies to "" and leaves the default
                    // in place.
                    if (!String.IsNullOrEmpty(Convert.ToString(r["AlindiBodroNo"])))
                    {
                        // The value is built the same way as the cheque number. For example, a
                        // maximum of 7 gives 8, which becomes "000000000000008".
                        yeniAlindiBodroNumarasi =
                            Convert.ToString(Convert.ToInt32(r["AlindiBodroNo"]) + 1).PadLeft(15, '0');
                    }
                }
            }
            catch (Exception ex)
            {
                return new ErrorDataResult<object>(ex);
            }

            // Here the result is returned under a newNumber property.
            return new SuccessDataResult<object>(new { newNumber = yeniAlindiBodroNumarasi });
        }
    }
}
