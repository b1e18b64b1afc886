namespace performance.ViewModels
{
    /// <summary>
    /// The sales report page only goes back; its web view has a fixed address.
    /// </summary>
    public class ReportViewModel : BaseViewModel
    {
    }
}
