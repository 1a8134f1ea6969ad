/*
 * Groups the integer codes for platforms, carriers, order statuses and invoice settings as enums
 * nested in ConnectEnums. AllPlatformEnum joins three ranges that are also split into their own
 * enums with the same names and values: 1–8 in PazaryerleriEnum, 100–105 in WebSitesiEnum and
 * 300–303 in DigerPlatformEnum. A value cast from one of those into AllPlatformEnum therefore
 * keeps its meaning. KargoEnum uses 200–205, which no AllPlatformEnum member takes. The status
 * enums carry System.ComponentModel Description attributes with Turkish display text.
 */
using System.ComponentModel;

namespace Britevan.Center.RestApi.Models.Connect
{
    /// <summary>
    /// Serves only as a container, so outside code must name the nested enums as
    /// ConnectEnums.AllPlatformEnum and so on.
    /// </summary>
    public class ConnectEnums
    {
        /// <summary>
        /// Values are explicit and grouped by hundreds, so a member added to one of the split enums
        /// needs the same name and value here for casts between the two to line up.
        /// </summary>
        public enum AllPlatformEnum
        {
            Trendyol = 1,
            Hepsiburada = 2,
            Amazon = 3,
            N11 = 4,
            Ciceksepeti = 5,
            Morhipo = 6,
            Pazarama = 7,
            Eptt = 8,

            //Web Siteleri
            Tija = 100,
            Shopify = 101,
            TSoft = 102,
            IdeaSoft = 103,
            WooCommerce = 104,
            Ikas = 105,


            //Diğer Platformlar
            CallCenter = 300,
            Bayii = 301,
            Magaza = 302,
            Merkez = 303,
        }

        /// <summary>
        /// Mirrors the 1–8 block of AllPlatformEnum; for example,
        /// (AllPlatformEnum)(int)PazaryerleriEnum.Pazarama is AllPlatformEnum.Pazarama, value 7.
        /// </summary>
        public enum PazaryerleriEnum
        {
            Trendyol = 1,
            Hepsiburada = 2,
            Amazon = 3,
            N11 = 4,
            Ciceksepeti = 5,
            Morhipo = 6,
            Pazarama = 7,
            Eptt = 8
        }

        public enum WebSitesiEnum
        {

            Tija = 100,
            Shopify = 101,
            TSoft = 102,
            IdeaSoft = 103,
            WooCommerce = 104,
            Ikas = 105
        }

        public enum DigerPlatformEnum
        {
            CallCenter = 300, 
            Bayii = 301, 
            Magaza = 302,
            Merkez = 303,
        }

        /// <summary>
        /// Has no explicit values, so the members number from 0: Pazaryeri 0, Websitesi 1, Kargo 2
        /// and Diger 3, and reordering them changes those numbers.
        /// </summary>
        public enum ApiBaglantiEnum
        {
            Pazaryeri,
            Websitesi,
            Kargo,
            Diger
        }

        /// <summary>
        /// Values run from 0 to 7 without gaps, and Open, at 0, is what an unset field of this type
        /// holds.
        /// </summary>
        public enum HepsiburadaStatus
        {
            [Description("Yeni Sipariş")] Open = 0, // Yeni Sipariş
            [Description("Paketlendi")] Packaged = 1, // Paketlendi
            [Description("Satıcı İptal Etti")] CancelledByMerchant = 2, // Satıcı İptal Etti
            [Description("Teslim Edildi")] Delivered = 3, // Teslim Edildi
            [Description("Kargoda")] InTransit = 4, // Kargoda
            [Description("Talep Açılmış")] ClaimCreated = 5, // Talep Açılmış
            [Description("Müşteri İptal Etti")] CancelledByCustomer = 6, // Müşteri İptal Etti
            [Description("SAP İptal Etti")] CancelledBySap = 7, // SAP İptal Etti
        }

