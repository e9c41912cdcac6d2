/*
 * Stand-in for Silverlight's element tree: UIElement and FrameworkElement with Parent, names,
 * DataContext inherited from the parent, Loaded when an element joins the live tree (under
 * RootVisual or an open ChildWindow), Visibility, focus events and bindings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace System.Windows
{
    /// <summary>
    /// Whether an element is shown.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    /// <summary>
    /// The base of every visual element.
    /// </summary>
    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);

        private static UIElement focused;

        /// <summary>
        /// Raised on the focused element and its ancestors when it gets focus.
        /// </summary>
        public event RoutedEventHandler GotFocus;

        /// <summary>
        /// Raised on the element that loses focus and its ancestors.
        /// </summary>
        public event RoutedEventHandler LostFocus;

        /// <summary>
        /// Raised when the left mouse button is released over the element.
        /// </summary>
        public event MouseButtonEventHandler MouseLeftButtonUp;

        /// <summary>
        /// Gets or sets whether the element is shown.
        /// </summary>
        public Visibility Visibility
        {
            get { return (Visibility)this.GetValue(VisibilityProperty); }
            set { this.SetValue(VisibilityProperty, value); }
        }

        internal static UIElement Focused
        {
            get { return focused; }
        }

        /// <summary>
        /// Moves the focus to this element, raising LostFocus on the old one's branch and
        /// GotFocus on this one's.
        /// </summary>
        internal void TakeFocus()
        {
            if (focused == this) return;
            var old = focused;
            focused = this;
            if (old != null) old.Bubble(e => e.LostFocus, old);
            this.Bubble(e => e.GotFocus, this);
        }

        private void Bubble(Func<UIElement, RoutedEventHandler> handler, object source)
        {
            var args = new RoutedEventArgs(source);
            for (var e = this; e != null; e = (e as FrameworkElement)?.Parent as UIElement)
            {
                var h = handler(e);
                if (h != null) h(e, args);
            }
        }

        internal void RaiseMouseLeftButtonUp()
        {
            var h = this.MouseLeftButtonUp;
            if (h != null) h(this, new MouseButtonEventArgs());
        }
    }

    /// <summary>
    /// An element with a name, a parent, a data context and bindings.
    /// </summary>
    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);

        internal Dictionary<string, object> NameScope;
        internal readonly List<string> Errors = new List<string>();
        private bool _loaded;

        /// <summary>
        /// Raised when the element joins the live tree.
        /// </summary>
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Gets or sets the element's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the logical parent.
        /// </summary>
        public DependencyObject Parent { get; private set; }

        /// <summary>
        /// Gets or sets the data context, inherited from the parent unless set here.
        /// </summary>
        public object DataContext
        {
            get { return this.GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Gets or sets an arbitrary object kept with the element.
        /// </summary>
        public object Tag
        {
            get { return this.GetValue(TagProperty); }
            set { this.SetValue(TagProperty, value); }
        }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Gets the logical children.
        /// </summary>
        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Enumerable.Empty<FrameworkElement>(); }
        }

        /// <summary>
        /// Gets the top of the element's logical tree.
        /// </summary>
        internal FrameworkElement Root
        {
            get
            {
                FrameworkElement top = this;
                while (top.Parent is FrameworkElement) top = (FrameworkElement)top.Parent;
                return top;
            }
        }

        /// <summary>
        /// Gets a value telling whether the element is under RootVisual or an open ChildWindow.
        /// </summary>
        internal bool IsLive
        {
            get { return (Application.Current != null && Application.Current.RootVisual == this.Root) || ChildWindow.OpenWindows.Contains(this.Root); }
        }

        /// <summary>
        /// Finds a named element in this element's name scope or the scopes above it.
        /// </summary>
        public object FindName(string name)
        {
            for (DependencyObject e = this; e is FrameworkElement; e = ((FrameworkElement)e).Parent)
            {
                object found;
                var scope = ((FrameworkElement)e).NameScope;
                if (scope != null && scope.TryGetValue(name, out found)) return found;
            }
            return null;
        }

        /// <summary>
        /// Binds a property of this element.
        /// </summary>
        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            var expression = new BindingExpression(this, dp, binding);
            this.Bindings[dp] = expression;
            expression.Refresh();
            return expression;
        }

        /// <summary>
        /// Gets the binding of a property, or null.
        /// </summary>
        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            BindingExpression expression;
            return this.Bindings.TryGetValue(dp, out expression) ? expression : null;
        }

        internal override object GetInheritedValue(DependencyProperty dp)
        {
            if (dp == DataContextProperty && this.Parent != null) return this.Parent.GetValue(dp);
            return base.GetInheritedValue(dp);
        }

        internal override void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DataContextProperty)
            {
                foreach (var pair in this.Bindings.ToList())
                {
                    if (pair.Key != DataContextProperty) pair.Value.Refresh();
                }
                foreach (var child in this.LogicalChildren.ToList()) child.RefreshTree();
            }
        }

        /// <summary>
        /// Makes a child of this element: the child takes this element's data context and, when
        /// this element is live, raises Loaded.
        /// </summary>
        internal void AddChild(object child)
        {
            var element = child as FrameworkElement;
            if (element == null) return;
            element.Parent = this;
            element.RefreshTree();
            if (this.IsLive) element.RaiseLoadedTree();
        }

        /// <summary>
        /// Removes a child of this element.
        /// </summary>
        internal void RemoveChild(object child)
        {
            var element = child as FrameworkElement;
            if (element != null && element.Parent == this)
            {
                element.Parent = null;
                element.ClearLoadedTree();
            }
        }

        internal void RefreshTree()
        {
            foreach (var binding in this.Bindings.Values.ToList()) binding.Refresh();
            foreach (var child in this.LogicalChildren.ToList()) child.RefreshTree();
        }

        /// <summary>
        /// Raises Loaded on each element of the tree that has not had it since it joined; a
        /// handler that adds elements does not make them load twice.
        /// </summary>
        internal void RaiseLoadedTree()
        {
            var loaded = this.Loaded;
            if (!this._loaded)
            {
                this._loaded = true;
                if (loaded != null) loaded(this, new RoutedEventArgs(this));
            }
            foreach (var child in this.LogicalChildren.ToList()) child.RaiseLoadedTree();
        }

        /// <summary>
        /// Marks the tree as having left the live tree, so it loads again when it comes back.
        /// </summary>
        internal void ClearLoadedTree()
        {
            this._loaded = false;
            foreach (var child in this.LogicalChildren.ToList()) child.ClearLoadedTree();
        }

        /// <summary>
        /// Called when the user clicks the element (the plug-in's click); controls override it.
        /// </summary>
        internal virtual void OnUserClick()
        {
            this.RaiseMouseLeftButtonUp();
        }
    }
}
