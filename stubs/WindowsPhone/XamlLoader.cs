// Stand-in for Silverlight's run-time XAML parser (Application.LoadComponent): reads the app's
// embedded XAML, applies the root element to the component, creates the other elements, names
// them, joins event attributes to the component's methods and records bindings.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    internal class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private object owner;
        private FrameworkElement scope;
        private List<object> stack;

        /// <summary>Loads "/Assembly;component/path.xaml" onto the component.</summary>
        public static void Load(object component, Uri uri)
        {
            string[] parts = uri.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            XElement root = Read(AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == parts[0]), parts[1]);
            new XamlLoader { owner = component, scope = component as FrameworkElement, stack = new List<object>() }.Apply(root, component);
        }

        /// <summary>Makes an instance of the x:Class of the app's XAML at the URI (a page).</summary>
        public static object CreateClassOf(Uri uri)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement root = Read(app, uri.OriginalString.TrimStart('/'));
            try
            {
                return Activator.CreateInstance(app.GetType((string)root.Attribute(X + "Class"), true));
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>Makes one element tree of a template; its events go to the template's owner.</summary>
        public static object Create(XElement element, object owner, List<object> stack)
        {
            return new XamlLoader { owner = owner, stack = stack }.Create(element);
        }

        private static XElement Read(Assembly assembly, string path)
        {
            Stream stream = assembly.GetManifestResourceStream(path);
            if (stream == null) throw new InvalidOperationException("No XAML resource " + path + ".");
            using (stream) return XElement.Load(stream);
        }

        private object Create(XElement element)
        {
            Type type = TypeOf(element.Name);
            if (type == typeof(DataTemplate)) return new DataTemplate { Xaml = element, Owner = owner };
            object created = Activator.CreateInstance(type);
            Apply(element, created);
            return created;
        }

        private static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            string[] candidates = ns == Presentation
                ? new[] { "System.Windows.Controls.", "System.Windows.", "System.Windows.Controls.Primitives." }
                : new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] + "." };
            foreach (string prefix in candidates)
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(prefix + name.LocalName);
                    if (type != null) return type;
                }
            throw new InvalidOperationException("Unknown XAML element " + name + ".");
        }

        private void Apply(XElement element, object target)
        {
            stack.Add(target);
            // Attributes with a namespace other than x:Name, and dotted attached properties such
            // as Grid.Row, are dropped here. Silverlight's parser applies attached properties to
            // the element.
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                    if (scope != null) scope.NameScope[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains('.'))
                    SetMember(target, attribute.Name.LocalName, attribute.Value);
            }
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                    SetPropertyElement(target, child);
                else
                    AddChild(target, Create(child));
            }
            stack.RemoveAt(stack.Count - 1);
        }

        private void SetMember(object target, string name, string value)
        {
            EventInfo e = target.GetType().GetEvent(name);
            if (e != null)
            {
                MethodInfo handler = owner.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, owner, handler));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            // An attribute that names no writable property or event is skipped silently here.
            // Silverlight throws a XamlParseException for an unknown attribute.
            if (property == null || !property.CanWrite) return;
            if (value.StartsWith("{Binding"))
                ((FrameworkElement)target).Bindings.Add(new KeyValuePair<PropertyInfo, Binding>(property, ParseBinding(value)));
            else if (value.StartsWith("{StaticResource "))
            {
                // A missing key, or a resource of the wrong type, leaves the property unset here.
                // Silverlight fails the load when a StaticResource key is not found.
                object resource = FindResource(value);
                if (resource != null && property.PropertyType.IsInstanceOfType(resource)) property.SetValue(target, resource);
            }
            else
            {
                // Text that cannot be converted to the property's type is swallowed, so the
                // property keeps its default. Silverlight reports a parse error instead.
                try { property.SetValue(target, ConvertText(value, property.PropertyType)); }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
        }

        private static object ConvertText(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>{StaticResource key}: the element chain's Resources, then the application's.</summary>
        private object FindResource(string markup)
        {
            string key = markup.Trim('{', '}').Substring("StaticResource ".Length).Trim();
            object found;
            for (int i = stack.Count - 1; i >= 0; i--)
                if (stack[i] is FrameworkElement element && element.HasResources && element.Resources.TryGetValue(key, out found)) return found;
            return Application.Current.Resources.TryGetValue(key, out found) ? found : null;
        }

        /// <summary>{Binding}, {Binding Path}, {Binding Path=P, Converter={StaticResource k}, ConverterParameter=v}.</summary>
        private Binding ParseBinding(string markup)
        {
            // Only Path, Converter and ConverterParameter are read; keys such as Mode or
            // ElementName are ignored. The recorded binding gets its value only when
            // RefreshBindings runs, while Silverlight updates bound targets on change
            // notification.
            Binding binding = new Binding();
            string body = markup.Substring("{Binding".Length, markup.Length - "{Binding".Length - 1);
            int depth = 0, start = 0;
            List<string> parts = new List<string>();
            for (int i = 0; i <= body.Length; i++)
            {
                if (i == body.Length || (body[i] == ',' && depth == 0)) { parts.Add(body.Substring(start, i - start).Trim()); start = i + 1; }
                else if (body[i] == '{') depth++;
                else if (body[i] == '}') depth--;
            }
            foreach (string part in parts.Where(p => p.Length > 0))
            {
                int equals = part.IndexOf('=');
                string name = equals < 0 ? "Path" : part.Substring(0, equals).Trim();
                string value = equals < 0 ? part : part.Substring(equals + 1).Trim();
                if (name == "Path") binding.Path = value;
                else if (name == "Converter") binding.Converter = (IValueConverter)FindResource(value);
                else if (name == "ConverterParameter") binding.ConverterParameter = value;
            }
            return binding;
        }

        /// <summary>Owner.Property elements set or fill the property; unknown ones are skipped.</summary>
        private void SetPropertyElement(object target, XElement element)
        {
            PropertyInfo property = target.GetType().GetProperty(element.Name.LocalName.Split('.')[1]);
            if (property == null) return;
            object value = property.GetValue(target);
            foreach (XElement child in element.Elements())
            {
                object created = Create(child);
                if (value is ResourceDictionary dictionary) dictionary[(string)child.Attribute(X + "Key")] = created;
                else if (value is IList list && !(created is IList)) list.Add(created);
                else property.SetValue(target, created);
            }
        }

        private static void AddChild(object parent, object child)
        {
            if (parent is Panel panel) panel.Children.Add((UIElement)child);
            else if (parent is ItemsControl items) items.Items.Add(child);
            else if (parent is ContentControl content) content.Content = child;
            else if (parent is Popup popup) popup.Child = (UIElement)child;
            else if (parent is ApplicationBar bar) bar.Buttons.Add((ApplicationBarIconButton)child);
            else throw new InvalidOperationException(parent.GetType().Name + " holds no child elements.");
        }
    }
}
