// Stand-in for the phone's own assemblies (Microsoft.Phone, the Silverlight toolkit) and for
// System.Windows.Navigation: pages, the frame with its back stack, the back key, the app bar,
// the lifetime service and the launchers that TrainSelectApp uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Carries no Uri, Content or NavigationMode here, unlike the real NavigationEventArgs, which
    /// reports the target URI and the page shown.
    /// </summary>
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
    }
}

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// This page has no OnNavigatedTo or OnNavigatedFrom to override, unlike the real Page. The
    /// real frame calls those on each navigation; here a page only sees Loaded, raised after Show
    /// sets it as Content.
    /// </summary>
    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null) BackKeyPress(this, e);
        }
    }

    /// <summary>Shows one page at a time; the pages left behind wait on the back stack.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        private readonly NavigationService service;

        public PhoneApplicationFrame() { service = new NavigationService(this); }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>Completes on the dispatcher: makes the page of the URI's XAML, keeps the current one.</summary>
        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() =>
            {
                PhoneApplicationPage page;
                try
                {
                    page = (PhoneApplicationPage)XamlLoader.CreateClassOf(source);
                }
                catch (Exception ex)
                {
                    NavigationFailedEventArgs failed = new NavigationFailedEventArgs(ex);
                    if (NavigationFailed != null) NavigationFailed(this, failed);
                    if (failed.Handled) return;
                    throw;
                }
                if (Content is PhoneApplicationPage current) backStack.Push(current);
                Show(page);
            });
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("No entries in the back stack.");
            Dispatcher.BeginInvoke(() => Show(backStack.Pop()));
        }

        /// <summary>The hardware back key: the page may cancel it; with nothing to go back to, the app closes.</summary>
        public void PressBack()
        {
            CancelEventArgs args = new CancelEventArgs();
            if (Content is PhoneApplicationPage page) page.RaiseBackKeyPress(args);
            if (args.Cancel) return;
            if (CanGoBack) GoBack();
            else PhoneApplicationService.Current.Close();
        }

        private void Show(PhoneApplicationPage page)
        {
            page.NavigationService = service;
            Content = page;
            if (Navigated != null) Navigated(this, new NavigationEventArgs());
            page.RaiseLoaded();
        }
    }

    public class PhoneTextBox : TextBox
    {
        public string Hint { get; set; }
        public string ActionIcon { get; set; }
        public event EventHandler ActionIconTapped;

        public void RaiseActionIconTapped()
        {
            if (ActionIconTapped != null) ActionIconTapped(this, EventArgs.Empty);
        }
    }

    public enum AutoCompleteFilterMode { None, StartsWith, Contains }

    public class AutoCompleteBox : FrameworkElement
    {
        public string Text { get; set; } = "";
        public IEnumerable ItemsSource { get; set; }
        public string ValueMemberPath { get; set; }
        public AutoCompleteFilterMode FilterMode { get; set; } = AutoCompleteFilterMode.StartsWith;
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>The values of the items that the filter finds for the typed text.</summary>
        public IEnumerable<string> Suggestions()
        {
            if (string.IsNullOrEmpty(Text) || ItemsSource == null || FilterMode == AutoCompleteFilterMode.None) return Enumerable.Empty<string>();
            // Matching here is case-sensitive, because it uses string.StartsWith and
            // string.Contains. The toolkit's StartsWith and Contains modes ignore case and have
            // separate case-sensitive modes.
            return ItemsSource.Cast<object>()
                .Select(item => ValueMemberPath == null ? item.ToString() : Convert.ToString(item.GetType().GetProperty(ValueMemberPath).GetValue(item)))
                .Where(value => FilterMode == AutoCompleteFilterMode.Contains ? value.Contains(Text) : value.StartsWith(Text));
        }
    }

    public class HubTile : FrameworkElement
    {
        public string Title { get; set; }
    }

    public class Pivot : ItemsControl
    {
        public string Title { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class PerformanceProgressBar : FrameworkElement
    {
        public bool IsIndeterminate { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    /// <summary>Raises the app's lifetime events.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public bool IsClosed { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
#pragma warning disable CS0067 // this phone never sends the app to the background, so these never fire
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        public void Launch()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        public void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public event EventHandler Click;

        public void RaiseClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>The phone would open the store's review page; here it is written on the screen.</summary>
    public class MarketplaceReviewTask
    {
        public void Show() { PhoneHost.Notices.Add("MarketplaceReviewTask: 应用评分页"); }
    }

    /// <summary>The phone would open a new e-mail; here it is written on the screen.</summary>
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show() { PhoneHost.Notices.Add("EmailComposeTask: To " + To + ", Subject " + Subject); }
    }
}
