namespace Britevan.Center.RestApi.Models.Fatura
{
    // Parts of the integrator's invoice document (Invoices, FaturaModel.cs) that the first commit
    // names but does not hold. Nothing in the program builds or reads an Invoices document, so
    // each part has only the shape its siblings show: a party like the recipient, an
    // identification like the recipient's, an amount as currency and value.

    public class InvoicesInvoiceSenderInfo : InvoicesInvoiceReceipentInfo { }

    public class InvoicesInvoiceReceipentInfoAgentParty
    {
        public InvoicesInvoiceReceipentInfoIdentifications Identifications { get; set; }
    }

    public class InvoicesInvoiceECommerceInfoShipperInfoIdentification : InvoicesInvoiceReceipentInfoIdentificationsIdentification { }

    public class InvoicesInvoiceAllowanceChargeChargeAmount
    {
        public string CurrencyId { get; set; }
        public decimal Value { get; set; }
    }

    public class InvoicesInvoiceAllowanceChargeBaseAmount : InvoicesInvoiceAllowanceChargeChargeAmount { }

    public class InvoicesInvoiceInvoiceInfo { }

    public class Line { }

    public class InvoicesInvoiceTaxes { }

    public class InvoicesInvoiceInvoiceTotals { }

    public class InvoicesInvoiceOptions { }
}
