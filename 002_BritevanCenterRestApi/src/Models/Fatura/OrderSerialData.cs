namespace Britevan.Center.RestApi.Models.Fatura
{
    /// <summary>
    /// A serial of an order line (OrderDetailData.Serials); its class is not in the sources: empty,
    /// so the model compiles; nothing reads it.
    /// </summary>
    public class OrderSerialData
    {
    }
}
