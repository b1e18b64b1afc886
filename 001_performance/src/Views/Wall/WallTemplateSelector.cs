using Xamarin.Forms;

namespace performance.Views.Wall
{
    public class WallTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PublicationTemplate { get; set; } 
        public DataTemplate ReconocimientoTemplate { get; set; } 

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every item gets this template regardless of type or container; null if the property
            // is unset.
            return PublicationTemplate;
        }
    }

}
