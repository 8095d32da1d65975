/*
 * Carousel entry for the MsEdgeLegacy browser type, titled with the enum name and ordered by
 * CarousselHelper. Its command launches a fixed install page for the newer browser as a process
 * and logs any failure.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helper;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;
using Caliburn.Micro;

namespace AntiBrowserSpy.ViewModel.ViewModels.Caroussel
{
    public class OldMSEdgeCarousselViewModel : BaseViewModel, IBrowserCarousselViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IAbLog _log;
        public string Title => BrowserType.MsEdgeLegacy.ToString();
        public int Order => CarousselHelper.GetOrderForBrowserType(BrowserType.MsEdgeLegacy);
        public ICommand InstallNewEdgeCommand { get; set; }

        private readonly string _msEdgeInstallUrl = "https://www.microsoft.com/edge?form=MA13DE&OCID=MA13DE";

        public OldMSEdgeCarousselViewModel(IEventAggregator eventAggregator, IAbLog log)
        {
            _eventAggregator = eventAggregator;
            _log = log;
            InstallNewEdgeCommand = new RelayCommand(InstallNewEdge);
        }

        /// <summary>
        /// Any exception from starting the process is caught and logged together with the Title;
        /// the null-conditional call skips logging when no logger was given.
        /// </summary>
        private void InstallNewEdge(object obj)
        {
            try
            {
                Process.Start(_msEdgeInstallUrl);
            }
            catch (Exception ex)
            {
                _log?.Error("Error while starting process for installing new " + Title, ex);
            }
        }
    }
}
