/*
 * Declares a COM interface over IData. kayitYeni and kayitOku go straight to the COM object, while
 * TemelBilgi and EkBilgi return further COM interfaces, MuplanTemelBilgi and MuplanEkBilgi.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [TypeIdentifier, Guid("3FBB1D65-EBA9-4E43-A336-AC1C6FC423C9")]
  [ComImport]
  public interface IMuPlan : IData
  {
    [DispId(0x12d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    void kayitYeni();
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x130)]
    bool kayitOku([In] TOkumaTipi OkumaTipi, [In, MarshalAs(UnmanagedType.BStr)] string Kisit = "");
    /// <summary>
    /// UnmanagedType.Interface returns an interface pointer that the runtime wraps before handing
    /// it back to the caller.
    /// </summary>
    [DispId(0x191), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    MuplanTemelBilgi TemelBilgi();
    [DispId(0x192), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    MuplanEkBilgi EkBilgi();
  }
}
