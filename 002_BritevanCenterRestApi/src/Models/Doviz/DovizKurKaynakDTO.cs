/*
 * A minimal lookup pair made of an int Id and a Kaynak string.
 */
namespace Britevan.Center.RestApi.Models.Doviz;

public class DovizKurKaynakDTO
{
    public int Id { get; set; }

    public string Kaynak { get; set; }
}
