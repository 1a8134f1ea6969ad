/*
 * Values run by position, ebtArsiv 0 through ebtEMust 3; moving a member changes the integer that
 * is sent.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("2C2CBCE3-E5EA-461C-80B6-2B552CA17375"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TEBelgeTip")]
  public enum TEBelgeTip
  {
    ebtArsiv,
    ebtEFatura,
    ebtEIrs,
    ebtEMust
  }
}
