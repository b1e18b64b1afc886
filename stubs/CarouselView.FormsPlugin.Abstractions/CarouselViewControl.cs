// Stand-in for the CarouselView.FormsPlugin package: a carousel that shows the page of ItemsSource at Position, built from ItemTemplate.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : View
    {
        /// <summary>
        /// Nothing in this stub moves Position by itself, whereas the plugin's control changes it
        /// when the user swipes between pages.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CarouselViewControl)b).Refresh());
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).Refresh());
        /// <summary>
        /// InterPageSpacing and ShowIndicators are only stored in this stub; no gap between pages
        /// and no page indicator dots are drawn, as the plugin's renderers do.
        /// </summary>
        public static readonly BindableProperty InterPageSpacingProperty = BindableProperty.Create(nameof(InterPageSpacing), typeof(int), typeof(CarouselViewControl), 0);
        public static readonly BindableProperty ShowIndicatorsProperty = BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);
        static readonly BindablePropertyKey CurrentViewPropertyKey = BindableProperty.CreateReadOnly(nameof(CurrentView), typeof(View), typeof(CarouselViewControl), null);
        public static readonly BindableProperty CurrentViewProperty = CurrentViewPropertyKey.BindableProperty;

        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public int InterPageSpacing { get => (int)GetValue(InterPageSpacingProperty); set => SetValue(InterPageSpacingProperty, value); }

        public bool ShowIndicators { get => (bool)GetValue(ShowIndicatorsProperty); set => SetValue(ShowIndicatorsProperty, value); }

        // The page on show: ItemTemplate's content with the item at Position as its BindingContext (null when there is none).
        public View CurrentView { get => (View)GetValue(CurrentViewProperty); private set => SetValue(CurrentViewPropertyKey, value); }

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null)
                oldItems.CollectionChanged -= OnCollectionChanged;
            if (newItems != null)
                newItems.CollectionChanged += OnCollectionChanged;
            Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        void Refresh()
        {
            if (CurrentView != null)
                CurrentView.Parent = null;
            CurrentView = null;
            if (ItemsSource == null || ItemTemplate == null || Position < 0)
                return;
            var index = 0;
            foreach (var item in ItemsSource)
            {
                if (index++ != Position)
                    continue;
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    return;
                view.BindingContext = item;
                view.Parent = this;
                CurrentView = view;
                return;
            }
        }
    }
}
