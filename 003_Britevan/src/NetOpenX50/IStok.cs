/*
 * Mirrors IMuPlan member by member with the same dispatch ids. It differs only in its Guid and in
 * returning StokTemelBilgi and StokEkBilgi; the runtime forwards every call to the COM object.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [Guid("A39766CF-3234-4196-ACA3-5EEB4CC2862F"), TypeIdentifier]
  [ComImport]
  public interface IStok : IData
  {
    [DispId(0x12d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    void kayitYeni();
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x130)]
    bool kayitOku([In] TOkumaTipi OkumaTipi, [In, MarshalAs(UnmanagedType.BStr)] string Kisit = "");
    /// <summary>
    /// The returned COM interface pointer reaches callers wrapped by the runtime as StokTemelBilgi.
    /// </summary>
    [DispId(0x191), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    StokTemelBilgi TemelBilgi();
    [DispId(0x192), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    StokEkBilgi EkBilgi();
  }
}
