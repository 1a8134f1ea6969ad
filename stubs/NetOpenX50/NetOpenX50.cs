// Stand-in for the NetOpenX50 COM type library of the outside ERP (a Windows COM server that
// cannot be had here). It holds only the types that 003's COM views name and the library does not
// ship; none of their members is called, so they are empty.
namespace NetOpenX50
{
  public interface IData { }

  public interface StokTemelBilgi { }

  public interface StokEkBilgi { }

  public interface MuplanTemelBilgi { }

  public interface MuplanEkBilgi { }
}
