/*
 * Four values run by position, ttNakit 0 to ttMSen 3; reordering changes the integer each name
 * carries.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("1DD46D82-A3EA-463C-B4C1-D3240CCACF3D"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TTahsilatTipi")]
  public enum TTahsilatTipi
  {
    ttNakit,
    ttKrediKarti,
    ttMCek,
    ttMSen
  }
}
