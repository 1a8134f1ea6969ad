/*
 * Records an invoice for an order: FaturaNo, Uuid, a status code with its description, a document
 * type and Bayi, tied to the order through OrderGuid and OrderGu.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class Invoices
{
    [Required(ErrorMessage = "Guid boş geçilemez...")]
    public Guid Guid { get; set; }

    [Required(ErrorMessage = "OrderGuid boş geçilemez...")]
    public Guid OrderGuid { get; set; }

    public string FaturaNo { get; set; }

    public string Uuid { get; set; }

    public int StatusCode { get; set; }

    public string StatusDescription { get; set; }

    public int DocumentType { get; set; }

    public string Bayi { get; set; }

    public virtual Orders OrderGu { get; set; }
}
