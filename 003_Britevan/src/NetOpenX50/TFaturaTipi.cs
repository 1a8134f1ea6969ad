/*
 * Nine positional values run from ft_Bos 0 through ft_YurtDisi 8; the declared order fixes each
 * integer.
 */
namespace NetOpenX50
{
  using System;
  using System.Runtime.InteropServices;

  [Guid("FC118E99-5D3B-4CAD-BC38-48D73209996D"), TypeIdentifier("184b0a14-1416-44d7-978c-decc4fc09693", "NetOpenX50.TFaturaTipi")]
  public enum TFaturaTipi
  {
    ft_Bos,
    ft_Kapali,
    ft_Acik,
    ft_Muhtelif,
    ft_Iade,
    ft_ZIade,
    ft_Ihracat,
    ft_YurtIci,
    ft_YurtDisi
  }
}
