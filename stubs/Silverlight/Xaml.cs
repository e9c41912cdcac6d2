/*
 * Stand-in for Silverlight's XAML parser (XamlReader, behind Application.LoadComponent) and for
 * DataTemplate. It reads the XAML this project holds: elements of the default xmlns and of
 * clr-namespaces, attributes with plain conversions, property elements, content properties,
 * x:Name, event attributes wired to the root's methods and {Binding}.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>XAML kept unbuilt, built afresh for each item; its names go into its own root's scope.</summary>
    public class DataTemplate : DependencyObject
    {
        internal XElement Content;
        internal XamlBuilder Outer;

        /// <summary>Builds a new instance of the content.</summary>
        public DependencyObject LoadContent() => new XamlBuilder(this.Outer.Assembly, this.Outer.EventRoot).Run(this.Content, null) as DependencyObject;
    }
}

namespace System.Windows.Markup
{
    /// <summary>Thrown when XAML cannot be read; the message names the place.</summary>
    public class XamlParseException : Exception
    {
        public XamlParseException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>Reads XAML into objects.</summary>
    public static class XamlReader
    {
        /// <summary>Builds loose XAML and returns its root; its event attributes are ignored.</summary>
        public static object Load(string xaml) => Load(xaml, null);

        /// <summary>Reads XAML; the root element's attributes and children are applied to the component (the x:Class object).</summary>
        internal static object Load(string xaml, object component) =>
            new XamlBuilder(component?.GetType().Assembly, component).Run(XElement.Parse(xaml, LoadOptions.SetLineInfo), component);
    }

    /// <summary>Builds one document, or one template instance.</summary>
    internal sealed class XamlBuilder
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces = { "System.Windows.Controls", "System.Windows", "System.Windows.Controls.Primitives", "System.Windows.Media.Animation" };

        internal readonly Assembly Assembly;
        internal readonly object EventRoot;
        private readonly List<BindingExpression> _elementBindings = new List<BindingExpression>();
        private object _root;

        /// <summary>Takes the component's assembly (for clr-namespaces without assembly) and the object whose methods handle events.</summary>
        internal XamlBuilder(Assembly assembly, object eventRoot)
        {
            this.Assembly = assembly;
            this.EventRoot = eventRoot;
        }

        /// <summary>Builds the element (into the instance, if given), then resolves ElementName bindings.</summary>
        internal object Run(XElement element, object instance)
        {
            var result = this.Build(element, instance);
            foreach (var binding in this._elementBindings) binding.Refresh();
            return result;
        }

        private object Build(XElement e, object instance)
        {
            var type = instance?.GetType() ?? this.ResolveType(e.Name) ?? throw Error(e, "Unknown type " + e.Name.LocalName + " in " + e.Name.NamespaceName);
            if (instance == null && type == typeof(DataTemplate)) return new DataTemplate { Content = e.Elements().FirstOrDefault(), Outer = this };
            if (type.IsPrimitive || type == typeof(string)) return Convert(e.Value.Trim(), type);
            object obj;
            try
            {
                obj = instance ?? Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                throw ex.InnerException as XamlParseException ?? Error(e, "Cannot create " + type.Name, ex);
            }
            this._root ??= obj;
            foreach (var a in e.Attributes()) this.Attribute(obj, a);
            var content = new List<XObject>();
            foreach (var node in e.Nodes().Where(n => n is XElement || (n is XText t && !string.IsNullOrWhiteSpace(t.Value))))
            {
                var child = node as XElement;
                int dot = child == null ? -1 : child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    content.Add(node);
                    continue;
                }
                var m = this.FindMember(obj, child.Name.Namespace, child.Name.LocalName);
                if (m != null) this.Fill(obj, m, child.Elements().Any() ? child.Elements().ToList<XObject>() : child.Nodes().OfType<XText>().Where(t => !string.IsNullOrWhiteSpace(t.Value)).ToList<XObject>(), child);
            }
            if (content.Count == 0) return obj;
            var attribute = type.GetCustomAttribute<ContentPropertyAttribute>(true);
            var cm = attribute == null ? null : Member.Find(obj, null, attribute.Name);
            if (cm == null) throw Error(e, type.Name + " has no content property for its child " + ((content[0] as XElement)?.Name.LocalName ?? "text"));
            this.Fill(obj, cm, content, e);
            return obj;
        }

        /// <summary>Applies an attribute: x:Name or Name, an event handled by the root's method, or a property (Owner.Name for an attached one); others are ignored.</summary>
        private void Attribute(object obj, XAttribute a)
        {
            var name = a.Name.LocalName;
            if (a.IsNamespaceDeclaration || (a.Name.Namespace != XNamespace.None && a.Name != X + "Name")) return;
            try
            {
                var ev = obj.GetType().GetEvent(name);
                if (name == "Name")
                {
                    Member.Property(obj.GetType(), "Name")?.SetValue(obj, a.Value);
                    if (this._root is FrameworkElement scope) (scope.NameScope ??= new Dictionary<string, object>())[a.Value] = obj;
                }
                else if (ev != null && this.EventRoot != null)
                {
                    var method = this.EventRoot.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, this.EventRoot, method));
                }
                else if (ev == null && this.FindMember(obj, a.Parent.GetDefaultNamespace(), name) is Member m)
                {
                    this.Assign(obj, m, a.Value.StartsWith("{") ? ParseBinding(a.Value) : a.Value);
                }
            }
            catch (Exception ex) when (!(ex is XamlParseException))
            {
                throw Error(a, "Cannot set " + obj.GetType().Name + "." + name + " to '" + a.Value + "'", ex);
            }
        }

        /// <summary>Finds the place a XAML name gives: Name on the object, or Owner.Name (the owner type's property, or its attached one); null if none.</summary>
        private Member FindMember(object obj, XNamespace ns, string name)
        {
            int dot = name.IndexOf('.');
            var owner = dot < 0 ? null : this.ResolveType(ns + name.Substring(0, dot));
            return dot >= 0 && owner == null ? null : Member.Find(obj, owner, name.Substring(dot + 1));
        }

        /// <summary>Puts children (elements or text) into a property: added if its value is a list, else set.</summary>
        private void Fill(object obj, Member m, List<XObject> nodes, XElement at)
        {
            var items = nodes.Select(n => n is XElement child ? this.Build(child, null) : ((XText)n).Value.Trim()).ToList();
            if (items.Count == 0) return;
            try
            {
                if (!(m.Get?.Invoke() is IList list) || (m.Set != null && items.Count == 1 && items[0] is IList && m.Type.IsInstanceOfType(items[0])))
                {
                    if (items.Count != 1) throw Error(at, obj.GetType().Name + "." + m.Name + " takes a single child");
                    this.Assign(obj, m, items[0]);
                    return;
                }
                foreach (var item in items) list.Add(item);
            }
            catch (Exception ex) when (!(ex is XamlParseException))
            {
                throw Error(at, "Cannot fill " + obj.GetType().Name + "." + m.Name, ex);
            }
        }

        /// <summary>Sets a value: a Binding on a dependency property is applied, text is converted.</summary>
        private void Assign(object obj, Member m, object value)
        {
            if (value is Binding binding && m.Dp != null && obj is FrameworkElement element)
            {
                var expression = element.SetBinding(m.Dp, binding);
                if (binding.ElementName != null) this._elementBindings.Add(expression);
                return;
            }
            m.Set(value is string text ? Convert(text, m.Type) : value);
        }

        /// <summary>Reads "{Binding path, Name=value, ...}"; other markup extensions are not supported.</summary>
        private static Binding ParseBinding(string text)
        {
            var args = text.Trim().TrimStart('{').TrimEnd('}').Split(',').Select(s => s.Trim()).ToList();
            if (args[0] != "Binding" && !args[0].StartsWith("Binding ")) throw new XamlParseException("The markup extension " + text + " is not supported");
            args[0] = args[0].Substring(7).Trim();
            var binding = new Binding();
            foreach (var arg in args.Where(s => s.Length > 0))
            {
                int eq = arg.IndexOf('=');
                if (eq < 0) binding.Path = new PropertyPath(arg);
                else if (typeof(Binding).GetProperty(arg.Substring(0, eq).Trim()) is PropertyInfo p) p.SetValue(binding, Convert(arg.Substring(eq + 1).Trim().Trim('\''), p.PropertyType));
            }
            return binding;
        }

        /// <summary>Converts attribute text to a property's type.</summary>
        private static object Convert(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum) return Enum.Parse(target, text.Trim(), true);
            if (target == typeof(PropertyPath)) return new PropertyPath(text);
            return target.IsPrimitive ? System.Convert.ChangeType(text.Trim(), target, CultureInfo.InvariantCulture) : BindingExpression.Convert(text, type);
        }

        /// <summary>Finds a type by its XAML name, or null; a clr-namespace's assembly= may name a Silverlight SDK assembly, merged into this one.</summary>
        private Type ResolveType(XName name)
        {
            var ns = name.NamespaceName;
            var platform = typeof(FrameworkElement).Assembly;
            if (ns.StartsWith("http://schemas.microsoft.com/winfx/2006/xaml/presentation")) return DefaultNamespaces.Select(n => platform.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            if (!ns.StartsWith("clr-namespace:")) return null;
            var parts = ns.Substring(14).Split(';').Select(p => p.Trim()).ToArray();
            var assemblyName = parts.Where(p => p.StartsWith("assembly=")).Select(p => p.Substring(9)).FirstOrDefault();
            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            var first = assemblyName == null ? new[] { this.Assembly } : new[] { loaded.FirstOrDefault(a => a.GetName().Name == assemblyName), platform };
            return first.Concat(loaded).Where(a => a != null).Select(a => a.GetType(parts[0] + "." + name.LocalName)).FirstOrDefault(t => t != null);
        }

        private static XamlParseException Error(XObject at, string message, Exception inner = null)
        {
            inner = inner is TargetInvocationException ? inner.InnerException : inner;
            var info = (IXmlLineInfo)at;
            return new XamlParseException(message + (inner == null ? "" : ": " + inner.Message) + " (line " + info.LineNumber + ", position " + info.LinePosition + ")", inner);
        }

        /// <summary>A place to put a value: an instance property, or an attached property's static Get/Set pair.</summary>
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
                    var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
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
                var set = owner?.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
                var get = owner?.GetMethod("Get" + name, BindingFlags.Public | BindingFlags.Static);
                if (set == null && get == null) return null;
                var attached = new Member { Name = name, Type = set != null ? set.GetParameters()[1].ParameterType : get.ReturnType, Dp = DependencyProperty.Find(owner, name) };
                if (get != null) attached.Get = () => get.Invoke(null, new[] { obj });
                if (set != null) attached.Set = v => set.Invoke(null, new[] { obj, v });
                return attached;
            }
        }
    }
}
