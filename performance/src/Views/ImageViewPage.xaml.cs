/*
 * Full-screen image page that binds to itself, exposing the image source and an error flag as
 * change-notifying properties, plus commands to close the modal page or flag a load error.
 * App.IsShowingImage is set while the page is shown and cleared when it disappears or is closed.
 */
using performance.Helpers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace performance.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageViewPage : ContentPage
	{

		string _image;
		bool _isError;

		/// <summary>
		/// Guards against a second close while PopModalAsync is still running; reset once the pop
		/// completes.
		/// </summary>
		bool _isclosing;


		CommandExtended _onCloseCommand;
		CommandExtended _onErrorCommand;

		public ImageViewPage(string image)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			// Binding to itself lets the XAML bind directly to Image, IsError and the commands.
			BindingContext = this;			
			Image = image;
			App.IsShowingImage = true;

		}

		protected override void OnAppearing()
		{	
			Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
			App.IsShowingImage = true;
			base.OnAppearing();						
		}

		protected override void OnDisappearing()
		{			
			Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
			App.IsShowingImage = false;
			base.OnDisappearing();
		}

		public bool IsError
		{
			get { return _isError; }
			set
			{
				// Change notification fires only when the value actually differs.
				if (_isError != value)
				{
					_isError = value;
					OnPropertyChanged("IsError");
				}
			}
		}

		public string Image
		{
			get { return _image; }
			set
			{
				if (_image != value)
				{
					_image = value;
					OnPropertyChanged("Image");
				}
			}
		}

		public CommandExtended OnCloseCommand
		{
            get
            {
                // Created lazily on first access, so every binding shares one command instance.
                return _onCloseCommand ?? (_onCloseCommand = new CommandExtended(ExecuteOnCloseCommand));
            }
        }

        public CommandExtended OnErrorCOmmand
        {
            get
            {
                return _onErrorCommand ?? (_onErrorCommand = new CommandExtended(ExecuteOnErrorCommand));
            }
        }

        private async Task ExecuteOnCloseCommand()
		{			
			if (_isclosing)			
				return;
			
			_isclosing = true;
			await Navigation?.PopModalAsync();
			_isclosing = false;
			App.IsShowingImage = false;
		}

		private async Task ExecuteOnErrorCommand()
		{
			IsError = true;
		}


	}
}
