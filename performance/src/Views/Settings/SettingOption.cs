namespace performance.Views.Settings
{
    /// <summary>
    /// The legal text a SettingsDetailPage shows.
    /// </summary>
    public enum SettingOption
    {
        TermnsAndConditions,
        PrivicyNotice
    }
}
