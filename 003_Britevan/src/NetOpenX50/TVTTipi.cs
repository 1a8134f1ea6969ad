/*
 * Values follow position, vtMSSQL 0 and vtAS400 3; vtReserved holds 1, so removing it would shift
 * vtOracle and vtAS400 down.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("FAFD95A7-4246-4D15-B94B-28CB22D89895"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TVTTipi")]
  public enum TVTTipi
  {
    vtMSSQL,
    vtReserved,
    vtOracle,
    vtAS400
  }
}
