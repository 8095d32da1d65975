// Stand-in for the maker's AbLog library (not served by any registry): the application logger
// interface. It is an ICytaLin, so the programs hand it to the TorroVia browser models.
using CytaLin.Commons.Interfaces;

namespace AbLog.Commons.Interfaces
{
    public interface IAbLog : ICytaLin
    {
    }
}
