/*
 * Carries extra invoice data keyed by FaturaId: ten free-text descriptions, e-invoice number and
 * UUID, site and cargo codes, payment fields, status, cash-register numbers and four despatch
 * party codes. Validation comes only from DataAnnotations StringLength attributes, which cap the
 * length but allow null and empty values. Numeric and id fields are mostly nullable, so an omitted
 * value stays null rather than zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Fatura
{
    public class FaturaEkModel
    {
        /// <summary>
        /// FaturaId has no Required attribute. An omitted value binds as 0, and nothing here
        /// rejects it.
        /// </summary>
        public int FaturaId { get; set; }

        /// <summary>
        /// StringLength sets a maximum only. A 251-character text fails validation, while any
        /// shorter text, an empty string or null passes.
        /// </summary>
        [StringLength(250, ErrorMessage = "EkAciklama1 250 karakter olmalıdır.")]
        public string EkAciklama1 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama2 250 karakter olmalıdır.")]
        public string EkAciklama2 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama3 250 karakter olmalıdır.")]
        public string EkAciklama3 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama4 250 karakter olmalıdır.")]
        public string EkAciklama4 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama5 250 karakter olmalıdır.")]
        public string EkAciklama5 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama6 250 karakter olmalıdır.")]
        public string EkAciklama6 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama7 250 karakter olmalıdır.")]
        public string EkAciklama7 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama8 250 karakter olmalıdır.")]
        public string EkAciklama8 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama9 250 karakter olmalıdır.")]
        public string EkAciklama9 { get; set; }

        [StringLength(250, ErrorMessage = "EkAciklama10 250 karakter olmalıdır.")]
        public string EkAciklama10 { get; set; }

        /// <summary>
        /// EFaturaNo accepts up to 16 characters. A 17-character number fails validation, and null
        /// is allowed.
        /// </summary>
        [StringLength(16, ErrorMessage = "EFaturaNo 16 karakter olmalıdır.")]
        public string EFaturaNo { get; set; }

        /// <summary>
        /// A nullable Guid, so an invoice without a UUID stays null instead of becoming Guid.Empty.
        /// </summary>
        public Guid? EFaturaUUID { get; set; }

        [StringLength(50, ErrorMessage = "InternetSiteKodu 50 karakter olmalıdır.")]
        public string InternetSiteKodu { get; set; }

        /// <summary>
        /// IsEFatura is a plain bool and defaults to false when not sent.
        /// </summary>
        public bool IsEFatura { get; set; }

        [StringLength(50, ErrorMessage = "KargoFirmaKodu 50 karakter olmalıdır.")]
        public string KargoFirmaKodu { get; set; }

        /// <summary>
        /// OdemeSekli, StatusCode and the cash-register numbers below are int? values. Missing
        /// input leaves them null rather than 0.
        /// </summary>
        public int? OdemeSekli { get; set; }

        [StringLength(250, ErrorMessage = "OdemeSekliAciklama 250 karakter olmalıdır.")]
        public string OdemeSekliAciklama { get; set; }

        public int? StatusCode { get; set; }

        /// <summary>
        /// StatusDescription has no length attribute, so any length passes validation.
        /// </summary>
        public string StatusDescription { get; set; }

        [StringLength(50, ErrorMessage = "YazarKasaSicilNo 50 karakter olmalıdır.")]
        public string YazarKasaSicilNo { get; set; }

        public int? YazarKasaZNo { get; set; }

        public int? YazarkasaBilgiFisNo { get; set; }

        /// <summary>
        /// Each of the four despatch party codes is capped at 15 characters.
        /// </summary>
        [StringLength(15, ErrorMessage = "IrsaliyeTasiyiciKodu 15 karakter olmalıdır.")]
        public string IrsaliyeTasiyiciKodu { get; set; }

        [StringLength(15, ErrorMessage = "IrsaliyeAsilAliciKodu 15 karakter olmalıdır.")]
        public string IrsaliyeAsilAliciKodu { get; set; }

        [StringLength(15, ErrorMessage = "IrsaliyeAsilSaticiKodu 15 karakter olmalıdır.")]
        public string IrsaliyeAsilSaticiKodu { get; set; }

        [StringLength(15, ErrorMessage = "IrsaliyeIslemBaslatanKodu 15 karakter olmalıdır.")]
        public string IrsaliyeIslemBaslatanKodu { get; set; }

        /// <summary>
        /// These two string properties have no length limit.
        /// </summary>
        public string YazarkasaSicilNo { get; set; }
        public string YazarkasaZNo { get; set; }
    }
}
