namespace performance.Localization
{
    public static class AppResources
    {
        /// <summary>
        /// Title of the login alerts.
        /// </summary>
        public static string GrupoDorvafenName => "Performance";
    }
}
