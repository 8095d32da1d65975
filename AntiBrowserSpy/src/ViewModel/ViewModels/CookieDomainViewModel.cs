/*
 * Wraps one cookie domain name, fixed at construction, with a selection flag that raises change
 * notifications. The name is what selections are restored by and what is saved for protected
 * domains.
 */
namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class CookieDomainViewModel : AntiBrowserSpyBaseViewModel
    {
        #region Fields
        
        private bool _isSelected;
        #endregion

        #region Properties

        public string Name { get; }
        
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value, nameof(IsSelected));
        }

        #endregion

        #region Constructor

        public CookieDomainViewModel(string name)
        {
            Name = name;
        }
        
        #endregion
    }
}
