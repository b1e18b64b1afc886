/*
 * Builds the list cell for an outgoing chat message that carries an image. The cell is a ViewCell
 * whose five-column, two-row grid holds an arrow, a rounded bubble and a time label; the bubble
 * contains the image, optional text and an optional publication button. LoadOutgoingImageTemplate
 * gives a loader the page as its only parent value. LoadDataTemplate then resolves the page's
 * "listMessages" element and its style resources through FindReference and FindResource. Commands
 * bind through listMessages' binding context, while the other bindings read the cell's own binding
 * context, the message item.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace performance.Views.Chat
{
	public partial class ChatPage : ContentPage
	{
		/// <summary>
		/// Each call creates a new loader and a new cell, so every cell gets its own controls and
		/// its own name scope.
		/// </summary>
		private object LoadOutgoingImageTemplate() => new OutgoingImageTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate();

		private sealed partial class OutgoingImageTemplateLoader
		{
			/// <summary>
			/// FindReference and FindResource search these values in order, and the first match
			/// wins.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Builds the visual tree from the inside out and attaches it to the cell only at the
			/// end; the cell is returned typed as object.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var viewCell = new ViewCell();
				var sharedImage = new CachedImage();

				// Registering "sharedImage" in a scope owned by this cell keeps the name local to
				// the cell rather than in the page's scope.
				var nameScope = new NameScope();
				NameScope.SetNameScope(viewCell, nameScope);
				((INameScope)nameScope).RegisterName("sharedImage", sharedImage);
				// A freshly created CachedImage has no StyleId yet, so it takes the registered
				// name.
				if (sharedImage.StyleId == null)
				{
					sharedImage.StyleId = "sharedImage";
				}

				// Looked up once per cell; the result is null when no parent value's name scope
				// knows the name.
				object listMessages = FindReference("listMessages");

				var rootGrid = new Grid
				{
					RowSpacing = 10,
					ColumnSpacing = 0,
					Margin = new Thickness(0),
					Padding = new Thickness(0, 10, 0, 10)
				};
				// Five equal star columns: the arrow sits in the last one (a fifth of the width),
				// while the bubble and the time span all five.
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Row 0 holds the arrow and the bubble, which overlap; row 1 holds the time.
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var arrowImage = new Image
				{
					Source = ImageSource.FromFile("outgoingarrow"),
					Aspect = Aspect.AspectFill,
					Margin = new Thickness(0),
					BackgroundColor = Color.Transparent,
					WidthRequest = 25,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.StartAndExpand
				};
				// The arrow is added before the bubble, so the bubble is drawn over it where they
				// overlap.
				Grid.SetRow(arrowImage, 0);
				Grid.SetColumn(arrowImage, 4);
				rootGrid.Children.Add(arrowImage);

				// With the arrow 25 wide and pinned right, the bubble's 20-unit right margin
				// leaves the arrow's rightmost 20 units visible beside the bubble.
				var bubbleFrame = new Frame
				{
					Margin = new Thickness(0, 0, 20, 0),
					Padding = new Thickness(10, 10, 10, 10),
					HasShadow = false,
					BackgroundColor = (Color)FindResource("OutgoingBackgroundColor"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = 8f
				};
				Grid.SetColumn(bubbleFrame, 0);
				Grid.SetColumnSpan(bubbleFrame, 5);
				Grid.SetRow(bubbleFrame, 0);

				var bubbleStack = new StackLayout
				{
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Vertical,
					Spacing = 10,
					IsClippedToBounds = true
				};

				// The fixed 200-unit height and clipping give the image rounded corners; Silver
				// shows through while no image is drawn.
				var imageFrame = new Frame
				{
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					BackgroundColor = Color.Silver,
					CornerRadius = 8f,
					IsClippedToBounds = true,
					HeightRequest = 200,
					BorderColor = Color.Transparent,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HasShadow = false
				};

				var imageGrid = new Grid
				{
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};

				sharedImage.Aspect = Aspect.AspectFill;
				sharedImage.Margin = new Thickness(0);
				// The image source comes from the message item's Imagefile property.
				sharedImage.SetBinding(CachedImage.SourceProperty, new Binding("Imagefile"));
				sharedImage.DownsampleToViewSize = true;
				sharedImage.HeightRequest = 200;
				// The same placeholder is used while loading and after a load error.
				sharedImage.SetValue(CachedImage.LoadingPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("imageplaceholder"));
				sharedImage.SetValue(CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("imageplaceholder"));
				sharedImage.HorizontalOptions = LayoutOptions.FillAndExpand;
				sharedImage.VerticalOptions = LayoutOptions.FillAndExpand;

				var tapGestureRecognizer = new TapGestureRecognizer();
				// The command is read from listMessages' binding context, not from the item, so
				// one command serves every cell; the "." parameter passes the message item itself.
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnTapOnImageCommand", source: listMessages));
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				sharedImage.GestureRecognizers.Add(tapGestureRecognizer);

				// While IsLoading is true, Aspect switches to Fill. When it turns false, the
				// trigger's setter is undone and Aspect returns to the AspectFill set above.
				var loadingTrigger = new Trigger(typeof(CachedImage))
				{
					Property = CachedImage.IsLoadingProperty,
					Value = true
				};
				loadingTrigger.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.Fill });
				sharedImage.Triggers.Add(loadingTrigger);
				imageGrid.Children.Add(sharedImage);

				// Because the binding context is the image itself, the "IsLoading" bindings follow
				// the image's loading state, so the spinner shows and runs only while loading.
				var loadingIndicator = new ActivityIndicator
				{
					BindingContext = sharedImage,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Color = Color.White
				};
				loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
				loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
				imageGrid.Children.Add(loadingIndicator);

				imageFrame.Content = imageGrid;
				bubbleStack.Children.Add(imageFrame);

				var messageLabel = new Label
				{
					LineBreakMode = LineBreakMode.WordWrap,
					TextColor = Color.White,
					FontSize = 15,
					Style = (Style)FindResource("PoppinsRegularFont"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Start
				};
				messageLabel.SetBinding(Label.TextProperty, new Binding("Message"));

				// Only a Message equal to the empty string hides the label, removing its slot from
				// the stack.
				var emptyMessageTrigger = new DataTrigger(typeof(Label))
				{
					Binding = new Binding("Message"),
					Value = ""
				};
				emptyMessageTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				messageLabel.Triggers.Add(emptyMessageTrigger);
				bubbleStack.Children.Add(messageLabel);

				// Hidden by default; the trigger below shows it only when ContentType equals
				// "WallPublish", and it passes WallPublicationId to a command taken from
				// listMessages' context.
				var wallPublicationButton = new Button
				{
					IsVisible = false,
					Text = "Ver publicación",
					TextColor = Color.White,
					Margin = new Thickness(0),
					Padding = new Thickness(15, 10, 15, 10),
					BackgroundColor = Color.Transparent,
					BorderWidth = 1,
					BorderColor = Color.White,
					FontSize = 13,
					Style = (Style)FindResource("PoppinsRegularFont"),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.EndAndExpand
				};
				wallPublicationButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowWallPublicationCommand", source: listMessages));
				wallPublicationButton.SetBinding(Button.CommandParameterProperty, new Binding("WallPublicationId"));

				var wallPublicationTrigger = new DataTrigger(typeof(Button))
				{
					Binding = new Binding("ContentType"),
					Value = "WallPublish"
				};
				wallPublicationTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				wallPublicationButton.Triggers.Add(wallPublicationTrigger);
				bubbleStack.Children.Add(wallPublicationButton);

				bubbleFrame.Content = bubbleStack;
				rootGrid.Children.Add(bubbleFrame);

				// Spans all five columns under the bubble and right-aligns the time.
				var timeLabel = new Label
				{
					LineBreakMode = LineBreakMode.WordWrap,
					TextColor = (Color)FindResource("OutgoingDateTimeColor"),
					FontSize = 13,
					Style = (Style)FindResource("SeravekRegularFont"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				Grid.SetRow(timeLabel, 1);
				Grid.SetColumn(timeLabel, 0);
				Grid.SetColumnSpan(timeLabel, 5);
				timeLabel.SetBinding(Label.TextProperty, new Binding("Time"));
				rootGrid.Children.Add(timeLabel);

				viewCell.View = rootGrid;
				return viewCell;
			}

			/// <summary>
			/// Returns the first non-null match from the name scopes of the parent values; values
			/// that are not bindable or have no scope are skipped, and null is returned when
			/// nothing matches.
			/// </summary>
			private object FindReference(string name)
			{
				foreach (object value in parentValues)
				{
					if (value is BindableObject bindable)
					{
						INameScope scope = NameScope.GetNameScope(bindable);
						object found = scope?.FindByName(name);
						if (found != null)
						{
							return found;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Checks only each parent element's own Resources dictionary before falling back to
			/// the application.
			/// </summary>
			private object FindResource(string key)
			{
				foreach (object value in parentValues)
				{
					if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object resource))
					{
						return resource;
					}
				}
				// The fallback uses the indexer, so a key missing here throws instead of returning
				// null.
				return Application.Current.Resources[key];
			}
		}
	}
}
