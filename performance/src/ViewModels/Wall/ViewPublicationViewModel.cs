/*
 * Presents one WallData post and forwards like, share and comment actions to WallActions. It
 * listens to the post's PropertyChanged and raises Likes and IsLikedImage, so toggling a like
 * updates the heart and count without a reload. The comment button opens WallDetailPage with its
 * second argument true, while the bottom bar adds a comment directly.
 */
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Views.Wall;

namespace performance.ViewModels.Wall
{
    /// <summary>
    /// One post on its own page (shown after publishing): like, share, comments and a comment bar.
    /// </summary>
    public class ViewPublicationViewModel : BaseViewModel
    {
        string _messageText;
        bool _isLoading;
        CommandExtended _likeCommand;
        CommandExtended _commentCommand;
        CommandExtended _shareCommand;
        CommandExtended _sendCommand;

        public ViewPublicationViewModel(WallData wallData)
        {
            Data = wallData;
            // The handler ignores which property changed and raises both derived values every
            // time.
            Data.PropertyChanged += (s, e) => { OnPropertyChanged(nameof(Likes)); OnPropertyChanged(nameof(IsLikedImage)); };
        }

        public WallData Data { get; }
        public string ImagenPerfil => Data.ImagenPerfil;
        public string FullName => Data.FullName;
        public string Time => Data.Fecha;
        public string DescripcionLarga => Data.Descripcion;
        public int Likes => Data.Likes;
        public string IsLikedImage => Data.IsLiked ? "corazonRojo" : "corazon";
        public string MessageText { get => _messageText; set => SetProperty(ref _messageText, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

        public CommandExtended OnLikeCOmmand => _likeCommand ?? (_likeCommand = new CommandExtended(() => WallActions.ToggleLike(Data)));
        public CommandExtended OnCommentCommand => _commentCommand ?? (_commentCommand = new CommandExtended(ExecuteCommentCommand));
        public CommandExtended OnShareComand => _shareCommand ?? (_shareCommand = new CommandExtended(() => WallActions.Share(Data)));
        public CommandExtended OnSendWallPublicationCommand => _sendCommand ?? (_sendCommand = new CommandExtended(ExecuteSendWallPublicationCommand));

        async Task ExecuteCommentCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new WallDetailPage(Data, true), true);
        }

        async Task ExecuteSendWallPublicationCommand()
        {
            IsLoading = true;
            // The text is cleared only when AddComment returns true, so a failed send keeps what
            // was typed; IsLoading is reset after either result.
            if (await WallActions.AddComment(Data, MessageText))
                MessageText = string.Empty;
            IsLoading = false;
        }
    }
}
