/*
 * Describes one bank POS setup for a company. It holds the terminal, store key, merchant and
 * password values, the installment rates as text, and flags for the default and active bank.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;
using System.Collections.Generic;

#nullable enable

public partial class PaymentIdentifications
{
    public PaymentIdentifications()
    {
        // PaymentLogs starts empty rather than null, so entries can be added at once. The property
        // stays nullable, so it may still be set to null later.
        this.PaymentLogs = new HashSet<PaymentLogs>();
    }

    public System.Guid Guid { get; set; }
    public System.Guid CompanyGuid { get; set; }
    public string? BankMemberNo { get; set; }
    public string? BankName { get; set; }
    public string? BankShorName { get; set; }
    public string? PosTerminalId { get; set; }
    public string? PosStoreKey { get; set; }
    public string? PosMerchantId { get; set; }
    public string? PosPassword { get; set; }
    public string? InstallmentRates { get; set; }
    public Nullable<int> BankBolum { get; set; }
    public bool DefaultBank { get; set; }
    public bool Active { get; set; }

    public virtual Companies? CompanyGu { get; set; }
    public virtual ICollection<PaymentLogs>? PaymentLogs { get; set; }
}
