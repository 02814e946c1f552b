// Stand-in for Silverlight's System.Windows.Controls and Controls.Primitives: the controls that
// TrainSelectApp's XAML and code use, with the members they use.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;
        public UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            FrameworkElement.Adopt(owner, item);
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        public override IEnumerable<FrameworkElement> VisualChildren { get { return Children.OfType<FrameworkElement>(); } }
    }

    public class Grid : Panel { }

    public enum Orientation { Vertical, Horizontal }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Starts as null here; Silverlight's TextBlock.Text starts as an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Image : FrameworkElement
    {
        public string Source { get; set; }
    }

    public class ContentControl : FrameworkElement
    {
        private object content;

        public object Content
        {
            get { return content; }
            set { content = value; Adopt(this, value); }
        }

        public override IEnumerable<FrameworkElement> VisualChildren { get { return Content is FrameworkElement element ? new[] { element } : Enumerable.Empty<FrameworkElement>(); } }
    }

    public class UserControl : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        public void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    /// <summary>Shows Items, or ItemsSource when set, each item through ItemTemplate.</summary>
    public class ItemsControl : FrameworkElement
    {
        private IEnumerable itemsSource;
        private List<object> shownItems = new List<object>();
        private List<FrameworkElement> itemElements = new List<FrameworkElement>();

        public List<object> Items { get; } = new List<object>();
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            // Items is left as it is and just ignored while this is set, whereas Silverlight
            // throws if Items is not empty when ItemsSource is set.
            set { if (itemsSource != value) { itemsSource = value; OnItemsSourceChanged(); } }
        }

        protected virtual void OnItemsSourceChanged() { }

        /// <summary>The item elements, made again whenever the items have changed.</summary>
        public override IEnumerable<FrameworkElement> VisualChildren
        {
            get
            {
                List<object> items = (ItemsSource ?? Items).Cast<object>().ToList();
                if (!items.SequenceEqual(shownItems))
                {
                    itemElements = items.Select(MakeItemElement).ToList();
                    shownItems = items;
                }
                return itemElements;
            }
        }

        private FrameworkElement MakeItemElement(object item)
        {
            FrameworkElement element = item as FrameworkElement;
            if (element == null)
                element = ItemTemplate != null ? ItemTemplate.LoadContent(item) : new TextBlock { Text = item.ToString(), DataContext = item };
            Adopt(this, element);
            return element;
        }

        /// <summary>The item that an item element shows, or null.</summary>
        public object ItemOf(FrameworkElement element)
        {
            int index = itemElements.IndexOf(element);
            return index < 0 ? null : shownItems[index];
        }
    }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// A plain property here: setting it raises no SelectionChanged and keeps no SelectedIndex,
        /// unlike Silverlight's ListBox.
        /// </summary>
        public object SelectedItem { get; set; }

        protected override void OnItemsSourceChanged() { SelectedItem = null; }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>Shown over the page while open.</summary>
    public class Popup : FrameworkElement
    {
        private bool isOpen;
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set { child = value; Adopt(this, value); }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value) return;
                isOpen = value;
                if (isOpen)
                {
                    PhoneHost.OpenPopups.Add(this);
                    RaiseLoaded();
                }
                else PhoneHost.OpenPopups.Remove(this);
            }
        }

        public override IEnumerable<FrameworkElement> VisualChildren { get { return Child is FrameworkElement element ? new[] { element } : Enumerable.Empty<FrameworkElement>(); } }
    }
}
