using performance.Models;
using Xamarin.Forms;

namespace performance.Views.Wall
{
    public class WallTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PublicationTemplate { get; set; } 
        public DataTemplate ReconocimientoTemplate { get; set; } 

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Recognition posts carry their recognition; every other post is a publication.
            return (item as WallData)?.Reconocimiento != null ? ReconocimientoTemplate : PublicationTemplate;
        }
    }

}
