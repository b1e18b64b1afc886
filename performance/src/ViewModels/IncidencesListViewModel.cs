/*
 * Sets only the page title for the incidences list.
 */
namespace performance.ViewModels
{
    public class IncidencesListViewModel : BaseViewModel
    {
        public IncidencesListViewModel()
        {
            this.Title = "Incidences List";
        }
    }
}
