/*
 * Declares a second COM interface over IData. It has the same kayitOku signature and dispatch id
 * 0x130 as the other record interfaces here, plus read-write properties: an int Sira, a DateTime
 * Tarih and four doubles. Members have no managed body; the runtime forwards each call to the COM
 * object found by the Guid, so member order and ids must stay as declared.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [Guid("98A50F37-541E-4E03-B5D2-5F46A708B522"), TypeIdentifier]
  [ComImport]
  public interface IKur : IData
  {
    /// <summary>
    /// Kisit is optional, and the TOkumaTipi argument goes over as its integer, so otSonraki
    /// arrives as 1.
    /// </summary>
    [DispId(0x130), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    bool kayitOku([In] TOkumaTipi OkumaTipi, [In, MarshalAs(UnmanagedType.BStr)] string Kisit = "");
    [DispId(0x191)]
    int Sira
    {
      [DispId(0x191), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x191), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x192)]
    DateTime Tarih
    {
      [DispId(0x192), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x192), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    /// <summary>
    /// DOV_ALIS through EFF_SATIS are plain doubles with consecutive ids 0x193 to 0x196; their
    /// values pass unchanged both ways, with no rounding on this side.
    /// </summary>
    [DispId(0x193)]
    double DOV_ALIS
    {
      [DispId(0x193), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x193), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x194)]
    double DOV_SATIS
    {
      [DispId(0x194), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x194), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x195)]
    double EFF_ALIS
    {
      [DispId(0x195), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x195), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x196)]
    double EFF_SATIS
    {
      [DispId(0x196), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x196), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
  }
}
