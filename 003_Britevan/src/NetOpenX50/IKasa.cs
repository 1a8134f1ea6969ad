/*
 * Gives managed code typed access to a COM object through members that have no managed body.
 * kayitOku takes a TOkumaTipi value and an optional string, and Islem takes a TKasaIslem value;
 * both return bool. Every other member is a read-write property. The runtime forwards each call to
 * the COM object, turning strings into BSTRs and DateTime values into OLE Automation dates. It
 * finds each member by this interface's Guid, member order and dispatch ids, so reordering members
 * or changing an id changes which native member a call reaches.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// The Guid is the interface id the runtime requests from the COM object. With ComImport and
  /// TypeIdentifier, an interface declared in another assembly with the same Guid counts as the
  /// same type, so objects can pass between the two declarations without casts failing.
  /// </summary>
  [Guid("1DBEC6AD-CF76-4CE5-B6E8-BE8D946E6BF0"), TypeIdentifier]
  [ComImport]
  public interface IKasa : IData
  {
    /// <summary>
    /// MethodImplOptions.InternalCall with MethodCodeType.Runtime marks the body as supplied by the
    /// runtime, which makes the call on the COM object. Callers may omit Kisit, and the declared
    /// default is sent instead. The enum argument goes over as its integer, so otSon arrives as 3.
    /// </summary>
    [DispId(0x130), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    bool kayitOku([In] TOkumaTipi OkumaTipi, [In, MarshalAs(UnmanagedType.BStr)] string Kisit = "");
    /// <summary>
    /// The same DispId sits on the property and on both of its accessors, so change all three
    /// together; a mismatch would give the getter and setter different dispatch ids.
    /// </summary>
    [DispId(0x191)]
    string KsMas_Kod
    {
      // The getter's BSTR result becomes a managed string, and [param: In] on the setter sends the
      // value one way only, to the COM object.
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x191), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x191), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    /// <summary>
    /// Tarih has no MarshalAs, so DateTime uses the default COM conversion to an OLE Automation
    /// date in both directions.
    /// </summary>
    [DispId(0x192)]
    DateTime Tarih
    {
      [DispId(0x192), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x192), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x193)]
    string Fisno
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x193), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x193), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x194)]
    string IO
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x194), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x194), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x195)]
    string Aciklama
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x195), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x195), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x196)]
    string Tip
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x196), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x196), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    /// <summary>
    /// Tutar is a plain double passed by value both ways; no rounding or currency type is applied
    /// on this side.
    /// </summary>
    [DispId(0x197)]
    double Tutar
    {
      [DispId(0x197), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x197), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    /// <summary>
    /// Dispatch ids need not be consecutive: 0x198 is skipped between Tutar and Kod. Ids are also
    /// looked up per interface, so 0x191 means KsMas_Kod here but a different member in the other
    /// interfaces.
    /// </summary>
    [DispId(0x199)]
    string Kod
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x199), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x199), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x19c)]
    string Plasiyer_Kodu
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x19c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x19c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1a4)]
    double Kdv_Oran
    {
      [DispId(0x1a4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In]
      [DispId(0x1a4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1a5)]
    string Kdv_Dahil
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1a5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1a5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1a6)]
    string Yedek1
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1a6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1a6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1b0)]
    string Proje_Kodu
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1b0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1b0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    /// <summary>
    /// Islem sits between properties, and its position counts toward the member order the runtime
    /// relies on. TKasaIslem is sent as its integer, so tkKasaTransfer arrives as 3, and reordering
    /// that enum changes the requested operation.
    /// </summary>
    [DispId(0x1a2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    bool Islem([In] TKasaIslem IslemTipi);
    [DispId(0x1bc)]
    string Entegrefkey
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1bc), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1bc), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1c0)]
    string ReferansKodu
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1c0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1c0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1c4)]
    string CariHareketAciklama
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1c4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1c4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
    [DispId(0x1cd)]
    string BelgeTuru
    {
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1cd), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
      [param: In, MarshalAs(UnmanagedType.BStr)]
      [DispId(0x1cd), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      set;
    }
  }
}
