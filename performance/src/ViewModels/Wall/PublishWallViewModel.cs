/*
 * Holds the draft of a wall post: an image path and text passed in, with the text editable and
 * extendable by tags from TagsPage. EnabledPublish requires an image or non-blank text and is
 * raised again whenever either changes. Publishing sends the user id, text and path, then reads
 * the wall to find the new post. It then returns to the wall and pushes that post's page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using performance.Helpers;
using performance.Models;
using performance.Services;
using performance.ViewModels.Chat;
using performance.Views.Wall;
using Xamarin.Forms;

namespace performance.ViewModels.Wall
{
    /// <summary>
    /// Writing a post with an optional picture (PublishWall uploads it); once published, the new
    /// post is shown on its own page, whose back returns to the wall.
    /// </summary>
    public class PublishWallViewModel : BaseViewModel
    {
        string _imageFilePath;
        string _publishText;

        CommandExtended _publishCommand;
        CommandExtended _removeImageCommand;
        CommandExtended _tagsCommand;

        public PublishWallViewModel(string imageFilePath, string publishText)
        {
            _imageFilePath = imageFilePath;
            _publishText = publishText;
        }

        public string UserProfileImage => AppMobileSettings.UserPictureUrl;
        public string UserName => AppMobileSettings.UserName;
        /// <summary>
        /// A blank path counts as no image; removing the image sets the path to empty.
        /// </summary>
        public bool HasImageTopublish => !string.IsNullOrWhiteSpace(_imageFilePath);
        public ImageSource ImageToPublish => HasImageTopublish ? ImageSource.FromFile(_imageFilePath) : null;
        public bool EnabledPublish => HasImageTopublish || !string.IsNullOrWhiteSpace(PublishText);

        public string PublishText
        {
            get => _publishText;
            // EnabledPublish depends on the text, so it is raised with it.
            set => SetProperty(ref _publishText, value, onChanged: () => OnPropertyChanged(nameof(EnabledPublish)));
        }

        public CommandExtended OnPublishCommand => _publishCommand ?? (_publishCommand = new CommandExtended(ExecutePublishCommand));
        public CommandExtended OnRemoveImageCommand => _removeImageCommand ?? (_removeImageCommand = new CommandExtended(ExecuteRemoveImageCommand));
        public CommandExtended OnTagsCommand => _tagsCommand ?? (_tagsCommand = new CommandExtended(ExecuteTagsCommand));

        async Task ExecutePublishCommand()
        {
            // Checked again here, so the command does nothing without text or an image even when
            // invoked directly.
            if (!EnabledPublish)
                return;

            // A null text is sent as empty; the path is empty when only text is published.
            var (isSuccess, _, _) = await SessionManager.Instance.PublishWall(AppMobileSettings.UserID, PublishText ?? string.Empty, _imageFilePath);
            if (!isSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Muro", "No se pudo publicar, intenta de nuevo.", "Ok");
                return;
            }

            // PublishWall answers no id: the newest own post of the first page is the one just made.
            var (_, wall, _) = await SessionManager.Instance.GetWall(AppMobileSettings.UserEmail);
            var published = wall?.Data?.FirstOrDefault(p => p.EsPropietario == "1");
            // Reached on every successful publish, so the user lands back on the wall even when
            // the new post was not found.
            await NavigationPageHelper.Instance.PopToWall();
            if (published != null)
                await NavigationPageHelper.Instance.PushAsync(new ViewPublicationPage(published), true);
        }

        async Task ExecuteRemoveImageCommand()
        {
            // The field is set directly, so the three properties computed from it are raised by
            // hand.
            _imageFilePath = string.Empty;
            OnPropertyChanged(nameof(HasImageTopublish));
            OnPropertyChanged(nameof(ImageToPublish));
            OnPropertyChanged(nameof(EnabledPublish));
        }

        /// <summary>
        /// PublishWall takes no tags, so the chosen people and groups are named in the text.
        /// </summary>
        async Task ExecuteTagsCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new TagsPage(AddTags), true);
        }

        void AddTags(List<ShareItem> tags)
        {
            // With the text "Hola" and tags named Equipo and Ventas, the result is "Hola @Equipo
            // @Ventas". With no prior text the leading space is trimmed off. An empty selection
            // leaves the text unchanged.
            if (tags.Count > 0)
                PublishText = ((PublishText ?? string.Empty) + " " + string.Join(" ", tags.Select(t => "@" + t.Name))).Trim();
        }
    }
}
