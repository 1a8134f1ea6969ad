/*
 * Reads, pages, inserts and updates customer cards behind one shared guard. Every public method
 * first runs Yetkisiz with the right it needs (read, insert or update) and returns its message
 * when it is not null. Only after that does it touch the database. Single reads and list rows both
 * come from CariIslemler.CariOku, so they have the same shape. Insert and update take their
 * columns from one helper, so they write the same fields apart from the audit stamps each adds.
 */
using Britevan.Center.RestApi.Models.Cari;
using Britevan.Center.RestApi.Models.Genel;
using Britevan.Center.RestApi.Models.Kernel;
using Britevan.Center.RestApi.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Britevan.Center.RestApi.Controllers
{
    /// <summary>
    /// The customer card operations the other controllers call in-process (FaturaController reads
    /// the document's customer, DepoController finds or saves a marketplace buyer). It has no
    /// routes: each call checks the caller's token and the "Cari Kart" right, then hands on to
    /// CariIslemler and the CariKarti table.
    /// </summary>
    public class CariController
    {
        /// <summary>
        /// Returns the text to answer with, or null when the call may go on. When TokenKontrol
        /// leaves security null, the token's own message is returned at once. So whenever this
        /// returns null, security is set and callers may read KullaniciAdi from it. Admin users
        /// skip the rights lookup; for other users, islem picks which flag of the "Cari Kart"
        /// rights is checked.
        /// </summary>
        private static string Yetkisiz(string token, Func<YetkiModel, bool> islem, out SecurityModel security)
        {
            Helper.TokenKontrol(token, out string mesaj, out security);
            if (security == null)
                return mesaj;
            if (!security.Admin)
            {
                var yetki = Helper.KullaniciYetkiKontrol(security.KullaniciId, "Cari Kart");
                if (yetki != null && !islem(yetki))
                    return Resources.Resource.YetkisizIslem;
            }
            return null;
        }

        public IDataResult<CariModel> CariOku(string token, string cariKodu)
        {
            string hata = Yetkisiz(token, y => y.ReadIslem, out _);
            if (hata != null)
                return new ErrorDataResult<CariModel>(hata);
            var cari = CariIslemler.CariOku(cariKodu);
            // CariIslemler.CariOku may return null or a model with no code; both count as not
            // found.
            return string.IsNullOrEmpty(cari?.CariKodu) ? new ErrorDataResult<CariModel>(Resources.Resource.CariKoduBulunamadi) : (IDataResult<CariModel>)new SuccessDataResult<CariModel>(cari);
        }

        public IDataResult<List<CariModel>> CariListesi(string token, FilterModel filters)
        {
            string hata = Yetkisiz(token, y => y.ReadIslem, out _);
            if (hata != null)
                return new ErrorDataResult<List<CariModel>>(hata);
            // Page is one-based: Page 3 with PageSize 20 gives @Skip 40 and @Take 20, which are
            // rows 41 to 60 in CariKodu order.
            var parameters = new Hashtable { ["@Skip"] = (filters.Page - 1) * filters.PageSize, ["@Take"] = filters.PageSize };
            string filtre = "";
            // Only entries whose Column is made of word characters are kept, because the name is
            // written into the SQL text itself; other entries, and null names, are dropped without
            // notice. A column given twice adds its condition twice, and both conditions read the
            // later value.
            foreach (var search in filters.Search.Where(s => Regex.IsMatch(s.Column ?? "", @"^\w+$")))
            {
                filtre += $" AND {search.Column} = @{search.Column}";
                parameters["@" + search.Column] = search.Value;
            }
            DataTable dt = new MsSQLDatabase().GetDataTable($"SELECT CariKodu FROM CariKarti WITH(NOLOCK) WHERE 1 = 1 {filtre} ORDER BY CariKodu OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY", parameters);
            // The query picks only the codes; each card is then read in full with one further read
            // per row. An empty page is still a success, with an empty list.
            return new SuccessDataResult<List<CariModel>>(dt.AsEnumerable().Select(r => CariIslemler.CariOku(Convert.ToString(r["CariKodu"]))).ToList());
        }

        public IResult CariKaydet(string token, CariModel cari)
        {
            string hata = Yetkisiz(token, y => y.InsertIslem, out SecurityModel security);
            if (hata != null)
                return new ErrorResult(hata);
            var data = CariKartiAlanlari(cari);
            // The code is set here and not in CariKartiAlanlari, so CariDuzelt uses it only in its
            // WHERE and never rewrites it.
            data["@CariKodu"] = cari.CariKodu;
            data["@KayitTarihi"] = DateTime.Now;
            data["@KayitYapan"] = security.KullaniciAdi;
            data["@SirketKodu"] = -1;
            data["@SubeKodu"] = -1;
            return new MsSQLDatabase().Insert(security, "CariKarti", data) > 0 ? (IResult)new SuccessResult(Resources.Resource.KayitBasarili) : new ErrorResult(Resources.Resource.KayitBeklenmeyenHata);
        }

        public IResult CariDuzelt(string token, CariModel cari)
        {
            string hata = Yetkisiz(token, y => y.UpdateIslem, out SecurityModel security);
            if (hata != null)
                return new ErrorResult(hata);
            var data = CariKartiAlanlari(cari);
            data["@DuzeltmeTarihi"] = DateTime.Now;
            data["@DuzeltmeYapan"] = security.KullaniciAdi;
            // The row is matched on CariKodu alone; an unknown code updates nothing and returns
            // the generic update error. The creation stamp columns are not in the set, so they
            // keep their values.
            return new MsSQLDatabase().Update("CariKarti", data, new Hashtable { ["@CariKodu"] = cari.CariKodu }) > 0 ? (IResult)new SuccessResult(Resources.Resource.DuzeltmeBasarili) : new ErrorResult(Resources.Resource.DuzeltmeBeklenmeyenHata);
        }

        /// <summary>
        /// The card's columns as FaturaKaydet writes a new customer.
        /// </summary>
        private static Hashtable CariKartiAlanlari(CariModel cari) => new Hashtable
        {
            ["@CariIsim"] = cari.CariIsim, ["@CariTelefon"] = cari.CariTelefon, ["@CariIl"] = cari.CariIl, ["@CariIlce"] = cari.CariIlce,
            ["@UlkeKodu"] = cari.UlkeKodu, ["@CariTipi"] = cari.CariTipi, ["@GrupKodu"] = cari.GrupKodu, ["@Kod1"] = cari.Kod1,
            ["@Kod2"] = cari.Kod2, ["@Kod3"] = cari.Kod3, ["@Kod4"] = cari.Kod4, ["@Kod5"] = cari.Kod5, ["@CariAdres"] = cari.CariAdres,
            ["@VergiDairesi"] = cari.VergiDairesi, ["@VergiNumarasi"] = cari.VergiNumarasi, ["@TcKimlikNo"] = cari.TcKimlikNo, ["@Faks"] = cari.Faks,
            ["@IskontoOrani"] = cari.IskontoOrani, ["@VadeGunu"] = cari.VadeGunu, ["@Acik1"] = cari.Acik1, ["@Acik2"] = cari.Acik2, ["@Acik3"] = cari.Acik3,
            ["@Email"] = cari.Email, ["@PlasiyerKodu"] = cari.PlasiyerKodu, ["@Web"] = cari.Web, ["@FiyatKodu"] = cari.FiyatKodu,
            ["@SatisFiyatAlani"] = cari.SatisFiyatAlani, ["@Aktif"] = cari.Aktif, ["@DovizliCari"] = cari.DovizliCari
        };
    }
}
