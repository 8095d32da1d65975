/*
 * Content for an advertisement dialog that shows a fixed discounted price next to the regular
 * price from application settings. Its buy command records a local telemetry event and then opens
 * the advertisement address through the shell.
 */
using System.Diagnostics;
using System.Windows.Input;
using AlbeLix.Commands;
using AbTelemetry;
using AntiBrowserSpy.Properties;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class HackCheckAdvertisementViewModel : MessageContentViewModelBase
    {
        private const string _url = "https://go.vendor.example/ad-abs-cross-hac-w";

        public double DiscountedPrice => 23.90;

        public double RegularPrice => Settings.Default.Price;

        public HackCheckAdvertisementViewModel()
        {
            BuyNowCommand = new RelayCommand(BuyNow);
        }

        public ICommand BuyNowCommand { get; }

        private static void BuyNow(object obj)
        {
            AbTelemetryFacade.AddLocalEventTelemetry("advertisement", "hackcheck_buy_button_clicked");
            Process.Start(new ProcessStartInfo(_url) { UseShellExecute = true });
        }
    }
}
