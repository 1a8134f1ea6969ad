/*
 * Values run by position, dekCari 0 through dekBanka 3; reordering changes what a passed value
 * means.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("B928FD35-F7FC-4540-B566-6E68C59D5000"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TDekontTip")]
  public enum TDekontTip
  {
    dekCari,
    dekStok,
    dekMuhasebe,
    dekBanka
  }
}
