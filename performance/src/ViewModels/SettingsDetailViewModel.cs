/*
 * Loads the legal text for one SettingOption, either terms and conditions or the privacy notice,
 * and exposes it as an HTML paragraph for the page to bind. The constructor stores the option and
 * starts LoadDataAsync, and the reload command runs the same method again. LoadDataAsync checks
 * connectivity, asks SessionManager for the legal items and keeps the item whose Id matches the
 * option. When the text cannot be shown, it raises an error flag and picks a message. Each setter
 * raises a change notification only when the value really differs.
 */
using Plugin.Settings;
using performance.Helpers;
using performance.Interfaces;
using performance.Models;
using performance.Services;
using performance.Views.Settings;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace performance.ViewModels
{
    public class SettingsDetailViewModel : BaseViewModel
    {
        #region Varibales

        private SettingOption _settingOption;

        private string _contentStr;

        private string _errorTextMessage = "";

        private string _subtitle;

        #endregion

        /// <summary>
        /// Inicializamos las variables
        /// </summary>
        public SettingsDetailViewModel(SettingOption option)
        {
            // The option must be stored before the load starts, because LoadDataAsync and Title
            // both read it to decide which text and messages apply.
            _settingOption = option;
            // LoadDataAsync is async void, so the constructor returns before the data arrives. The
            // page only sees the result through property-change notifications.
            LoadDataAsync();
        }

        /// <summary>
        /// Nmbramos el título de la pantalla
        /// </summary>
        public string Title
        {
            get
            {
                // Any option other than TermnsAndConditions, including PrivicyNotice, falls to the
                // default and gets the privacy title.
                switch (_settingOption)
                {
                    case SettingOption.TermnsAndConditions:
                        return Resources.TermAndConditionTitle;

                    default:
                        return Resources.PrivacyPoliciesTitle;
                }
            }
        }

        /// <summary>
        /// Sutitulo del mensaje 
        /// </summary>
        public string Subtitle
        {
            get => _subtitle;
            set
            {
                if (_subtitle != value)
                {
                    _subtitle = value;
                    OnPropertyChanged("Subtitle");
                }
            }
        }

        /// <summary>
        ///  Cargamos la prop [_contentStr] cuando la propiedad cambia
        /// </summary>
        public string ContentStr
        {
            get => _contentStr;
            set
            {
                if (_contentStr != value)
                {
                    _contentStr = value;
                    OnPropertyChanged("ContentStr");
                }
            }
        }

        #region Properties Make UI

        //flag to error message Label visibility
        private bool _showingErrorTextMessage = false;
        public bool ShowingErrorTextMessage
        {
            get => _showingErrorTextMessage;
            set
            {
                if (_showingErrorTextMessage != value)
                {
                    _showingErrorTextMessage = value;
                    OnPropertyChanged("ShowingErrorTextMessage");
                }
            }
        }

        // Error Text
        public string ErrorTextMessage
        {
            get => _errorTextMessage;
            set
            {
                if (_errorTextMessage != value)
                {
                    _errorTextMessage = value;
                    OnPropertyChanged("ErrorTextMessage");
                }
            }
        }

        #endregion

        #region Commands

        private CommandExtended _onReloadData;

        /// <summary>
        /// Comando de volver a recargar los datos
        /// </summary>
        public CommandExtended OnReloadData => _onReloadData ?? new CommandExtended(ExecuteOnReloadData);

        #endregion

        #region Execute Commands

        /// <summary>
        /// Recargar cuando no se ha cargado la información de los legales
        /// </summary>
        /// <returns></returns>
        async Task ExecuteOnReloadData()
        {
            // This reruns the whole load, including the connectivity check. It is not awaited, so
            // this task completes before the reload does.
            LoadDataAsync();
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Carga los datos segun la informacion que nos trae la API de legales
        /// </summary>
        async void LoadDataAsync()
        {
            // Hides an earlier error before each attempt, so a reload that succeeds no longer
            // shows it. ErrorTextMessage itself keeps its old text.
            ShowingErrorTextMessage = false;
            if (App.IsInternetAvailable)
            {
                // IsBusy is set only around the server call, so the offline branch never shows the
                // busy state.
                IsBusy = true;
                var (IsSuccess, legalesResponse, error) = await SessionManager.Instance.GetLegales();

                if (IsSuccess)
                {
                    if (legalesResponse != null)
                    {
                        // A null Data or Legales gives no items. If no item matches the option,
                        // ContentStr keeps its earlier value.
                        foreach (PolicesDataItem iData in legalesResponse?.Data?.Legales ?? new System.Collections.Generic.List<PolicesDataItem>())
                        {

                            // For example, with TermnsAndConditions and items with Ids 1 and 2,
                            // only the Id 1 description is used. If several items share the
                            // matching Id, the last one wins, because each match overwrites
                            // ContentStr.
                            if (_settingOption == SettingOption.TermnsAndConditions && iData.Id == 1)
                                ContentStr = $"<p style='font-size:16pt;text-align:left;font-family:Seravek'>{iData.Descripcion}</p>";

                            if (_settingOption == SettingOption.PrivicyNotice && iData.Id == 2)
                                ContentStr = $"<p style='font-size:16pt;text-align:left;font-family:Seravek'>{iData.Descripcion}</p>";
                        }
                    }
                    else
                    {
                        // A successful call with no response body gets the "no content" message,
                        // not the server-error message.
                        ShowingErrorTextMessage = true;

                        // An option outside these two cases makes the error label visible but
                        // leaves the previous ErrorTextMessage in place.
                        switch (_settingOption)
                        {
                            case SettingOption.TermnsAndConditions:
                                ErrorTextMessage = Resources.NoTermsMessage;
                                break;

                            case SettingOption.PrivicyNotice:
                                ErrorTextMessage = Resources.NoPrivacyMessage;
                                break;
                        }
                    }

                   
                }
                else
                {
                    // The call failed, so the message names the kind of data that could not be
                    // fetched from the server.
                    ShowingErrorTextMessage = true;

                    switch (_settingOption)
                    {
                        case SettingOption.TermnsAndConditions:
                            ErrorTextMessage = Resources.ErrorOnGetServerTermsAndConditionsData;
                            break;

                        case SettingOption.PrivicyNotice:
                            ErrorTextMessage = Resources.ErrorOnGetServerPrivacyNoticeData;
                            break;
                    }
                }

                // Reached after both the success and the failure branches, so the busy state is
                // cleared whatever the outcome of GetLegales.
                IsBusy = false;
            }
            else
            {
                ShowingErrorTextMessage = true;
                // The offline message is the same for both options, and ContentStr keeps whatever
                // it held before.
                ErrorTextMessage = Resources.NoInternetAvailableString;
            }
        }

        #endregion
    }
}
