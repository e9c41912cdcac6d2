/*
 * Stand-in for Silverlight's XAML parser (XamlReader, behind Application.LoadComponent) and for
 * DataTemplate. It reads the XAML this project holds: elements of the default xmlns and of
 * clr-namespaces, attributes with plain conversions, property elements, content properties,
 * x:Name, event attributes wired to the root's methods, {Binding} and {StaticResource}.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// The base of templates.
    /// </summary>
    public abstract class FrameworkTemplate : DependencyObject
    {
    }

    /// <summary>
    /// XAML kept unbuilt, built afresh for each item; its names go into its own root's scope.
    /// </summary>
    public class DataTemplate : FrameworkTemplate
    {
        internal XElement Content;
        internal XamlBuilder Outer;

        /// <summary>
        /// Builds a new instance of the content.
        /// </summary>
        public DependencyObject LoadContent()
        {
            if (this.Content == null) return null;
            return new XamlBuilder(this.Outer.Assembly, this.Outer.EventRoot, this.Outer.Root).Run(this.Content, null) as DependencyObject;
        }
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// Thrown when XAML cannot be read; the message names the place.
    /// </summary>
    public class XamlParseException : Exception
    {
        public XamlParseException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Reads XAML into objects.
    /// </summary>
    public static class XamlReader
    {
        /// <summary>
        /// Builds loose XAML and returns its root; its event attributes are ignored.
        /// </summary>
        public static object Load(string xaml)
        {
            return Load(xaml, null);
        }

        /// <summary>
        /// Reads XAML; the root element's attributes and children are applied to the component (the x:Class object).
        /// </summary>
        internal static object Load(string xaml, object component)
        {
            XElement root;
            try
            {
                root = XElement.Parse(xaml, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw new XamlParseException(e.Message, e);
            }
            return new XamlBuilder(component == null ? null : component.GetType().Assembly, component, null).Run(root, component);
        }
    }

    /// <summary>
    /// Builds one document, or one template instance.
    /// </summary>
    internal sealed class XamlBuilder
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const BindingFlags Instance = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces =
        {
            "System.Windows.Controls", "System.Windows", "System.Windows.Controls.Primitives", "System.Windows.Media",
            "System.Windows.Shapes", "System.Windows.Navigation", "System.Windows.Data",
        };

        internal readonly Assembly Assembly;
        internal readonly object EventRoot;
        internal object Root;
        private readonly object _outerRoot;
        private readonly List<BindingExpression> _elementBindings = new List<BindingExpression>();

        /// <summary>
        /// Takes the component's assembly (for clr-namespaces without assembly), the object whose methods handle
        /// events, and the outer document's root (for a template's resources).
        /// </summary>
        internal XamlBuilder(Assembly assembly, object eventRoot, object outerRoot)
        {
            this.Assembly = assembly;
            this.EventRoot = eventRoot;
            this._outerRoot = outerRoot;
        }

        /// <summary>
        /// Builds the element (into the instance, if given), then resolves ElementName bindings.
        /// </summary>
        internal object Run(XElement element, object instance)
        {
            var result = this.Build(element, instance);
            foreach (var binding in this._elementBindings) binding.Refresh();
            return result;
        }

        private object Build(XElement e, object instance)
        {
            var type = instance != null ? instance.GetType() : this.ResolveType(e.Name);
            if (type == null) throw Error(e, "Unknown type " + e.Name.LocalName + " in " + e.Name.NamespaceName);
            if (instance == null && typeof(DataTemplate).IsAssignableFrom(type)) return new DataTemplate { Content = e.Elements().FirstOrDefault(), Outer = this };
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return Convert(e.Value.Trim(), type);
            object obj;
            try
            {
                obj = instance ?? Activator.CreateInstance(type);
            }
            catch (TargetInvocationException ex) when (ex.InnerException is XamlParseException)
            {
                throw ex.InnerException;
            }
            catch (Exception ex)
            {
                throw Error(e, "Cannot create " + type.Name, ex);
            }
            if (this.Root == null) this.Root = obj;
            foreach (var a in e.Attributes()) this.Attribute(obj, a);
            var content = new List<XObject>();
            foreach (var node in e.Nodes().Where(n => n is XElement || (n is XText && !string.IsNullOrWhiteSpace(((XText)n).Value))))
            {
                var child = node as XElement;
                int dot = child == null ? -1 : child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    content.Add(node);
                    continue;
                }
                var owner = this.ResolveType(child.Name.Namespace + child.Name.LocalName.Substring(0, dot));
                var m = owner == null ? null : Member.Find(obj, owner, child.Name.LocalName.Substring(dot + 1));
                if (m != null) this.Fill(obj, m, child.Elements().Any() ? child.Elements().ToList<XObject>() : child.Nodes().OfType<XText>().Where(t => !string.IsNullOrWhiteSpace(t.Value)).ToList<XObject>(), child);
            }
            if (content.Count == 0) return obj;
            var attribute = type.GetCustomAttribute<ContentPropertyAttribute>(true);
            var cm = attribute == null ? null : Member.Find(obj, null, attribute.Name);
            if (cm == null && (obj is IList || obj is IDictionary)) cm = new Member { Name = "content", Type = type, Get = () => obj };
            if (cm == null) throw Error(e, type.Name + " has no content property for its child " + (content[0] is XElement ? ((XElement)content[0]).Name.LocalName : "text"));
            this.Fill(obj, cm, content, e);
            return obj;
        }

        private void Attribute(object obj, XAttribute a)
        {
            var name = a.Name.LocalName;
            int dot = name.IndexOf('.');
            if (a.IsNamespaceDeclaration || (a.Name.Namespace == X && name != "Name") || (a.Name.Namespace != XNamespace.None && a.Name.Namespace != X && dot < 0)) return;
            try
            {
                var ev = dot < 0 ? obj.GetType().GetEvent(name) : null;
                if (name == "Name")
                {
                    this.SetName(obj, a.Value, a);
                }
                else if (ev != null && this.EventRoot != null)
                {
                    var method = this.EventRoot.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (method == null) throw Error(a, this.EventRoot.GetType().Name + " has no method " + a.Value + " for " + name);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, this.EventRoot, method));
                }
                else if (ev == null)
                {
                    var owner = dot < 0 ? null : this.ResolveType((a.Name.Namespace == XNamespace.None ? a.Parent.GetDefaultNamespace() : a.Name.Namespace) + name.Substring(0, dot));
                    var m = dot >= 0 && owner == null ? null : Member.Find(obj, owner, name.Substring(dot + 1));
                    if (m != null) this.Assign(obj, m, this.Value(a.Value));
                }
            }
            catch (Exception ex) when (!(ex is XamlParseException))
            {
                throw Error(a, "Cannot set " + obj.GetType().Name + "." + name + " to '" + a.Value + "'", ex);
            }
        }

        private void SetName(object obj, string name, XObject at)
        {
            var p = Member.Property(obj.GetType(), "Name");
            if (p != null && p.PropertyType == typeof(string) && p.GetSetMethod() != null) p.SetValue(obj, name);
            var scope = this.Root as FrameworkElement;
            if (scope == null) return;
            if (scope.NameScope == null) scope.NameScope = new Dictionary<string, object>();
            if (scope.NameScope.ContainsKey(name)) throw Error(at, "The name " + name + " is already used");
            scope.NameScope[name] = obj;
        }

        /// <summary>
        /// Puts children (elements or text) into a property: added if its value is a list or dictionary, else set.
        /// </summary>
        private void Fill(object obj, Member m, List<XObject> nodes, XElement at)
        {
            var items = nodes.Select(n => n is XElement ? this.Build((XElement)n, null) : ((XText)n).Value.Trim()).ToList();
            if (items.Count == 0) return;
            var current = m.Get == null ? null : m.Get();
            var only = items.Count == 1 ? items[0] : null;
            try
            {
                if ((!(current is IList) && !(current is IDictionary)) || (m.Set != null && (only is IList || only is IDictionary) && m.Type.IsInstanceOfType(only)))
                {
                    if (items.Count != 1) throw Error(at, obj.GetType().Name + "." + m.Name + " takes a single child");
                    this.Assign(obj, m, only);
                    return;
                }
                for (int i = 0; i < items.Count; i++)
                {
                    var key = nodes[i] is XElement ? (string)((XElement)nodes[i]).Attribute(X + "Key") ?? (string)((XElement)nodes[i]).Attribute(X + "Name") : null;
                    if (current is IList) ((IList)current).Add(items[i]);
                    else if (key != null) ((IDictionary)current).Add(key, items[i]);
                    else throw Error(nodes[i], "A dictionary entry needs x:Key");
                }
            }
            catch (Exception ex) when (!(ex is XamlParseException))
            {
                throw Error(at, "Cannot fill " + obj.GetType().Name + "." + m.Name, ex);
            }
        }

        /// <summary>
        /// Sets a value: a Binding on a dependency property is applied, text is converted.
        /// </summary>
        private void Assign(object obj, Member m, object value)
        {
            var binding = value as Binding;
            if (binding != null && m.Dp != null && obj is FrameworkElement)
            {
                var expression = ((FrameworkElement)obj).SetBinding(m.Dp, binding);
                if (binding.ElementName != null) this._elementBindings.Add(expression);
                return;
            }
            var what = obj.GetType().Name + "." + m.Name;
            if (binding != null && (m.Type == typeof(object) || !m.Type.IsAssignableFrom(typeof(Binding)))) throw new XamlParseException(what + " is not a dependency property and cannot be bound");
            if (m.Set == null) throw new XamlParseException(what + " is read-only");
            m.Set(value is string ? Convert((string)value, m.Type) : value);
        }

        /// <summary>
        /// Reads an attribute value: a markup extension, "{}"-escaped text, or text.
        /// </summary>
        private object Value(string text)
        {
            if (text.StartsWith("{}")) return text.Substring(2);
            if (!text.StartsWith("{")) return text;
            var body = text.Trim();
            body = body.Substring(1, body.Length - (body.EndsWith("}") ? 2 : 1)).Trim();
            int space = body.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            var kind = space < 0 ? body : body.Substring(0, space);
            var args = new List<string>();
            int depth = 0, start = space + 1;
            for (int i = start; space >= 0 && i <= body.Length; i++)
            {
                var c = i < body.Length ? body[i] : ',';
                depth += c == '{' ? 1 : c == '}' ? -1 : 0;
                if (c != ',' || depth != 0) continue;
                if (body.Substring(start, i - start).Trim().Length > 0) args.Add(body.Substring(start, i - start).Trim());
                start = i + 1;
            }
            if (kind == "x:Null") return null;
            if (kind == "StaticResource" && args.Count == 1) return this.Resource(args[0]);
            if (kind != "Binding") throw new XamlParseException("The markup extension " + text + " is not supported");
            var binding = new Binding();
            foreach (var arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq < 0)
                {
                    binding.Path = new PropertyPath(arg);
                    continue;
                }
                var p = typeof(Binding).GetProperty(arg.Substring(0, eq).Trim());
                if (p == null) continue;
                var v = this.Value(arg.Substring(eq + 1).Trim().Trim('\''));
                p.SetValue(binding, v is string ? Convert((string)v, p.PropertyType) : v);
            }
            return binding;
        }

        private object Resource(string key)
        {
            foreach (var holder in new[] { this.Root, this._outerRoot, Application.Current })
            {
                var p = holder == null ? null : Member.Property(holder.GetType(), "Resources");
                var resources = p == null ? null : p.GetValue(holder) as IDictionary;
                if (resources != null && resources.Contains(key)) return resources[key];
            }
            throw new XamlParseException("The resource " + key + " was not found");
        }

        /// <summary>
        /// Converts attribute text to a property's type.
        /// </summary>
        internal static object Convert(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) return text.Length == 0 ? null : Convert(text, underlying);
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type == typeof(double) && text.Trim().Equals("Auto", StringComparison.OrdinalIgnoreCase)) return double.NaN;
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            if (type.IsEnum) return Enum.Parse(type, text.Trim(), true);
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            if (type == typeof(PropertyPath)) return new PropertyPath(text);
            if (type == typeof(Color)) return ParseColor(text);
            if (typeof(Brush).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush(ParseColor(text));
            return BindingExpression.Convert(text, type);
        }

        private static Color ParseColor(string text)
        {
            var names = new[] { "Red", "#FFFF0000", "Green", "#FF008000", "Blue", "#FF0000FF", "Black", "#FF000000", "White", "#FFFFFFFF", "Transparent", "#00FFFFFF" };
            int i = Array.FindIndex(names, n => n.Equals(text.Trim(), StringComparison.OrdinalIgnoreCase));
            var hex = i >= 0 ? names[i + 1] : text.Trim();
            if (!hex.StartsWith("#") || (hex.Length != 7 && hex.Length != 9)) throw new FormatException("'" + text + "' is not a known color");
            var v = uint.Parse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture) | (hex.Length == 7 ? 0xFF000000 : 0);
            return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }

        /// <summary>
        /// Finds a type by its XAML name, or null.
        /// </summary>
        private Type ResolveType(XName name)
        {
            var ns = name.NamespaceName;
            var platform = typeof(FrameworkElement).Assembly;
            if (ns.StartsWith(Presentation)) return DefaultNamespaces.Select(n => platform.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            if (!ns.StartsWith("clr-namespace:")) return null;
            var parts = ns.Substring(14).Split(';').Select(p => p.Trim()).ToArray();
            var assemblyName = parts.Where(p => p.StartsWith("assembly=")).Select(p => p.Substring(9)).FirstOrDefault();
            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            var first = assemblyName == null ? new[] { this.Assembly } : new[] { loaded.FirstOrDefault(a => a.GetName().Name == assemblyName), platform };
            return first.Concat(loaded).Where(a => a != null).Select(a => a.GetType(parts[0] + "." + name.LocalName)).FirstOrDefault(t => t != null);
        }

        private static XamlParseException Error(XObject at, string message, Exception inner = null)
        {
            if (inner is TargetInvocationException && inner.InnerException != null) inner = inner.InnerException;
            if (inner != null) message += ": " + inner.Message;
            var info = (IXmlLineInfo)at;
            if (info.HasLineInfo()) message += " (line " + info.LineNumber + ", position " + info.LinePosition + ")";
            return new XamlParseException(message, inner);
        }

        /// <summary>
        /// A place to put a value: an instance property, or an attached property's static Get/Set pair.
        /// </summary>
        private sealed class Member
        {
            internal string Name;
            internal Type Type;
            internal DependencyProperty Dp;
            internal Func<object> Get;
            internal Action<object> Set;

            internal static PropertyInfo Property(Type type, string name)
            {
                for (var t = type; t != null; t = t.BaseType)
                {
                    var p = t.GetProperty(name, Instance);
                    if (p != null && p.GetIndexParameters().Length == 0) return p;
                }
                return null;
            }

            internal static Member Find(object obj, Type owner, string name)
            {
                var p = owner == null || owner.IsInstanceOfType(obj) ? Property(obj.GetType(), name) : null;
                if (p != null)
                {
                    var m = new Member { Name = name, Type = p.PropertyType, Dp = DependencyProperty.Find(obj.GetType(), name) };
                    if (p.GetGetMethod() != null) m.Get = () => p.GetValue(obj);
                    if (p.GetSetMethod() != null) m.Set = v => p.SetValue(obj, v);
                    return m;
                }
                var set = owner == null ? null : owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
                var get = owner == null ? null : owner.GetMethod("Get" + name, BindingFlags.Public | BindingFlags.Static);
                if (set == null && get == null) return null;
                var attached = new Member { Name = name, Type = set != null ? set.GetParameters()[1].ParameterType : get.ReturnType, Dp = DependencyProperty.Find(owner, name) };
                if (get != null) attached.Get = () => get.Invoke(null, new[] { obj });
                if (set != null) attached.Set = v => set.Invoke(null, new[] { obj, v });
                return attached;
            }
        }
    }
}
