// Stand-in for the maker's CytaLin logging library (not served by any registry): the logger interface
// that the TorroVia browser models write to.
using System;

namespace CytaLin.Commons.Interfaces
{
    public interface ICytaLin
    {
        void Debug(string message, Exception exception = null);
        void Info(string message, Exception exception = null);
        void Warn(string message, Exception exception = null);
        void Error(string message, Exception exception = null);
    }
}
