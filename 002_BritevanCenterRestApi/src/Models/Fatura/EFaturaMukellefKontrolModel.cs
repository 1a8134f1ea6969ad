/*
 * A result shape with lowercase names: a mukellef flag plus the unvan, alias and type strings.
 */
namespace Britevan.Center.RestApi.Models.Fatura;

public class EFaturaMukellefKontrolModel
{
    public bool mukellef { get; set; }
    public string unvan { get; set; }
    public string alias { get; set; }
    public string type { get; set; }
}
