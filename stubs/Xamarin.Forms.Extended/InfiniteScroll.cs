// Stand-in for the Xamarin.Forms.Extended package: a list that asks its items source for more when its last item appears.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        /// <summary>
        /// The package also runs OnBeforeLoadMore and OnAfterLoadMore around the load and can pass
        /// errors to OnError. This stub has none of these hooks, so an exception from OnLoadMore
        /// always reaches the caller.
        /// </summary>
        public async Task LoadMoreAsync()
        {
            if (OnLoadMore == null)
                return;
            var items = await OnLoadMore();
            if (items != null)
                foreach (var item in items)
                    Add(item);
        }
    }

    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        bool _loading;

        protected override void OnAttachedTo(ListView list)
        {
            base.OnAttachedTo(list);
            list.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView list)
        {
            list.ItemAppearing -= OnItemAppearing;
            base.OnDetachingFrom(list);
        }

        // ItemsSource is read when an item appears, so a source bound after attaching is seen.
        async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ((ListView)sender).ItemsSource;
            if (_loading || !(items is IInfiniteScrollLoader loader) || !Equals(Last(items), e.Item) || !loader.CanLoadMore)
                return;
            _loading = true;
            try
            {
                await loader.LoadMoreAsync();
            }
            finally
            {
                _loading = false;
            }
        }

        static object Last(IEnumerable items) => items is IList list ? (list.Count > 0 ? list[list.Count - 1] : null) : items.Cast<object>().LastOrDefault();
    }
}
