/*
 * Three positional values, ebInbox 0, ebOutbox 1 and ebAll 2, are passed as these integers.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("BFEDB8CB-49D8-463C-AC1E-1EA3E5B285B8"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TEBelgeBoxType")]
  public enum TEBelgeBoxType
  {
    ebInbox,
    ebOutbox,
    ebAll
  }
}
