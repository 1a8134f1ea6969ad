/*
 * Passed to IKasa.Islem as its integer: tkCariOdeme is 0 and tkBankaHareket is 5, so member order
 * must not change.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("420D212E-858F-49A3-8A70-142492E71B4D"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TKasaIslem")]
  public enum TKasaIslem
  {
    tkCariOdeme,
    tkFaturaKayit,
    tkMuhtelif,
    tkKasaTransfer,
    tkKasaIptal,
    tkBankaHareket
  }
}
