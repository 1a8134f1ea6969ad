/*
 * Request and response shapes for a batch of orders keyed by SiparisNo and CariKodu.
 * MusteriSiparisIrsaliyeFaturaModel carries the document type to create, an optional series, a
 * depot code, an e-document flag and the list of order and account pairs.
 * TopluSipIrsaliyeFaturaResponseModel reports the result for one order and nests an
 * EBelgeResponseModel. The Order classes form a separate list and detail shape, in which detail
 * rows hold serial data.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Fatura
{
    public class MusteriSiparisIrsaliyeFaturaModel
    {
        [Required(ErrorMessage = "OlusacakBelgeTipi boş geçilemez...")]
        public FaturaTip OlusacakBelgeTipi { get; set; }

        /// <summary>
        /// Carries no validation attribute, so a null or empty series passes model validation.
        /// </summary>
        public string OlusacakBelgeSeri { get; set; }
        /// <summary>
        /// A short, so a depot code above 32767 cannot be stored.
        /// </summary>
        public short DepoKodu { get; set; }
        public bool EFaturaOlussunMu { get; set; }

        /// <summary>
        /// Required rejects a null list, but an empty list still passes, because for non-string
        /// values the attribute checks only for null.
        /// </summary>
        [Required(ErrorMessage = "Siparisler boş geçilemez...")]
        public List<MusteriSiparisNoCari> Siparisler { get; set; }
    }

    public class MusteriSiparisNoCari
    {
        /// <summary>
        /// A value of 16 or more characters fails validation, and Required also rejects null and,
        /// by default, empty or whitespace-only strings; the same rules apply to CariKodu.
        /// </summary>
        [Required(ErrorMessage = "SiparisNo boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Sipariş No max. 15 karakter olmalıdır.")]
        public string SiparisNo { get; set; }

        [Required(ErrorMessage = "CariKodu boş geçilemez...")]
        [StringLength(15, ErrorMessage = "Cari kodu max. 15 karakter olmalıdır.")]
        public string CariKodu { get; set; }
    }

    /// <summary>
    /// Each OrderDetailData row nests its own list of OrderSerialData, and both lists start null.
    /// </summary>
    public class OrderDetailModel
    {
        public int Id { get; set; }
        public string OrderName { get; set; }
        public System.DateTime OrderDate { get; set; }
        public decimal OrderAmount { get; set; }
        public List<OrderDetailData> OrderData { get; set; }
    }


    public class OrderDetailData
    {
        public int RowId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public List<OrderSerialData> Serials { get; set; }
    }

    /// <summary>
    /// Has the same header fields as OrderDetailModel plus ReferenceId, but no nested rows.
    /// </summary>
    public class OrderListModel
    {
        public int Id { get; set; }
        public string OrderName { get; set; }
        public System.DateTime OrderDate { get; set; }
        public decimal OrderAmount { get; set; }
        public string ReferenceId { get; set; }

    }

    /// <summary>
    /// Holds one result per order: Status and Mesaj give the outcome, YeniBelgeNo holds the new
    /// document number, and EBelgeSonuc stays null unless assigned.
    /// </summary>
    public class TopluSipIrsaliyeFaturaResponseModel
    {
        public bool Status { get; set; }
        public string SiparisNo { get; set; }
        public string CariKodu { get; set; }
        public FaturaTip FaturaTip { get; set; }
        public string YeniBelgeNo { get; set; }
        public string Mesaj { get; set; }
        public EBelgeResponseModel EBelgeSonuc { get; set; }
    }

    public class EBelgeResponseModel
    {
        public bool Status { get; set; }
        public string? Mesaj { get; set; }
    }
}
