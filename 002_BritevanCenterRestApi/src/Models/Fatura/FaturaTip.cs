namespace Britevan.Center.RestApi.Models.Fatura
{
    /// <summary>
    /// The document kind, stored as its number in Fatura.FaturaTip / Siparis.SiparisTip ('A'/'B'
    /// there mark an invoiced dispatch note or a closed order).
    /// </summary>
    public enum FaturaTip
    {
        SatisFaturasi = 1,
        AlisFaturasi = 2,
        SatisIrsaliyesi = 3,
        AlisIrsaliyesi = 4,
        MusteriSiparisi = 6,
        SaticiSiparisi = 7,
        DepolarArasiTransfer = 8,
        KapatilmisMusteriSiparisi = 102,
        KapatilmisSaticiSiparisi = 103
    }
}
