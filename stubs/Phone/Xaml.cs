// Stands in for Silverlight's XAML loader behind Application.LoadComponent (and System.Windows.Markup): builds the XAML
// embedded in the app's assembly onto the component, by reflection: elements, attribute values converted to the
// property types, {StaticResource}, one-time {Binding Path, Source}, x:Name, x:Key, property elements, attached
// properties, content properties and event handlers on the component.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public sealed class XamlParseException : Exception
    {
        /// <summary>
        /// This stub carries only a message and an inner exception, with no LineNumber or
        /// LinePosition, unlike Silverlight's XamlParseException.
        /// </summary>
        public XamlParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace System.Windows
{
    internal sealed class Xaml
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        const string X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static Dictionary<string, Type> presentationTypes;

        readonly object root;
        readonly string path;
        readonly List<object> building = new List<object>();

        Xaml(object root, string path)
        {
            this.root = root;
            this.path = path;
        }

        // "/App;component/XAML/MainPage.xaml?x=1" and "/XAML/MainPage.xaml" both name the resource "XAML/MainPage.xaml".
        internal static string ResourcePath(Uri uri)
        {
            string text = uri.OriginalString;
            int query = text.IndexOf('?');
            text = (query < 0 ? text : text.Substring(0, query)).TrimStart('/');
            int component = text.IndexOf(";component/", StringComparison.Ordinal);
            return component < 0 ? text : text.Substring(component + 11);
        }

        static XElement Read(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                return stream == null ? null : XDocument.Load(stream).Root;
            }
        }

        // The x:Class of the page at that path, or null when there is no such XAML.
        internal static Type ClassOf(Assembly assembly, string path)
        {
            XElement xml = Read(assembly, path);
            string name = xml == null ? null : (string) xml.Attribute(XName.Get("Class", X));
            return name == null ? null : assembly.GetType(name);
        }

        internal static void Load(object component, Uri uri)
        {
            string path = ResourcePath(uri);
            XElement xml = Read(component.GetType().Assembly, path);
            if (xml == null)
            {
                throw new XamlParseException("No XAML resource " + path + " in " + component.GetType().Assembly.GetName().Name, null);
            }
            new Xaml(component, path).Apply(component, xml);
        }

        void Apply(object target, XElement element)
        {
            building.Add(target);
            try
            {
                foreach (XAttribute attribute in element.Attributes())
                {
                    string ns = attribute.Name.NamespaceName, name = attribute.Name.LocalName;
                    int dot = name.IndexOf('.');
                    if (attribute.IsNamespaceDeclaration)
                    {
                        continue;
                    }
                    if (ns == X)
                    {
                        if (name == "Name")
                        {
                            Register(attribute.Value, target);
                        }
                    }
                    else if (dot > 0)
                    {
                        SetAttached(target, TypeOf(ns.Length == 0 ? Presentation : ns, name.Substring(0, dot)), name.Substring(dot + 1), Value(attribute.Value));
                    }
                    else if (target.GetType().GetEvent(name) != null)
                    {
                        EventInfo info = target.GetType().GetEvent(name);
                        MethodInfo handler = root.GetType().GetMethod(attribute.Value, Any);
                        if (handler == null)
                        {
                            throw new MissingMethodException(root.GetType().FullName, attribute.Value);
                        }
                        info.AddEventHandler(target, Delegate.CreateDelegate(info.EventHandlerType, root, handler));
                    }
                    else
                    {
                        SetProperty(target, name, Value(attribute.Value));
                    }
                }
                foreach (XNode node in element.Nodes())
                {
                    XElement child = node as XElement;
                    if (child == null)
                    {
                        XText text = node as XText;
                        if (text != null && text.Value.Trim().Length > 0)
                        {
                            // Only the ends of the text are trimmed; runs of whitespace inside it
                            // are kept as written, unlike the XAML whitespace normalization that
                            // collapses them to single spaces.
                            AddContent(target, text.Value.Trim(), null);
                        }
                        continue;
                    }
                    string name = child.Name.LocalName;
                    int dot = name.IndexOf('.');
                    if (dot > 0)
                    {
                        PropertyElement(target, child, TypeOf(child.Name.NamespaceName, name.Substring(0, dot)), name.Substring(dot + 1));
                    }
                    else
                    {
                        AddContent(target, Create(child), Key(child));
                    }
                }
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw new XamlParseException(path + ": <" + element.Name.LocalName + ">: " + (e is TargetInvocationException ? e.InnerException : e).Message, e);
            }
            finally
            {
                building.RemoveAt(building.Count - 1);
            }
        }

        object Create(XElement element)
        {
            object item = Activator.CreateInstance(TypeOf(element.Name.NamespaceName, element.Name.LocalName), true);
            Apply(item, element);
            return item;
        }

        static string Key(XElement element)
        {
            return (string) element.Attribute(XName.Get("Key", X)) ?? (string) element.Attribute(XName.Get("Name", X));
        }

        void Register(string name, object item)
        {
            FrameworkElement scope = root as FrameworkElement;
            if (scope != null)
            {
                scope.RegisterName(name, item);
            }
            FrameworkElement element = item as FrameworkElement;
            if (element != null)
            {
                element.Name = name;
            }
        }

        // <Owner.Property>: the target's own property (set, or filled when it holds a collection), else an attached one.
        void PropertyElement(object target, XElement element, Type owner, string name)
        {
            List<XElement> children = element.Elements().ToList();
            // The owner type only has to be assignable from the target here, so a property element
            // written with a base class name also reaches the target's own property.
            PropertyInfo property = owner.IsInstanceOfType(target) ? PropertyOf(target.GetType(), name) : null;
            if (property == null)
            {
                SetAttached(target, owner, name, children.Count == 0 ? element.Value.Trim() : Create(children[0]));
                return;
            }
            if (children.Count == 0)
            {
                SetProperty(target, name, element.Value.Trim());
                return;
            }
            List<object> items = children.Select(Create).ToList();
            if (items.Count == 1 && property.CanWrite && property.PropertyType.IsInstanceOfType(items[0]))
            {
                property.SetValue(target, items[0]);
                return;
            }
            object collection = property.GetValue(target);
            for (int i = 0; i < items.Count; i++)
            {
                AddTo(collection, items[i], Key(children[i]));
            }
        }

        static void AddTo(object collection, object item, string key)
        {
            IDictionary dictionary = collection as IDictionary;
            if (dictionary != null)
            {
                dictionary[key] = item;
            }
            else
            {
                ((IList) collection).Add(item);
            }
        }

        void AddContent(object target, object item, string key)
        {
            ContentPropertyAttribute content = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
            if (content == null)
            {
                AddTo(target, item, key);
                return;
            }
            PropertyInfo property = PropertyOf(target.GetType(), content.Name);
            if (property.CanWrite && (item is string || property.PropertyType.IsInstanceOfType(item)))
            {
                property.SetValue(target, Convert(item, property.PropertyType));
            }
            else
            {
                AddTo(property.GetValue(target), item, key);
            }
        }

        static PropertyInfo PropertyOf(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        static void SetProperty(object target, string name, object value)
        {
            PropertyInfo property = PropertyOf(target.GetType(), name);
            if (property == null || !property.CanWrite)
            {
                throw new MissingMemberException(target.GetType().FullName, name);
            }
            property.SetValue(target, Convert(value, property.PropertyType));
        }

        static void SetAttached(object target, Type owner, string name, object value)
        {
            MethodInfo setter = owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
            if (setter == null)
            {
                throw new MissingMemberException(owner.FullName, name);
            }
            setter.Invoke(null, new[] { target, Convert(value, setter.GetParameters()[1].ParameterType) });
        }

        // Elements of the presentation namespace come from the stand-in's System.Windows namespaces; clr-namespace:NS
        // from the app's assembly, the stand-in's, or another assembly loaded beside them.
        Type TypeOf(string ns, string name)
        {
            Type type = null;
            if (ns == Presentation)
            {
                if (presentationTypes == null)
                {
                    presentationTypes = new Dictionary<string, Type>();
                    foreach (Type t in typeof(Xaml).Assembly.GetExportedTypes())
                    {
                        if (t.Namespace.StartsWith("System.Windows", StringComparison.Ordinal) && !presentationTypes.ContainsKey(t.Name))
                        {
                            presentationTypes[t.Name] = t;
                        }
                    }
                }
                presentationTypes.TryGetValue(name, out type);
            }
            else if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string full = ns.Substring(14).Split(';')[0] + "." + name;
                type = root.GetType().Assembly.GetType(full) ?? typeof(Xaml).Assembly.GetType(full);
                if (type == null)
                {
                    foreach (Assembly assembly in AssemblyLoadContext.GetLoadContext(typeof(Xaml).Assembly).Assemblies)
                    {
                        type = type ?? assembly.GetType(full);
                    }
                }
            }
            if (type == null)
            {
                throw new XamlParseException(path + ": unknown element " + name + " in " + ns, null);
            }
            return type;
        }

        // An attribute's value: a markup extension's result, else the text.
        object Value(string text)
        {
            if (text.StartsWith("{}", StringComparison.Ordinal))
            {
                return text.Substring(2);
            }
            int at = 0;
            return text.StartsWith("{", StringComparison.Ordinal) ? Extension(text, ref at) : text;
        }

        object Extension(string text, ref int at)
        {
            at++;
            string kind = Token(text, ref at);
            object positional = null;
            Dictionary<string, object> named = new Dictionary<string, object>();
            while (at < text.Length)
            {
                char c = text[at];
                if (c == '}')
                {
                    at++;
                    break;
                }
                if (c == ' ' || c == ',')
                {
                    at++;
                    continue;
                }
                object value = c == '{' ? Extension(text, ref at) : Token(text, ref at);
                if (at < text.Length && text[at] == '=')
                {
                    at++;
                    while (text[at] == ' ')
                    {
                        at++;
                    }
                    named[(string) value] = text[at] == '{' ? Extension(text, ref at) : Token(text, ref at);
                }
                else
                {
                    positional = value;
                }
            }
            object found;
            switch (kind)
            {
                case "StaticResource":
                    return Resource(positional ?? named["ResourceKey"]);
                case "Binding":
                    // Without a Source the value is the path walked from null, so it is null;
                    // Silverlight would resolve the path against the element's DataContext and
                    // keep the target updated as the source changes.
                    return Bind((string) (named.TryGetValue("Path", out found) ? found : positional), named.TryGetValue("Source", out found) ? found : null);
                case "x:Null":
                    return null;
            }
            // Markup extensions other than StaticResource, Binding and x:Null, for example
            // TemplateBinding or RelativeSource, are rejected here, unlike Silverlight's parser,
            // which supports them.
            throw new NotSupportedException("markup extension " + kind);
        }

        static string Token(string text, ref int at)
        {
            int start = at;
            while (at < text.Length && " ,=}".IndexOf(text[at]) < 0)
            {
                at++;
            }
            return text.Substring(start, at - start).Trim();
        }

        // From the resources of what is being built (innermost first), then the application's (which hold the theme).
        object Resource(object key)
        {
            for (int i = building.Count - 1; i >= 0; i--)
            {
                FrameworkElement element = building[i] as FrameworkElement;
                ResourceDictionary resources = element != null ? element.resources : building[i] is Application ? ((Application) building[i]).Resources : null;
                if (resources != null && resources.ContainsKey(key))
                {
                    return resources[key];
                }
            }
            if (Application.Current != null && Application.Current.Resources.ContainsKey(key))
            {
                return Application.Current.Resources[key];
            }
            throw new KeyNotFoundException("no resource " + key);
        }

        // Evaluated once: each step of the path is a property, instance or static.
        static object Bind(string propertyPath, object source)
        {
            object value = source;
            foreach (string step in (propertyPath ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (value == null)
                {
                    break;
                }
                PropertyInfo property = value.GetType().GetProperty(step, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                value = property.GetValue(property.GetMethod.IsStatic ? null : value);
            }
            return value;
        }

        /// <summary>
        /// Only the types listed below get a XAML-style conversion; any other type falls through to
        /// Convert.ChangeType, which fails for most types where Silverlight would use a registered
        /// type converter.
        /// </summary>
        static object Convert(object value, Type type)
        {
            string text = value as string;
            if (text == null || type == typeof(string) || type == typeof(object))
            {
                return value;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(double))
            {
                return text == "Auto" ? double.NaN : double.Parse(text, Invariant);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Thickness))
            {
                double[] n = Numbers(text);
                // Two numbers give left and right, then top and bottom, as in Silverlight, where
                // four numbers give left, top, right and bottom in that order.
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(CornerRadius))
            {
                return new CornerRadius(double.Parse(text, Invariant));
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }
                bool star = text.EndsWith("*", StringComparison.Ordinal);
                return star ? new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), Invariant), GridUnitType.Star) : new GridLength(double.Parse(text, Invariant));
            }
            if (type == typeof(Color))
            {
                return ColorOf(text);
            }
            if (type.IsAssignableFrom(typeof(SolidColorBrush)))
            {
                return new SolidColorBrush(ColorOf(text));
            }
            if (type == typeof(Duration))
            {
                return text == "Automatic" ? Duration.Automatic : new Duration(TimeSpan.Parse(text, Invariant));
            }
            if (type == typeof(KeyTime))
            {
                return KeyTime.FromTimeSpan(TimeSpan.Parse(text, Invariant));
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, Invariant);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type.IsAssignableFrom(typeof(BitmapImage)))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            if (type == typeof(FontFamily))
            {
                return new FontFamily(text);
            }
            if (type == typeof(PropertyPath))
            {
                return new PropertyPath(text);
            }
            return System.Convert.ChangeType(text, type, Invariant);
        }

        static double[] Numbers(string text)
        {
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, Invariant)).ToArray();
        }

        // #AARRGGBB, #RRGGBB or a name of Colors.
        static Color ColorOf(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, Invariant);
                if (text.Length == 7)
                {
                    argb |= 0xFF000000;
                }
                return Color.FromArgb((byte) (argb >> 24), (byte) (argb >> 16), (byte) (argb >> 8), (byte) argb);
            }
            PropertyInfo named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null)
            {
                throw new FormatException("unknown colour " + text);
            }
            return (Color) named.GetValue(null);
        }
    }
}
