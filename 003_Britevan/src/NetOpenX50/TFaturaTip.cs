/*
 * Nineteen members are numbered by position from 0, so ftAmbarG is 8 and ftSProforma is 18;
 * inserting a member before any existing one changes every later value sent.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("2AD34B59-1D15-4CF6-B71C-98519E58B6F5"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TFaturaTip")]
  public enum TFaturaTip
  {
    ftSFat,
    ftAFat,
    ftSIrs,
    ftAIrs,
    ftDepo,
    ftLokalDepo,
    ftASip,
    ftSSip,
    ftAmbarG,
    ftAmbarC,
    ftSSIrs,
    ftSAIrs,
    ftAlTalep,
    ftAlTeklif,
    ftSatTalep,
    ftSatTeklif,
    ftSPSIrs,
    ftSPAIrs,
    ftSProforma
  }
}
