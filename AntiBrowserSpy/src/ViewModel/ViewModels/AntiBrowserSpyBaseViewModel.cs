/*
 * Base view model that holds a logger and a message hub for derived view models. The shorter
 * constructors pass null for whichever service is left out.
 */
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public abstract class AntiBrowserSpyBaseViewModel : BaseViewModel
    {
        protected IAbLog Log { get; }
        protected IMessageHub MessageHub { get; }

        protected AntiBrowserSpyBaseViewModel(IAbLog log, IMessageHub messageHub)
        {
            Log = log;
            MessageHub = messageHub;
        }

        /// <summary>
        /// Built this way, both Log and MessageHub are null, so a derived class must not use them.
        /// </summary>
        protected AntiBrowserSpyBaseViewModel() : this(null, null)
        {
        }

        protected AntiBrowserSpyBaseViewModel(IMessageHub messageHub) : this(null, messageHub)
        {
        }

        protected AntiBrowserSpyBaseViewModel(IAbLog log) : this(log, null)
        {
        }
    }
}
