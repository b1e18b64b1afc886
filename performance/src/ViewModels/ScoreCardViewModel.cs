/*
 * Loads the user's scorecard months for one of three periods and tracks which period is shown.
 * Each period command, the retry command and OnAppearing all go through LoadData. LoadData first
 * sets Periodo, so the title changes before the request returns. The result replaces Meses, and on
 * failure the error text depends on whether the internet is available.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using static performance.Services.SessionManager;

namespace performance.ViewModels
{
    /// <summary>
    /// The user's scorecard for the chosen period (current month, previous month or the closed
    /// months), one entry per month.
    /// </summary>
    public class ScoreCardViewModel : BaseViewModel
    {
        ScoreCardType _periodo = ScoreCardType.MesActual;
        List<ScoreCardMonth> _meses;
        bool _showErrorTextMessage;
        string _errorTextMessage;
        CommandExtended _mesActualCommand;
        CommandExtended _mesAnteriorCommand;
        CommandExtended _mesesCerradosCommand;
        CommandExtended _loadAgainFromServerCommand;

        /// <summary>
        /// Raises PeriodoTitulo as well, since that title is computed from _periodo.
        /// </summary>
        public ScoreCardType Periodo { get => _periodo; set => SetProperty(ref _periodo, value, onChanged: () => OnPropertyChanged(nameof(PeriodoTitulo))); }

        /// <summary>
        /// Any value other than MesActual and MesAnterior is titled "Meses cerrados".
        /// </summary>
        public string PeriodoTitulo => _periodo == ScoreCardType.MesActual ? "Mes actual" : _periodo == ScoreCardType.MesAnterior ? "Mes anterior" : "Meses cerrados";

        public List<ScoreCardMonth> Meses { get => _meses; set => SetProperty(ref _meses, value); }

        public bool ShowErrorTextMessage { get => _showErrorTextMessage; set => SetProperty(ref _showErrorTextMessage, value); }

        public string ErrorTextMessage { get => _errorTextMessage; set => SetProperty(ref _errorTextMessage, value); }

        public CommandExtended OnMesActualCommand => _mesActualCommand ?? (_mesActualCommand = new CommandExtended(() => LoadData(ScoreCardType.MesActual)));

        public CommandExtended OnMesAnteriorCommand => _mesAnteriorCommand ?? (_mesAnteriorCommand = new CommandExtended(() => LoadData(ScoreCardType.MesAnterior)));

        public CommandExtended OnMesesCerradosCommand => _mesesCerradosCommand ?? (_mesesCerradosCommand = new CommandExtended(() => LoadData(ScoreCardType.MesesCerrados)));

        /// <summary>
        /// Retries with the period last asked for, which LoadData stored in Periodo.
        /// </summary>
        public CommandExtended LoadAgainFromServerCommand => _loadAgainFromServerCommand ?? (_loadAgainFromServerCommand = new CommandExtended(() => LoadData(Periodo)));

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads on every appearance, not only the first.
            LoadData(Periodo);
        }

        public async Task LoadData(ScoreCardType periodo)
        {
            Periodo = periodo;
            var (isSuccess, response, _) = await SessionManager.Instance.GetScoreCard(AppMobileSettings.UserEmail, periodo);
            // A failed call clears Meses rather than keeping the previous period's months.
            Meses = isSuccess ? response?.Data?.Meses : null;
            // The text is set on every call, success included; only ShowErrorTextMessage decides
            // whether it is shown.
            ErrorTextMessage = App.IsInternetAvailable ? Resources.ErrorOnGetServerData : Resources.NoInternetAvailableString;
            ShowErrorTextMessage = !isSuccess;
        }
    }
}