        /// <summary>
        /// Members are listed out of numeric order and values 0, 1, 2, 4, 15 and 17 are not used;
        /// casting such an int still yields an enum value, but it matches no member and has no
        /// Description.
        /// </summary>
        public enum PazaramaStatus
        {
            [Description("Siparişiniz Alındı")] SiparisinizAlindi = 3,
            [Description("Siparişiniz İptal Edildi")] IptalEdildi = 6,
            [Description("Siparişiniz Hazırlanıyor")] SiparisinizHazirlaniyor = 12,
            [Description("İptal Süreci Başlatıldı")] IptalSureciBaslatildi = 18,
            [Description("Tedarik Edilemedi")] TedarikEdilemedi = 13,
            [Description("Siparişiniz Kargoya Verildi")] SiparisinizKargoyaVerildi = 5,
            [Description("Siparişiniz Mağazada")] SiparisinizMagazada = 16,
            [Description("Siparişiniz Teslimat Noktasında")] SiparisinizTeslimatNoktasinda = 19,
            [Description("Teslim Edildi")] TeslimEdildi = 11,
            [Description("Teslim Edilemedi")] TeslimEdilemedi = 14,
            [Description("İade Süreci Başlatıldı")] IadeSureciBaslatildi = 7,
            [Description("İade Onaylandı")] IadeOnaylandi = 8,
            [Description("İade Reddedildi")] IadeReddedildi = 9,
            [Description("İade Edildi")] IadeEdildi = 10
        }

        /// <summary>
        /// All is 0, which is also the value of an unset StatusEnum field.
        /// </summary>
        public enum StatusEnum
        {
            All = 0,
            Waiting = 1,
            New = 2,
            Canceled = 3,
            Invalid = 4,
            Completed = 5,
            Error = 6,
            Approved = 7,
            Shipped = 8,
            Return = 9,
            Ready = 10,
        }

        /// <summary>
        /// Values run from 0 to 10 in order, so Created is what an unset field of this type holds.
        /// </summary>
        public enum TrendyolStatus
        {
            [Description("Yeni Sipariş")] Created = 0,
            [Description("Toplanıyor")] Picking = 1,
            [Description("Faturalandı")] Invoiced = 2,
            [Description("Gönderildi")] Shipped = 3,
            [Description("İptal Edildi")] Cancelled = 4,
            [Description("Teslim Edildi")] Delivered = 5,
            [Description("Teslim Edilemedi")] UnDelivered = 6,
            [Description("İade")] Returned = 7,
            [Description("Yeni Paket Oluşturuldu")] Repack = 8,
            [Description("Paket İptal Edildi")] UnPacked = 9,
            [Description("Tedarik Edilemedi")] UnSupplied = 10,
        }

        public enum KargoEnum
        {
            Yurtici = 200,
            Aras = 201,
            Surat = 202,
            Mng = 203,
            Ptt = 204,
            Sendeo = 205
        }

        /// <summary>
        /// Values are explicit from 0 to 6, and EFatura, at 0, is the default for an unset field.
        /// </summary>
        public enum FaturaSeriEnum
        {
            EFatura = 0, // e faturadaki kullanılacak seri
            EArsiv = 1, // e arşivdeki kullanılacak seri
            EIrsaliye = 2, // e irsaliye için kullanılacak seri
            Dat = 3,
            Normal = 4,
            SatisIrsaliyesi = 5,
            DepolarArasiTransfer = 6
        }

        /// <summary>
        /// FaturaAciklama is 0, and each AciklamaN has the value N, so (int)Aciklama7 is 7 and the
        /// largest value is 16.
        /// </summary>
        public enum FaturaAciklamaEnum
        {
            FaturaAciklama = 0,
            Aciklama1 = 1,
            Aciklama2 = 2,
            Aciklama3 = 3,
            Aciklama4 = 4,
            Aciklama5 = 5,
            Aciklama6 = 6,
            Aciklama7 = 7,
            Aciklama8 = 8,
            Aciklama9 = 9,
            Aciklama10 = 10,
            Aciklama11 = 11,
            Aciklama12 = 12,
            Aciklama13 = 13,
            Aciklama14 = 14,
            Aciklama15 = 15,
            Aciklama16 = 16,
        }
    }
}
