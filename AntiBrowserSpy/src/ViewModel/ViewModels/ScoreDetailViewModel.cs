/*
 * One row of a score breakdown: a value reached out of a ratio, a translated title and a command
 * for opening details.
 */
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using System;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class ScoreDetailViewModel : BaseViewModel
    {
        private readonly ILanguage _language;
        private int _value;
        private int _ratio;
        private string _title;
        public int Value { get => _value; set => SetProperty(ref _value, value); }
        public int Ratio { get => _ratio; set => SetProperty(ref _ratio, value); }
        /// <summary>
        /// The setter stores the translation key, and the getter translates it on every read.
        /// </summary>
        public string Title { get => _language.GetTranslation(_title); set => SetProperty(ref _title, value); }
        /// <summary>
        /// Computed on each read. For example, Value 3 with Ratio 3 is optimized, while 2 with 3 is
        /// not.
        /// </summary>
        public bool IsOptimized => Value == Ratio;
        public ICommand GoToDetailsCommand { get; }

        public ScoreDetailViewModel(ILanguage language, int value, int ratio, string title, Action<object> goToDetailsAction)
        {
            _language = language;
            Value = value;
            Ratio = ratio;
            Title = title;
            GoToDetailsCommand = new RelayCommand(goToDetailsAction);
        }
    }
}
