using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.ViewModels.Wall;
using performance.Views.Wall;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace performance.ViewModels
{
    /// <summary>
    /// The wall: the feed in pages of GetWall, likes, comments, deleting, and writing a post.
    /// </summary>
    public class WallViewModel : BaseViewModel
    {
        int _page;
        int _pages;
        bool _loading;
        WallData _editing;
        bool _isRefreshing;
        bool _isLoadingMore;
        bool _isEmptyList;
        bool _isShowingList;
        bool _showingErrorTextMessage;
        string _errorTextMessage;
        string _publishText;
        WallData _selectedItem;

        CommandExtended _reloadDataCommand;
        CommandExtended _refreshCommand;
        CommandExtended _publishCommand;
        CommandExtended _pickPictureCommand;
        CommandExtended _takePictureCommand;
        Command<WallData> _likeCommand;
        Command<WallData> _commentCommand;
        Command<WallData> _shareCommand;
        Command<WallData> _tapOnImageCommand;
        Command<WallData> _deletePublicationCommand;
        Command<WallData> _editPublicationCommand;

        /// <summary>
        /// Asks the page to focus the publish editor.
        /// </summary>
        public event Action FocusTextPublication;

        public WallViewModel()
        {
            List = new InfiniteScrollCollection<WallData>
            {
                OnLoadMore = LoadMore,
                OnCanLoadMore = () => _page < _pages
            };
        }

        /// <summary>
        /// Paged by InfiniteScrollBehavior until the last page the server reports.
        /// </summary>
        public InfiniteScrollCollection<WallData> List { get; }

        public bool IsRefreshing { get => _isRefreshing; set => SetProperty(ref _isRefreshing, value); }
        public bool IsLoadingMore { get => _isLoadingMore; set => SetProperty(ref _isLoadingMore, value); }
        public bool IsEmptyList { get => _isEmptyList; set => SetProperty(ref _isEmptyList, value); }
        public bool IsShowingList { get => _isShowingList; set => SetProperty(ref _isShowingList, value); }
        public bool ShowingErrorTextMessage { get => _showingErrorTextMessage; set => SetProperty(ref _showingErrorTextMessage, value); }
        public string ErrorTextMessage { get => _errorTextMessage; set => SetProperty(ref _errorTextMessage, value); }
        public string PublishText { get => _publishText; set => SetProperty(ref _publishText, value); }

        /// <summary>
        /// A tapped post opens its detail with the comments.
        /// </summary>
        public WallData SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value) && value != null)
                    OpenDetail(value, false);
            }
        }

        /// <summary>
        /// Run when the publish editor gets focus; nothing is assigned, so writing stays inline.
        /// </summary>
        public ICommand OnShowPublishCommand { get; set; }

        public CommandExtended ReloadDataCommand => _reloadDataCommand ?? (_reloadDataCommand = new CommandExtended(LoadData));
        public CommandExtended RefreshCommand => _refreshCommand ?? (_refreshCommand = new CommandExtended(LoadData));
        public CommandExtended OnPublishCommand => _publishCommand ?? (_publishCommand = new CommandExtended(ExecutePublishCommand));
        public CommandExtended OnPickPictureCommand => _pickPictureCommand ?? (_pickPictureCommand = new CommandExtended(ExecutePickPictureCommand));
        public CommandExtended OnTakePictureCommand => _takePictureCommand ?? (_takePictureCommand = new CommandExtended(ExecuteTakePictureCommand));
        public Command<WallData> OnLikeCommand => _likeCommand ?? (_likeCommand = new Command<WallData>(async item => await WallActions.ToggleLike(item)));
        public Command<WallData> OnCommentCommand => _commentCommand ?? (_commentCommand = new Command<WallData>(item => OpenDetail(item, true)));
        public Command<WallData> OnShareCommand => _shareCommand ?? (_shareCommand = new Command<WallData>(async item => await WallActions.Share(item)));
        public Command<WallData> OnTapOnImageCommand => _tapOnImageCommand ?? (_tapOnImageCommand = new Command<WallData>(async item => await WallActions.OpenImage(item)));
        public Command<WallData> OnDeletePublicationCommand => _deletePublicationCommand ?? (_deletePublicationCommand = new Command<WallData>(async item => await ExecuteDeletePublicationCommand(item)));
        public Command<WallData> OnEditPublicationCommand => _editPublicationCommand ?? (_editPublicationCommand = new Command<WallData>(ExecuteEditPublicationCommand));

        public override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        /// <summary>
        /// One page of the feed for the signed-in user; null when the call fails. Remembers the
        /// page read and the page count for the incremental list.
        /// </summary>
        public async Task<List<WallData>> GetPage(int page)
        {
            var (isSuccess, response, _) = await SessionManager.Instance.GetWall(AppMobileSettings.UserEmail, pageNum: page.ToString());
            if (!isSuccess || response?.Data == null)
                return null;

            _page = page;
            _pages = response.Paginas;
            return response.Data;
        }

        /// <summary>
        /// The next page, appended by the list; a failed read adds nothing and is tried again on
        /// the next scroll. Posts already listed (pushed down by newer ones) are not added again.
        /// </summary>
        async Task<IEnumerable<WallData>> LoadMore()
        {
            IsLoadingMore = true;
            var items = await GetPage(_page + 1);
            IsLoadingMore = false;
            return items?.Where(i => !List.Any(l => l.Id == i.Id)).ToList() ?? new List<WallData>();
        }

        /// <summary>
        /// Reads the first page again.
        /// </summary>
        public async Task LoadData()
        {
            if (_loading)
                return;

            _loading = true;
            IsRefreshing = true;
            var items = await GetPage(1);
            if (items != null)
            {
                List.Clear();
                foreach (var item in items)
                    List.Add(item);
            }
            ShowingErrorTextMessage = items == null;
            ErrorTextMessage = items == null ? Resources.ErrorOnGetServerData : string.Empty;
            IsEmptyList = items != null && List.Count == 0;
            IsShowingList = items != null && List.Count > 0;
            IsRefreshing = false;
            _loading = false;
        }

        /// <summary>
        /// Publishes the editor's text; an empty text only focuses the editor. A post being edited
        /// is replaced: the new text is published, then the old post is deleted.
        /// </summary>
        async Task ExecutePublishCommand()
        {
            if (string.IsNullOrWhiteSpace(PublishText))
            {
                FocusTextPublication?.Invoke();
                return;
            }

            var (isSuccess, _, _) = await SessionManager.Instance.PublishWall(AppMobileSettings.UserID, PublishText, null);
            if (!isSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Muro", "No se pudo publicar, intenta de nuevo.", "Ok");
                return;
            }

            if (_editing != null)
                await WallActions.DeletePublication(_editing);
            _editing = null;
            PublishText = string.Empty;
            await LoadData();
        }

        async Task ExecutePickPictureCommand()
        {
            await OpenPublishPage(await CrossMedia.Current.PickPhotoAsync());
        }

        async Task ExecuteTakePictureCommand()
        {
            await OpenPublishPage(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()));
        }

        /// <summary>
        /// The chosen picture and the text written so far move to the publish page.
        /// </summary>
        async Task OpenPublishPage(MediaFile file)
        {
            if (file == null)
                return;

            await NavigationPageHelper.Instance.PushAsync(new PublishWallPage(file.Path, PublishText), true);
            PublishText = string.Empty;
        }

        async Task ExecuteDeletePublicationCommand(WallData item)
        {
            if (await WallActions.DeletePublication(item))
                RemoveFromList(item);
        }

        /// <summary>
        /// There is no update call: the post's text goes back into the editor, and publishing it
        /// replaces the post (see ExecutePublishCommand).
        /// </summary>
        void ExecuteEditPublicationCommand(WallData item)
        {
            if (item == null)
                return;

            _editing = item;
            PublishText = item.Descripcion;
            FocusTextPublication?.Invoke();
        }

        async void OpenDetail(WallData item, bool showKeyboard)
        {
            if (item != null)
                await NavigationPageHelper.Instance.PushAsync(new WallDetailPage(item, showKeyboard, RemoveFromList), true);
        }

        void RemoveFromList(WallData item)
        {
            List.Remove(item);
            IsEmptyList = List.Count == 0;
            IsShowingList = List.Count > 0;
        }
    }
}
