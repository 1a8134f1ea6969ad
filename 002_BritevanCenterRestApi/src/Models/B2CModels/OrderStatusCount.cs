/*
 * Pairs an order status code with a count, keyed by the status.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class OrderStatusCount
{
    [Key]
    public int OrderStatus { get; set; }
    public int StatusCount { get; set; }

}
