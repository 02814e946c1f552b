// Stand-in for the phone device: starts TrainSelectApp as the phone does (Launching, then the
// manifest's start page), takes a user's taps, typing and back key, and writes the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneEmulator
{
    public class Phone
    {
        private static readonly TimeSpan IdleLimit = TimeSpan.FromSeconds(30);
        private TrainSelectApp.App app;

        public bool IsClosed { get { return PhoneApplicationService.Current.IsClosed; } }

        private PhoneApplicationFrame Frame { get { return app.RootFrame; } }

        /// <summary>Starts the app on the given isolated store folder and returns the first screen.</summary>
        public string Start(string isolatedStore)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            PhoneHost.IsolatedStore = isolatedStore;
            PhoneHost.OpenPopups.Clear();
            PhoneHost.Notices.Clear();
            Dispatcher.Current = new Dispatcher();
            app = new TrainSelectApp.App();
            string startPage = (string)XElement.Load("Properties/WMAppManifest.xml").Descendants("DefaultTask").First().Attribute("NavigationPage");
            return Do(() =>
            {
                PhoneApplicationService.Current.Launch();
                Frame.Navigate(new Uri("/" + startPage, UriKind.Relative));
            });
        }

        /// <summary>Runs one command (tap, type, icon, pick, back, screen) and returns the screen.</summary>
        public string Run(string command)
        {
            string[] words = command.Trim().Split(' ', 3);
            string target = words.Length > 1 ? words[1] : null;
            if (target == null && words[0] != "screen" && words[0] != "back") words[0] = "";
            switch (words[0])
            {
                case "screen":
                    return Screen();
                case "back":
                    return Do(Frame.PressBack);
                case "tap":
                    ApplicationBarIconButton button = AppBar().FirstOrDefault(b => b.Text == target);
                    if (button != null) return Do(button.RaiseClick);
                    FrameworkElement element = Find(target);
                    if (element is Button pressed) return Do(pressed.RaiseClick);
                    return element == null ? Missing(target) : Do(() => Tap(element));
                case "type":
                    FrameworkElement box = Find(target);
                    string text = words.Length > 2 ? words[2] : "";
                    if (box is TextBox textBox) return Do(() => textBox.Text = text);
                    if (box is AutoCompleteBox autoComplete) return Do(() => autoComplete.Text = text);
                    return Missing(target);
                case "icon":
                    return Find(target) is PhoneTextBox phoneTextBox ? Do(phoneTextBox.RaiseActionIconTapped) : Missing(target);
                case "pick":
                    int index;
                    List<FrameworkElement> items = Find(target) is ListBox list ? list.VisualChildren.ToList() : new List<FrameworkElement>();
                    if (words.Length < 3 || !int.TryParse(words[2], out index) || index < 0 || index >= items.Count) return Missing(command.Trim());
                    return Do(() => Tap(Shown(items[index]).FirstOrDefault(e => !e.VisualChildren.Any()) ?? items[index]));
                default:
                    return "?? commands: tap X, type X text, icon X, pick L N, back, screen, quit\n";
            }
        }

        /// <summary>The back key on the start page: the app closes.</summary>
        public void Close()
        {
            if (!IsClosed) Do(PhoneApplicationService.Current.Close);
        }

        private string Do(Action action)
        {
            Dispatcher.Current.BeginInvoke(action);
            // Each command waits at most IdleLimit for the app to go idle, then returns whatever
            // screen exists, whereas the phone keeps running the app without a limit.
            Dispatcher.Current.RunUntilIdle(IdleLimit);
            return Screen();
        }

        private static string Missing(string what)
        {
            return "?? nothing shown as " + what + "\n";
        }

        /// <summary>Tap is raised on the element, then on each ancestor; inside a list item it selects that item first.</summary>
        private static void Tap(FrameworkElement element)
        {
            for (FrameworkElement e = element; e.Parent != null; e = e.Parent)
                if (e.Parent is ListBox list && list.ItemOf(e) != null) list.SelectedItem = list.ItemOf(e);
            GestureEventArgs args = new GestureEventArgs();
            for (FrameworkElement e = element; e != null; e = e.Parent) e.RaiseTap(args);
        }

        private IEnumerable<FrameworkElement> Roots()
        {
            foreach (Popup popup in Enumerable.Reverse(PhoneHost.OpenPopups.ToList())) yield return popup;
            if (Frame.Content is FrameworkElement page) yield return page;
        }

        private IEnumerable<ApplicationBarIconButton> AppBar()
        {
            PhoneApplicationPage page = Frame.Content as PhoneApplicationPage;
            return page != null && page.ApplicationBar != null && page.ApplicationBar.IsVisible ? page.ApplicationBar.Buttons : Enumerable.Empty<ApplicationBarIconButton>();
        }

        /// <summary>The first shown element named X or showing the text X; popups before the page.</summary>
        private FrameworkElement Find(string name)
        {
            return Roots().SelectMany(Shown).FirstOrDefault(e => e.Name == name || (name != null && TextOf(e) == name));
        }

        private static IEnumerable<FrameworkElement> Shown(FrameworkElement element)
        {
            if (element.Visibility == Visibility.Collapsed) return Enumerable.Empty<FrameworkElement>();
            return new[] { element }.Concat(element.VisualChildren.SelectMany(Shown));
        }

        private static string TextOf(FrameworkElement element)
        {
            if (element is TextBlock block) return block.Text;
            if (element is Button button) return button.Content as string;
            if (element is HubTile tile) return tile.Title;
            return null;
        }

        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (FrameworkElement root in Roots().Reverse())
            {
                screen.AppendLine(root is Popup ? "-- popup --" : "== " + root.GetType().Name + " ==");
                Write(screen, root, "  ");
            }
            if (AppBar().Any()) screen.AppendLine("-- app bar: " + string.Join(" ", AppBar().Select(b => "(" + b.Text + ")")));
            foreach (string notice in PhoneHost.Notices) screen.AppendLine("!! " + notice);
            PhoneHost.Notices.Clear();
            if (IsClosed) screen.AppendLine("-- app closed --");
            return screen.ToString();
        }

        private static void Write(StringBuilder screen, FrameworkElement element, string indent)
        {
            if (element.Visibility == Visibility.Collapsed) return;
            string text = TextOf(element);
            if (element is TextBlock && !string.IsNullOrEmpty(text)) screen.AppendLine(indent + text);
            else if (text != null && !(element is TextBlock)) screen.AppendLine(indent + "(" + text + ")");
            else if (element is TextBox box) screen.AppendLine(indent + "[" + box.Name + ": " + box.Text + "]");
            else if (element is AutoCompleteBox auto)
                screen.AppendLine(indent + "[" + auto.Name + ": " + auto.Text + "]" + (auto.Suggestions().Any() ? " → " + string.Join(" ", auto.Suggestions()) : ""));
            else if (element is PerformanceProgressBar) screen.AppendLine(indent + "loading…");
            else if (element is ListBox list)
            {
                List<FrameworkElement> items = list.VisualChildren.ToList();
                for (int i = 0; i < items.Count; i++) screen.AppendLine(indent + "#" + i + " " + Line(items[i]));
            }
            else if (element is StackPanel panel && panel.Orientation == Orientation.Horizontal) screen.AppendLine(indent + Line(panel));
            else if (element is PivotItem pivotItem)
            {
                screen.AppendLine(indent + "<" + pivotItem.Header + ">");
                foreach (FrameworkElement child in element.VisualChildren) Write(screen, child, indent + "  ");
            }
            else foreach (FrameworkElement child in element.VisualChildren) Write(screen, child, indent);
        }

        /// <summary>The shown texts of a tree on one line.</summary>
        private static string Line(FrameworkElement element)
        {
            return string.Join(" ", Shown(element).Where(e => !string.IsNullOrEmpty(TextOf(e))).Select(e => e is TextBlock ? TextOf(e) : "(" + TextOf(e) + ")"));
        }
    }
}
