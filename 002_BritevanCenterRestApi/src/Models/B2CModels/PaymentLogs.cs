/*
 * Logs one payment attempt against a PaymentIdentifications entry: order number, success and
 * failure URLs, request and response times, the bank's reply fields, amount, installment count,
 * and card holder, number, expiry and type.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class PaymentLogs
{
    public System.Guid Guid { get; set; }
    public System.Guid PaymentGuid { get; set; }
    public string OrderNo { get; set; }
    public string SuccessUrl { get; set; }
    public string FailureUrl { get; set; }
    /// <summary>
    /// Both times are nullable, so a row can be saved with either one unset.
    /// </summary>
    public Nullable<System.DateTime> RequestTime { get; set; }
    public Nullable<System.DateTime> ResponseTime { get; set; }
    public string ResponseStatus { get; set; }
    public string TransId { get; set; }
    public string AuthCode { get; set; }
    public Nullable<int> MdStatus { get; set; }
    public string HostRefNum { get; set; }
    public string ErrorMessage { get; set; }
    public int PaymentType { get; set; }
    public bool Viewed { get; set; }
    public decimal Amount { get; set; }
    public int Installment { get; set; }
    public string CardNameSurname { get; set; }
    public string CardNumber { get; set; }
    public Nullable<int> CardYear { get; set; }
    public Nullable<int> CardMonth { get; set; }
    public string CardProgram { get; set; }
    public string CardType { get; set; }
    public bool Redirect { get; set; }

    /// <summary>
    /// Holds the related PaymentIdentifications object; nothing in this class keeps it in step with
    /// PaymentGuid.
    /// </summary>
    public virtual PaymentIdentifications PaymentGu { get; set; }
}
