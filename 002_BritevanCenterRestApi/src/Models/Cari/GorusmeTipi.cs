namespace Britevan.Center.RestApi.Models.Cari
{
    /// <summary>
    /// The kind of meeting a customer note records (CariNotlarModel.GorusmeTipi); its members are
    /// not in the sources, so a value arrives as its number.
    /// </summary>
    public enum GorusmeTipi
    {
    }
}
