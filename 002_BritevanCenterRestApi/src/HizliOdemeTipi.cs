namespace Britevan.Center.RestApi
{
    /// <summary>
    /// Members after Kredi take implicit values, so Acik is 2 and GiderPusulasi is 11; inserting or
    /// reordering a member shifts every later code. Plasiyer is pinned at 100, outside that run, so
    /// new sequential types can be added before it without colliding.
    /// </summary>
    public enum HizliOdemeTipi
    {
        /// <summary>
        /// Nakit odeme
        /// </summary>
        Nakit = 0,

        /// <summary>
        /// Kredi karti
        /// </summary>
        Kredi = 1,

        /// <summary>
        /// Acik/Veresiye
        /// </summary>
        Acik,

        /// <summary>
        /// Ozel Tip
        /// </summary>
        Ozel,

        /// <summary>
        /// Cek
        /// </summary>
        Cek,

        /// <summary>
        /// Senet
        /// </summary>
        Senet,

        /// <summary>
        /// Banka
        /// </summary>
        Banka,
        
        /// <summary>
        /// Borç çek
        /// </summary>
        BorcCek,

        /// <summary>
        /// Borç senet
        /// </summary>
        BorcSenet,

        /// <summary>
        /// Depolar arası transfer
        /// </summary>
        DepolarArasiTransfer,

        /// <summary>
        /// Puan
        /// </summary>
        Puan,

        /// <summary>
        /// Gider Pusulası
        /// </summary>
        GiderPusulasi,
        /// <summary>
        /// Plasiyer
        /// </summary>
        Plasiyer = 100,
    }
}
