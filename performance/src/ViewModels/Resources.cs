/*
 * Holds the fixed Spanish texts the view models show, each a static property returning a literal:
 * titles, empty-content messages and load errors. ScoreCardViewModel chooses between
 * ErrorOnGetServerData and NoInternetAvailableString depending on whether the internet is
 * available.
 */
namespace performance.ViewModels
{
    /// <summary>
    /// Texts the view models show.
    /// </summary>
    public static class Resources
    {
        public static string TermAndConditionTitle => "Términos y condiciones";
        public static string PrivacyPoliciesTitle => "Aviso de privacidad";
        public static string NoTermsMessage => "No hay términos y condiciones por el momento.";
        public static string NoPrivacyMessage => "No hay aviso de privacidad por el momento.";
        public static string ErrorOnGetServerTermsAndConditionsData => "No se pudieron cargar los términos y condiciones.";
        public static string ErrorOnGetServerPrivacyNoticeData => "No se pudo cargar el aviso de privacidad.";
        public static string NoInternetAvailableString => "No hay conexión a internet.";
        public static string ErrorOnGetServerData => "No se pudo obtener la información, intenta de nuevo.";
    }
}
