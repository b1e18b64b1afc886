/*
 * A MasterDetailPage subclass whose empty constructor leaves Master and Detail unset.
 */
using Xamarin.Forms;

namespace performance.Views
{
    public class HomeMasterPage : MasterDetailPage
    {
        public HomeMasterPage()
        {
        }
    }
}
