// Stands in for the Forms Android platform (renderers, dialogs): it follows which page is on screen, sends Appearing/Disappearing,
// loads the web views shown, and holds the alerts and action sheets shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Platform
    {
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly ConditionalWeakTable<WebView, object> webViews = new ConditionalWeakTable<WebView, object>();
        List<Page> shown = new List<Page>();
        bool visible;

        Platform(global::Android.App.Activity activity, Application application)
        {
            Activity = activity;
            Application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Add(new Dialog(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Add(new Dialog(args)));
            Looper.MainLooper.AfterEach += Sync;
        }

        /// <summary>The platform of the loaded app (the last LoadApplication).</summary>
        public static Platform Current { get; private set; }
        public global::Android.App.Activity Activity { get; }
        public Application Application { get; }
        /// <summary>The page on screen: the top modal, else the main page, down through navigation, flyout and tab pages.</summary>
        public Page VisiblePage => shown.LastOrDefault();
        /// <summary>Alerts and action sheets on screen, the top one last (a copy, safe to read from any thread).</summary>
        public IReadOnlyList<Dialog> Dialogs { get { lock (dialogs) return dialogs.ToArray(); } }

        void Add(Dialog dialog) { lock (dialogs) dialogs.Add(dialog); }

        internal static void Attach(global::Android.App.Activity activity, Application application)
        {
            if (Current != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(Current, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Current, Page.ActionSheetSignalName);
                Looper.MainLooper.AfterEach -= Current.Sync;
            }
            Current = new Platform(activity, application);
        }

        /// <summary>The activity is on screen: pages appear from now on.</summary>
        internal void Show() { visible = true; Sync(); }

        /// <summary>Hardware back: the top dialog is cancelled, else the top page handles it (a modal pops itself,
        /// a navigation page pops). False when nothing handled it, so the activity finishes.</summary>
        public bool SendBackButtonPressed()
        {
            var top = Dialogs.LastOrDefault(d => !d.IsAnswered);
            if (top != null) { top.Dismiss(); return true; }
            var main = Application.MainPage;
            var root = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            return root?.SendBackButtonPressed() ?? false;
        }

        /// <summary>Runs after every main-thread message: marks pages platform-enabled, so alerts reach the
        /// screen, sends Disappearing/Appearing when the page on screen changed, and loads its web views.</summary>
        public void Sync()
        {
            lock (dialogs) dialogs.RemoveAll(d => d.IsAnswered);
            Follow();
            if (visible && VisiblePage != null) Render(VisiblePage);
        }

        void Follow()
        {
            for (int pass = 0; pass < 10; pass++) // an Appearing handler may change the page again
            {
                var main = Application.MainPage;
                if (main == null) return;
                var modals = main.Navigation.ModalStack;
                Enable(main);
                foreach (var modal in modals) Enable(modal);
                if (!visible) return;
                var chain = new List<Page>();
                for (var page = modals.LastOrDefault() ?? main; page != null; page = Inner(page)) chain.Add(page);
                if (chain.SequenceEqual(shown)) return;
                var old = shown;
                shown = chain;
                foreach (var page in Enumerable.Reverse(old)) if (!chain.Contains(page)) page.SendDisappearing();
                foreach (var page in chain) if (!old.Contains(page)) page.SendAppearing();
            }
        }

        /// <summary>A web view on screen loads its source, and again each time the source changes.</summary>
        void Render(Element element)
        {
            if (element is VisualElement view && !view.IsVisible) return;
            if (element is WebView web && !webViews.TryGetValue(web, out _))
            {
                webViews.Add(web, null);
                web.PropertyChanged += (s, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) Load(web); };
                Load(web);
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Render(child);
        }

        /// <summary>Navigating now, Navigated once the page has loaded; an app asset (file:///android_asset/...) loads
        /// from the Assets folder beside the app, and fails when it is not there.</summary>
        static void Load(WebView web)
        {
            if (web.Source == null) return;
            var url = (web.Source as UrlWebViewSource)?.Url;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
            web.SendNavigating(navigating);
            if (navigating.Cancel) return;
            const string assets = "file:///android_asset/";
            var found = url == null || !url.StartsWith(assets) || File.Exists(Path.Combine(AppContext.BaseDirectory, "Assets", url.Substring(assets.Length)));
            Looper.MainLooper.Post(() => web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url,
                found ? WebNavigationResult.Success : WebNavigationResult.Failure)));
        }

        static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: return nav.CurrentPage;
                case FlyoutPage flyout: return flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                case IPageContainer<Page> container: return container.CurrentPage;
                default: return null;
            }
        }

        static void Enable(Page page)
        {
            if (page == null) return;
            if (!page.IsPlatformEnabled) page.IsPlatformEnabled = true;
            if (page is NavigationPage nav) foreach (var child in nav.Navigation.NavigationStack) Enable(child);
            else if (page is FlyoutPage flyout) { Enable(flyout.Flyout); Enable(flyout.Detail); }
            else if (page is MultiPage<Page> multi) foreach (var child in multi.Children) Enable(child);
        }
    }

    /// <summary>An alert (Accept/Cancel) or an action sheet (Destruction, Items, Cancel) on screen.</summary>
    public sealed class Dialog
    {
        readonly AlertArguments alert;
        readonly ActionSheetArguments sheet;

        internal Dialog(AlertArguments alert) { this.alert = alert; }
        internal Dialog(ActionSheetArguments sheet) { this.sheet = sheet; }

        public bool IsActionSheet => sheet != null;
        public string Title => alert?.Title ?? sheet.Title;
        public string Message => alert?.Message;
        public string Accept => alert?.Accept;
        public string Cancel => alert?.Cancel ?? sheet.Cancel;
        public string Destruction => sheet?.Destruction;
        public IReadOnlyList<string> Items => sheet == null ? new string[0] : sheet.Buttons.ToArray();
        public bool IsAnswered { get; private set; }

        /// <summary>Presses a button by its text: an alert answers whether it was Accept, a sheet answers the text.</summary>
        public void Press(string button)
        {
            if (IsAnswered) return;
            IsAnswered = true;
            if (alert != null) alert.SetResult(button != null && button == alert.Accept);
            else sheet.SetResult(button);
        }

        /// <summary>Closed without a button (back, or a touch outside): false, or null for a sheet.</summary>
        public void Dismiss() => Press(null);
    }
}
