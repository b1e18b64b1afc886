using System;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Localization;
using performance.Services;
using performance.Views;
using performance.Views.Login;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace performance.ViewModels
{
    /// <summary>
    /// The PIN keypad: five digits fill the five dots, "x" deletes one, and the fifth digit asks
    /// the web API whether the PIN belongs to the signed-in e-mail.
    /// </summary>
    public class PinPagenViewModel : BaseViewModel
    {
        public const int PinLength = 5;
        const string EmptyDot = "pinDotEmpty";
        const string FilledDot = "pinDotFilled";

        string _pin = string.Empty;
        bool _messageShown;
        Command<string> _numberCommand;

        public event Action<string> TapOnNumber;

        public string Pin => _pin;

        public ImageSource Circle1 => Dot(1);
        public ImageSource Circle2 => Dot(2);
        public ImageSource Circle3 => Dot(3);
        public ImageSource Circle4 => Dot(4);
        public ImageSource Circle5 => Dot(5);

        /// <summary>
        /// The key's text comes as the parameter: a digit, "x" or "*" (which only animates).
        /// </summary>
        public Command<string> OnNumberCommand => _numberCommand ?? (_numberCommand = new Command<string>(async key => await ExecuteNumberCommand(key)));

        /// <summary>
        /// The instruction popup is shown the first time the page appears, queued after the
        /// login's busy overlay has gone.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            if (_messageShown)
                return;

            _messageShown = true;
            Device.BeginInvokeOnMainThread(async () => await App.AppNavigation.PushPopupAsync(new PinMessagePopupPage()));
        }

        ImageSource Dot(int position) => _pin.Length >= position ? FilledDot : EmptyDot;

        void SetPin(string pin)
        {
            _pin = pin;
            OnPropertyChanged(nameof(Pin));
            for (int i = 1; i <= PinLength; i++)
                OnPropertyChanged("Circle" + i);
        }

        public async Task ExecuteNumberCommand(string key)
        {
            if (IsBusy)
                return;

            TapOnNumber?.Invoke(key);

            if (key == "x")
            {
                if (_pin.Length > 0)
                    SetPin(_pin.Substring(0, _pin.Length - 1));
                return;
            }

            if (key == null || key.Length != 1 || !char.IsDigit(key[0]) || _pin.Length >= PinLength)
                return;

            SetPin(_pin + key);
            if (_pin.Length == PinLength)
                await ValidatePinAsync();
        }

        async Task ValidatePinAsync()
        {
            IsBusy = true;
            var (isValid, _, error) = await SessionManager.Instance.ValidatePin(AppMobileSettings.UserEmail, _pin);
            IsBusy = false;

            if (isValid)
            {
                AppMobileSettings.IsLogIn = true;
                await NavigationPageHelper.Instance.PushAsync(new HomePage(), true, false);
                return;
            }

            SetPin(string.Empty);
            string message = error?.Errors?.FirstOrDefault()?.Message;
            if (string.IsNullOrWhiteSpace(message))
                message = "PIN incorrecto, intenta de nuevo.";

            await Application.Current.MainPage.DisplayAlert(AppResources.GrupoDorvafenName, message, "Ok");
        }
    }
}
