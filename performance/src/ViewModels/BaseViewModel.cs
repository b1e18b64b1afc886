/*
 * Base view model that raises property-change notifications, shows and hides a modal busy overlay,
 * and exposes lazily created navigation commands for the pages that derive from it. Setting IsBusy
 * pushes or pops the overlay page, and that in turn runs through StartHud and StopHud, which share
 * the cached _loadingBox. Each command property builds its Command or CommandExtended on first
 * read and returns that same instance afterwards. The command handlers push new pages or pop the
 * stack through NavigationPageHelper.Instance or App.AppNavigation, and several of them marshal
 * the work onto the main thread first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using performance.Views;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace performance.ViewModels
{
    public class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        
        string _Title;
        string _pageName;
        string _SubTitle;
        bool _isBusy;
        
        public EventHandler DismmisBusy { get; set; }
        
       
        public BaseViewModel()
        {
           
        }

        /// <summary>
        /// Virtual hook for subclasses; the base version returns false for every call.
        /// </summary>
        public virtual bool OnBackButtonPressed()
        {
            return false;
        }

        /// <summary>
        /// Clears Title each time the page appears, so a subclass that wants a title must set it
        /// after calling this base method.
        /// </summary>
        public virtual void OnAppearing()
        {
            Title = string.Empty;
        }

        public virtual void OnDisappearing()
        {
        }

        public string Title
        {
            // Unlike SetProperty, this setter raises PropertyChanged even when the new value
            // equals the old one.
            get => _Title;
            set
            {
                _Title = value;
                OnPropertyChanged();
               
            }
        }

        public string PageName
        {
            get => _pageName;
            set
            {
                _pageName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only a real change does anything: setting true twice pushes the overlay once. The
        /// property is read back after the assignment to pick StartHud or StopHud, and the
        /// notification is raised after that choice.
        /// </summary>
        public virtual bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;

                    if (IsBusy)
                        StartHud();
                    else
                        StopHud();

                    OnPropertyChanged("IsBusy");
                }
            }
        }

        public string Subtitle
        {
            get => _SubTitle;
            set
            {
                _SubTitle = value;
                OnPropertyChanged();
            }
        }

        Command _GoBackCommand;

        /// <summary>
        /// Lazily creates the Command on first read, and later reads return the same instance.
        /// </summary>
        public virtual Command OnGoBackCommand => _GoBackCommand ?? (_GoBackCommand = new Command(ExecuteGoBackCommand ));

        Command _GoPopBackCommand;

        public virtual Command OnGoPopBackCommand => _GoPopBackCommand ?? (_GoPopBackCommand = new Command(ExecuteGoPopBackCommand ));

        Command _GoMenuCommand;
         Command _backTabCommand;

        /// <summary>
        /// Uses the same _GoBackCommand cache as OnGoBackCommand, so whichever property is read
        /// first creates the Command that both then return. Either way the command ends up calling
        /// ExecuteGoBackCommand.
        /// </summary>
        public virtual Command OnBackCommand => _GoBackCommand ?? (_GoBackCommand = new Command( ExecuteOnBackCommand ));

        public virtual Command OnHomeCommand => _GoMenuCommand ?? (_GoMenuCommand = new Command( ExecuteOnHomeCommand ));

        public virtual Command OnBackTabCommand => _backTabCommand ?? (_backTabCommand = new Command( ExecuteBackTabCommand ));

        /// <summary>
        /// Awaits the pop directly on the calling thread, without going through
        /// Device.BeginInvokeOnMainThread the way the other back handlers do.
        /// </summary>
        async void ExecuteBackTabCommand()
        {
             await NavigationPageHelper.Instance.PopAsync();
        }
        void ExecuteOnBackCommand()
        {
            ExecuteGoBackCommand();
        }

        #region INotifyPropertyChanged implementation
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copies the delegate to a local first, so an unsubscribe between the null check and
            // Invoke cannot leave a null reference to call.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
        /// <summary>
        /// Returns false and raises nothing when the values are equal under the default comparer.
        /// For example, storing "a" over "a" returns false, while storing "b" over "a" assigns the
        /// value, runs onChanged and then raises PropertyChanged for the caller's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Queues the pop on the main thread and returns right away, so callers cannot await the
        /// navigation.
        /// </summary>
        public virtual void ExecuteGoBackCommand()
        {
            Device.BeginInvokeOnMainThread(async () => {
                await App.AppNavigation.PopAsync();
            });
        }
        
        /// <summary>
        /// Pops back to the root page of the stack that NavigationPageHelper.Instance manages, also
        /// queued on the main thread.
        /// </summary>
        public virtual void ExecuteOnHomeCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationPageHelper.Instance.PopToRootAsync();
            });
        }

        public virtual void ExecuteGoPopBackCommand()
        {
            Device.BeginInvokeOnMainThread(async () => {
                
                await NavigationPageHelper.Instance.PopModalAsync();

            });
        }

        /// <summary>
        /// Overlay page that StartHud creates and StopHud clears; while it is non-null, an overlay
        /// counts as shown.
        /// </summary>
        CustomActivityIndicatorPage _loadingBox;

        /// <summary>
        /// Reuses an existing _loadingBox if there is one, otherwise creates it, and then pushes it
        /// as a modal page. Because the method is async void, the setter of IsBusy does not wait
        /// for the push to finish.
        /// </summary>
        public async void StartHud()
        {
            if(_loadingBox == null)
                _loadingBox = new CustomActivityIndicatorPage();
            
            await NavigationPageHelper.Instance.PushModalAsync(_loadingBox, true, true);

            return;
           
        }

        /// <summary>
        /// Clears _loadingBox right after queuing the pop, before the queued lambda has run. The
        /// catch block covers only exceptions thrown while scheduling; an exception inside the
        /// lambda happens later on the main thread, outside this try.
        /// </summary>
        public async void StopHud()
        {
            try
            {

                if (_loadingBox != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The pop is skipped when App.AppNavigation or its ModalStack is null, or
                        // when the stack is empty.
                        if (App.AppNavigation?.ModalStack?.Count > 0)
                        {
                            await App.AppNavigation?.PopModalAsync();
                        }
                    });

                    _loadingBox = null;
                }

               
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            return;
        }

        /// <summary>
        /// Empty virtual hook that subclasses override to react to a badge count.
        /// </summary>
        public virtual void IconNotificationBadge(int value)
        {
            
        }
        
        private Helpers.CommandExtended _openSettingsCommnad;
        /// <summary>
        /// Each CommandExtended below is created on first read and cached in its own field. Its
        /// handler pushes a new page instance every time the command runs.
        /// </summary>
        public Helpers.CommandExtended OnOpenSettingsCommnad => _openSettingsCommnad ?? (_openSettingsCommnad = new Helpers.CommandExtended(ExecuteOpenSettingsCommand));

        private Helpers.CommandExtended _openAhorroCommand;

        public Helpers.CommandExtended OnOpenAhorroCommand => _openAhorroCommand ?? (_openAhorroCommand = new Helpers.CommandExtended(ExecuteOpenAhorroCommand));



        private Helpers.CommandExtended _openHomeCommand;
        public Helpers.CommandExtended OnOpenHomeCommand => _openHomeCommand ?? (_openHomeCommand = new Helpers.CommandExtended(ExecuteOpenHomeCommand));

        private Helpers.CommandExtended _openAgendaCommand;
        public Helpers.CommandExtended OnOpenAgendaCommand => _openAgendaCommand ?? (_openAgendaCommand = new Helpers.CommandExtended(ExecutenOpenAgendaCommand));


        private Helpers.CommandExtended _openPolicesCommand;
        public Helpers.CommandExtended OnOpenPolicesCommand => _openPolicesCommand ?? (_openPolicesCommand = new Helpers.CommandExtended(ExecutenOpenPolicesCommand));

        private Helpers.CommandExtended _openConfianzaCommand;
        public Helpers.CommandExtended OnOpenConfianzaCommand => _openConfianzaCommand ?? (_openConfianzaCommand = new Helpers.CommandExtended(ExecutenOpenConfianzaCommand));

        private Helpers.CommandExtended _openReconocimientosCommand;
        public Helpers.CommandExtended OnOpenReconocimientosCommand => _openReconocimientosCommand ?? (_openReconocimientosCommand = new Helpers.CommandExtended(ExecuteOpenReconocimientosCommand));

        private Helpers.CommandExtended _openFilosofiaCommand;
        public Helpers.CommandExtended OnOpenFilosofiaCommand => _openFilosofiaCommand ?? (_openFilosofiaCommand = new Helpers.CommandExtended(ExecuteFilosofiaCommand));

        private Helpers.CommandExtended _openChatCommand;
        public Helpers.CommandExtended OnOpenChatCommand => _openChatCommand ?? (_openChatCommand = new Helpers.CommandExtended(ExecuteChatCommand));

        private Helpers.CommandExtended _openWallCommand;
        public Helpers.CommandExtended OnOpenWallCommand => _openWallCommand ?? (_openWallCommand = new Helpers.CommandExtended(ExecuteWallCommand));
        
        /// <summary>
        /// The Confianza, Policies, Agenda, Home and Settings handlers pass false as the second
        /// argument to PushAsync, while the remaining open handlers pass true.
        /// </summary>
        async System.Threading.Tasks.Task ExecutenOpenConfianzaCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new ConfianzaPage(), false);
        }

        async System.Threading.Tasks.Task ExecutenOpenPolicesCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new PoliciesPage(), false);
        }
        async System.Threading.Tasks.Task ExecutenOpenAgendaCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new AgendaPage(), false);
        }

        async System.Threading.Tasks.Task ExecuteOpenHomeCommand()
        {
              await NavigationPageHelper.Instance.PushAsync(new HomePage(), false);
        }
        
        async System.Threading.Tasks.Task ExecuteOpenSettingsCommand()
        {
          // Builds SettingsPage with false as its constructor argument.
          await NavigationPageHelper.Instance.PushAsync(new SettingsPage(false), false);
        }

        async System.Threading.Tasks.Task ExecuteOpenReconocimientosCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new ReconocimeintosPage(), true);
        }

        async System.Threading.Tasks.Task ExecuteFilosofiaCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new FilosofiaPage(), true);
        }

        async System.Threading.Tasks.Task ExecuteChatCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new Views.Chat.ConversationsPage(), true);
        }

        async System.Threading.Tasks.Task ExecuteWallCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new WallPage(), true);
        }

        async System.Threading.Tasks.Task ExecuteOpenAhorroCommand()
        {
            await NavigationPageHelper.Instance.PushAsync(new AhorroPage(), true);
        }


        private Helpers.CommandExtended _onBackPublickWallCommand;
        /// <summary>
        /// These back commands return to specific earlier pages through helper methods rather than
        /// popping a single page.
        /// </summary>
        public Helpers.CommandExtended OnBackPublickWallCommand => _onBackPublickWallCommand ?? (_onBackPublickWallCommand = new Helpers.CommandExtended(ExecuteBackPublickWallCommand));

        private Helpers.CommandExtended _onBackPublishReconCommand;
        public Helpers.CommandExtended OnBackPublishReconCommand => _onBackPublishReconCommand ?? (_onBackPublishReconCommand = new Helpers.CommandExtended(ExecuteBackPublishReconCommand));

        async System.Threading.Tasks.Task ExecuteBackPublickWallCommand()
        {
            // Delegates to PopToWall on NavigationPageHelper.Instance and completes when that
            // call's task completes.
            await NavigationPageHelper.Instance.PopToWall();
        }

        async System.Threading.Tasks.Task ExecuteBackPublishReconCommand()
        {
            // Delegates to PopToDarRecon on NavigationPageHelper.Instance and completes when that
            // call's task completes.
            await NavigationPageHelper.Instance.PopToDarRecon();
        }

    }


}
