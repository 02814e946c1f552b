// Stand-in for Silverlight's System.Windows core (elements, application, bindings, message box):
// only the members that TrainSelectApp's code and XAML use, plus what the emulator reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>Raises Tap here with this element as sender (the phone routes it up).</summary>
        public void RaiseTap(GestureEventArgs e)
        {
            if (Tap != null) Tap(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private ResourceDictionary resources;
        internal readonly Dictionary<string, object> NameScope = new Dictionary<string, object>();
        internal readonly List<KeyValuePair<Reflection.PropertyInfo, Binding>> Bindings = new List<KeyValuePair<Reflection.PropertyInfo, Binding>>();

        public string Name { get; set; }
        public object Tag { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public event RoutedEventHandler Loaded;

        /// <summary>Inherited from the nearest ancestor that has one.</summary>
        public object DataContext
        {
            get { return dataContext ?? (Parent == null ? null : Parent.DataContext); }
            set { dataContext = value; }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
        }

        internal bool HasResources { get { return resources != null; } }

        public object FindName(string name)
        {
            object found;
            return NameScope.TryGetValue(name, out found) ? found : null;
        }

        /// <summary>The elements this one holds, in order (the emulator walks them).</summary>
        public virtual IEnumerable<FrameworkElement> VisualChildren { get { return Enumerable.Empty<FrameworkElement>(); } }

        /// <summary>Raises Loaded over this element's tree, top-down.</summary>
        public void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
            foreach (FrameworkElement child in VisualChildren.ToList()) child.RaiseLoaded();
        }

        /// <summary>Sets every bound property of this tree from its DataContext.</summary>
        public void RefreshBindings()
        {
            foreach (var pair in Bindings) pair.Key.SetValue(this, pair.Value.Evaluate(this, pair.Key.PropertyType));
            foreach (FrameworkElement child in VisualChildren.ToList()) child.RefreshBindings();
        }

        internal static void Adopt(FrameworkElement parent, object child)
        {
            FrameworkElement element = child as FrameworkElement;
            if (element != null) element.Parent = parent;
        }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    /// <summary>Keeps its XAML and the component it came from; instantiated per item.</summary>
    public class DataTemplate : DependencyObject
    {
        internal Xml.Linq.XElement Xaml;
        internal object Owner;

        public FrameworkElement LoadContent(object item)
        {
            FrameworkElement root = (FrameworkElement)XamlLoader.Create(Xaml.Elements().First(), Owner, new List<object>());
            root.DataContext = item;
            return root;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class Settings { public bool EnableFrameRateCounter { get; set; } }

    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }

    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            ApplicationLifetimeObjects = new List<object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; private set; }
        public List<object> ApplicationLifetimeObjects { get; private set; }
        public SilverlightHost Host { get; private set; }
        public UIElement RootVisual { get; set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Parses the embedded XAML named by the URI onto the component, as Silverlight does at run time.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        /// <summary>Gives an exception from app code to UnhandledException; true when a handler handled it.</summary>
        public bool ReportUnhandled(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(ex);
            if (UnhandledException != null) UnhandledException(this, args);
            return args.Handled;
        }
    }

    public enum MessageBoxResult { OK }

    public static class MessageBox
    {
        /// <summary>The phone shows the text until OK; here it goes to the next screen.</summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            PhoneHost.Notices.Add(messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    /// <summary>What the stand-in phone keeps beside the app: the isolated store folder, open popups, notices.</summary>
    public static class PhoneHost
    {
        public static string IsolatedStore = "IsolatedStore";
        public static readonly List<Controls.Primitives.Popup> OpenPopups = new List<Controls.Primitives.Popup>();
        public static readonly List<string> Notices = new List<string>();
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Data
{
    using System.Globalization;

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        /// <summary>The value for the target: none while the path cannot be followed.</summary>
        internal object Evaluate(FrameworkElement target, Type targetType)
        {
            object value = target.DataContext;
            if (value == null) return null;
            foreach (string part in (Path ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
            {
                Reflection.PropertyInfo property = value == null ? null : value.GetType().GetProperty(part);
                if (property == null) return null;
                value = property.GetValue(value);
            }
            if (Converter != null) value = Converter.Convert(value, targetType, ConverterParameter, CultureInfo.CurrentCulture);
            return targetType == typeof(string) && value != null ? value.ToString() : value;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo { }
}

namespace System.Windows.Ink
{
    public class Stroke { }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard { }
}

namespace System.Windows.Documents
{
    public class Run { }
}
