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

    /// <summary>
    /// The invoice's kind (Fatura.Tipi): closed (paid at once), open (on account), sundry
    /// customer, return.
    /// </summary>
    public enum Tipi
    {
        Kapali = 1,
        Acik = 2,
        Muhtelif = 3,
        Iade = 4
    }

    /// <summary>
    /// The e-invoice scenario (UBL-TR ProfileID).
    /// </summary>
    public enum EFaturaSeneryo
    {
        TEMELFATURA,
        TICARIFATURA,
        EARSIVFATURA
    }

    /// <summary>
    /// How an e-archive invoice reaches the customer.
    /// </summary>
    public enum EFaturaGonderimSekli
    {
        ELEKTRONIK,
        KAGIT
    }

    /// <summary>
    /// BankaHesapHareket.HareketTipi of a document's bank payment (FaturaKaydet writes 0).
    /// </summary>
    public enum HareketTipi
    {
        Giris = 0,
        Cikis = 1
    }
}
