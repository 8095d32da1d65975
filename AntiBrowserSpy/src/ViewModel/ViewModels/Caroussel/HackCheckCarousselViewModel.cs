/*
 * Carousel entry that shows an advertisement image, chosen by whether German is the selected
 * language. The image path is computed in the constructor and again on every LanguageChanged
 * event. Its command opens an advertisement dialog through MessageDialogService, and its position
 * comes from the advertisement order in CarousselHelper.
 */
using System.Windows.Input;
using TorroVia.Core.Interfaces;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbDefault;
using AbLanguage;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helper;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;

namespace AntiBrowserSpy.ViewModel.ViewModels.Caroussel
{
    public class HackCheckCarousselViewModel : BaseViewModel, IBrowserCarousselViewModel
    {
        private readonly IAbLog _log;
        private readonly MessageDialogService _messageDialogService;

        private string _image;
        public int Order => CarousselHelper.GetOrderForAdvertisement();
        public string Image { get => _image; set => SetProperty(ref _image, value); }
        public ICommand ShowMoreInfosCommand { get; set; }

        public HackCheckCarousselViewModel(IAbLog log, MessageDialogService messageDialogService)
        {
             _log = log;
            _messageDialogService = messageDialogService;
            Image = GetImage();
            ShowMoreInfosCommand = new RelayCommand(ShowMoreInfos);
            // Subscribing to the application's language event makes the image follow later
            // language switches.
            AbstractApplication.Language.LanguageChanged += OnLanguageChanged;
        }

        private void OnLanguageChanged(LanguageMeta newLanguage)
        {
            Image = GetImage();
        }

        private string GetImage()
        {
            var pictureExtension = AbstractApplication.Language.IsGermanSelected ? "werbung-hak-de.png" : "werbung-hak-en.png";
            // Path into the AntiBrowserSpy assembly's resources; any language other than German
            // gets the English image.
            return $"/AntiBrowserSpy;component/Resources/Images/Advertisements/{pictureExtension}";
        }

        private void ShowMoreInfos(object obj)
        {
            _messageDialogService.ShowHackCheckAdvertisementMessage();
        }
    }
}
