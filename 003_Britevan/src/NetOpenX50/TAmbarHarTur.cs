/*
 * Members are numbered by position from 0, with htKonsinye as 4; inserting a member shifts every
 * later value.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("CC84DE18-6F81-4B44-9CCB-0CB6C87D4D4E"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TAmbarHarTur")]
  public enum TAmbarHarTur
  {
    htDevir,
    htDepolar,
    htUretim,
    htMuhtelif,
    htKonsinye
  }
}
