/*
 * Requires implementers to expose a read-only integer Order.
 */
using TorroVia.Core.Interfaces;

namespace AntiBrowserSpy.ViewModel.ViewModels.Interfaces
{
    public interface IBrowserCarousselViewModel
    {
        int Order { get; }
    }
}
