/*
 * Every kayitOku here takes this enum; its values follow position, otIlk 0 through otAc 4.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("D812DBDB-109B-46FF-8318-2F68AE08FB63"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TOkumaTipi")]
  public enum TOkumaTipi
  {
    otIlk,
    otSonraki,
    otOnceki,
    otSon,
    otAc
  }
}
