/*
 * Shows one post with its comments and handles the actions on it. Comments are reloaded from the
 * server after each add or delete rather than changed locally. Each load writes the count back to
 * the post's NumeroComentarios. Two events, both raised from LoadComments, let the view scroll and
 * focus the comment entry. Deleting the post calls back to whoever opened the page so it can drop
 * the item, and editing is handed to a WallPage's WallViewModel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.Views;
using Xamarin.Forms;

namespace performance.ViewModels.Wall
{
    /// <summary>
    /// One post with its comments (GetComments); comments are added with AddComment and the
    /// user's own are deleted with DeleteComment after tapping them.
    /// </summary>
    public class WallDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// When true, every comment load ends by raising SetFocusCommentEntry, not only the first.
        /// </summary>
        readonly bool _showKeyboard;
        /// <summary>
        /// Supplied by the opener and may be null; it is invoked with the null-conditional
        /// operator.
        /// </summary>
        readonly Action<WallData> _deleteFromList;
        ObservableCollection<CommentsDataItem> _commentsList = new ObservableCollection<CommentsDataItem>();
        string _commentText;
        CommentsDataItem _selectedComment;

        CommandExtended _sendCommentCommand;
        Command<WallData> _likeCommand;
        Command<WallData> _shareCommand;
        Command<WallData> _tapOnImageCommand;
        Command<WallData> _deletePublicationCommand;
        Command<WallData> _editPublicationCommand;

        public event Action<bool> NotifyScrollToBottom;
        public event Action SetFocusCommentEntry;

        public WallDetailViewModel(WallData data, bool showKeyboard, Action<WallData> deleteFromList)
        {
            Data = data;
            _showKeyboard = showKeyboard;
            _deleteFromList = deleteFromList;
            // Not awaited, so the constructor returns before the comments arrive and the events
            // fire later.
            LoadComments();
        }

        public WallData Data { get; }

        public ObservableCollection<CommentsDataItem> CommentsList { get => _commentsList; set => SetProperty(ref _commentsList, value); }
        public string CommentText { get => _commentText; set => SetProperty(ref _commentText, value); }

        /// <summary>
        /// Tapping one of the user's own comments offers to delete it.
        /// </summary>
        public CommentsDataItem SelectedComment
        {
            get => _selectedComment;
            set
            {
                // DeleteComment re-enters this setter with null, and that pass does nothing.
                if (SetProperty(ref _selectedComment, value) && value != null)
                    DeleteComment(value);
            }
        }

        public CommandExtended OnSendCommentCommand => _sendCommentCommand ?? (_sendCommentCommand = new CommandExtended(ExecuteSendCommentCommand));
        public Command<WallData> OnLikeCommand => _likeCommand ?? (_likeCommand = new Command<WallData>(async item => await WallActions.ToggleLike(item)));
        public Command<WallData> OnShareCommand => _shareCommand ?? (_shareCommand = new Command<WallData>(async item => await WallActions.Share(item)));
        public Command<WallData> OnTapOnImageCommand => _tapOnImageCommand ?? (_tapOnImageCommand = new Command<WallData>(async item => await WallActions.OpenImage(item)));
        public Command<WallData> OnDeletePublicationCommand => _deletePublicationCommand ?? (_deletePublicationCommand = new Command<WallData>(async item => await ExecuteDeletePublicationCommand(item)));
        public Command<WallData> OnEditPublicationCommand => _editPublicationCommand ?? (_editPublicationCommand = new Command<WallData>(async item => await ExecuteEditPublicationCommand(item)));

        /// <summary>
        /// Reads the comments, then scrolls to the last one (and opens the keyboard when the page
        /// was opened to comment).
        /// </summary>
        public async Task LoadComments()
        {
            // When Data is null, a null id is passed.
            var (isSuccess, items, _) = await SessionManager.Instance.GetComments(AppMobileSettings.UserEmail, Data?.Id);
            if (isSuccess && items != null)
            {
                CommentsList = new ObservableCollection<CommentsDataItem>(items);
                // Keeps the post's comment count equal to the number just loaded.
                if (Data != null)
                    Data.NumeroComentarios = items.Count;
            }
            // Raised even after a failed load, with false here and true after sending a comment.
            NotifyScrollToBottom?.Invoke(false);
            if (_showKeyboard)
                SetFocusCommentEntry?.Invoke();
        }

        async Task ExecuteSendCommentCommand()
        {
            if (!await WallActions.AddComment(Data, CommentText))
                return;

            CommentText = string.Empty;
            await LoadComments();
            // A second scroll, with true, after the one LoadComments itself raises with false.
            NotifyScrollToBottom?.Invoke(true);
        }

        /// <summary>
        /// Called from the SelectedComment setter without being awaited.
        /// </summary>
        async void DeleteComment(CommentsDataItem comment)
        {
            // Cleared first so the same comment can be tapped again, whatever happens next.
            SelectedComment = null;
            // Comments by other users end here with no prompt; only the user's own comments, after
            // a yes, reach the server.
            if (comment.IdUsuario != AppMobileSettings.UserID
                || !await Application.Current.MainPage.DisplayAlert("Muro", "¿Deseas eliminar el comentario?", "Si", "No"))
                return;

            var (isSuccess, _, _) = await SessionManager.Instance.DeleteComment(comment.Id);
            if (isSuccess)
                await LoadComments();
        }

        async Task ExecuteDeletePublicationCommand(WallData item)
        {
            // Nothing changes when the deletion is declined or fails.
            if (!await WallActions.DeletePublication(item))
                return;

            // The opener's list is told before this page is popped.
            _deleteFromList?.Invoke(item);
            await NavigationPageHelper.Instance.PopAsync();
        }

        /// <summary>
        /// Editing happens in the wall's editor (see WallViewModel): back to the wall, or a new
        /// one when the post was opened from a notification.
        /// </summary>
        async Task ExecuteEditPublicationCommand(WallData item)
        {
            // LastOrDefault takes the WallPage nearest the top of the navigation stack.
            var wall = App.AppNavigation.NavigationStack.OfType<WallPage>().LastOrDefault();
            if (wall == null)
                await NavigationPageHelper.Instance.PushAsync(wall = new WallPage(), true);
            else
                await NavigationPageHelper.Instance.PopToWall();
            (wall.BindingContext as WallViewModel)?.OnEditPublicationCommand.Execute(item);
        }
    }
}
