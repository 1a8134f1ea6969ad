/*
 * Three positional values, intnaeWindows 0, intnaeWEB 1 and intnaeConsole 2; TypeIdentifier lets
 * an equal declaration elsewhere count as the same type.
 */
namespace NetsisVCL_3_0
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("AFC9907B-1B4E-473A-AE10-C7E1429E1980"), TypeIdentifier("77a3d54c-e8b1-4c73-97bf-ea512c7b625b", "NetsisVCL_3_0.TIntNetsisAppEnv")]
  public enum TIntNetsisAppEnv
  {
    intnaeWindows,
    intnaeWEB,
    intnaeConsole
  }
}
