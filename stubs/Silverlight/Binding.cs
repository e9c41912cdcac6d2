/*
 * Stand-in for Silverlight's data binding: Binding (Path with dots, ElementName, Mode,
 * UpdateSourceTrigger, ValidatesOnExceptions) and BindingExpression, which follows
 * INotifyPropertyChanged along the path, writes two-way values back, and records a conversion or
 * setter exception as a validation error on the element.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    /// <summary>
    /// The direction of a binding.
    /// </summary>
    public enum BindingMode
    {
        OneWay,
        OneTime,
        TwoWay
    }

    /// <summary>
    /// When a two-way binding writes back.
    /// </summary>
    public enum UpdateSourceTrigger
    {
        Default,
        Explicit
    }

    /// <summary>
    /// A path of property names separated by dots.
    /// </summary>
    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>
    /// Describes a binding.
    /// </summary>
    public class Binding
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            this.Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }

        public string ElementName { get; set; }

        public object Source { get; set; }

        public BindingMode Mode { get; set; }

        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }

        public bool ValidatesOnExceptions { get; set; }

        /// <summary>
        /// Never read in this stub: no BindingValidationError is raised, unlike Silverlight, which
        /// raises it on the element when this is set and a validation error is added or removed.
        /// </summary>
        public bool NotifyOnValidationError { get; set; }
    }

    /// <summary>
    /// A binding applied to one property of one element.
    /// </summary>
    public class BindingExpression
    {
        private readonly FrameworkElement _target;
        private readonly DependencyProperty _property;
        private readonly List<KeyValuePair<INotifyPropertyChanged, string>> _listened = new List<KeyValuePair<INotifyPropertyChanged, string>>();
        private readonly List<DependencyObject> _followed = new List<DependencyObject>();
        private object _leaf;
        private PropertyInfo _leafProperty;
        private string _error;

        internal BindingExpression(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            this._target = target;
            this._property = property;
            this.ParentBinding = binding;
        }

        /// <summary>
        /// Gets the binding this expression applies.
        /// </summary>
        public Binding ParentBinding { get; private set; }

        /// <summary>
        /// Gets the object at the end of the path, whose property is bound.
        /// </summary>
        public object DataItem
        {
            get { return this._leaf; }
        }

        /// <summary>
        /// Writes the element's value back to the source property.
        /// </summary>
        public void UpdateSource()
        {
            if (this._leafProperty == null || !this._leafProperty.CanWrite) return;
            try
            {
                var value = Convert(this._target.GetValue(this._property), this._leafProperty.PropertyType);
                this._leafProperty.SetValue(this._leaf, value);
                this.SetError(null);
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                if (this.ParentBinding.ValidatesOnExceptions) this.SetError(e.Message);
            }
        }

        internal void OnTargetChanged()
        {
            // Every target change writes back at once under Default, unlike Silverlight, where a
            // TextBox's Text with the Default trigger writes back only when the box loses focus.
            if (this.ParentBinding.Mode == BindingMode.TwoWay && this.ParentBinding.UpdateSourceTrigger != UpdateSourceTrigger.Explicit) this.UpdateSource();
        }

        /// <summary>
        /// Resolves the source again and pushes its value to the element.
        /// </summary>
        internal void Refresh()
        {
            foreach (var n in this._listened) n.Key.PropertyChanged -= this.OnSourceChanged;
            this._listened.Clear();
            foreach (var d in this._followed) d.ValueChanged -= this.OnElementChanged;
            this._followed.Clear();
            this._leaf = null;
            this._leafProperty = null;

            object source = this.ParentBinding.Source;
            if (this.ParentBinding.ElementName != null)
            {
                source = this._target.FindName(this.ParentBinding.ElementName);
                if (source == null) return;
            }
            else if (source == null)
            {
                source = this._property == FrameworkElement.DataContextProperty
                    ? (this._target.Parent == null ? null : this._target.Parent.GetValue(FrameworkElement.DataContextProperty))
                    : this._target.DataContext;
            }

            var path = this.ParentBinding.Path == null ? "" : this.ParentBinding.Path.Path;
            // Only dot-separated property names are followed; a part with an indexer or a
            // parenthesized attached property, which Silverlight's PropertyPath accepts, finds no
            // property here and yields null.
            var parts = path.Length == 0 || path == "." ? new string[0] : path.Split('.');
            object value = source;
            for (int i = 0; i < parts.Length && value != null; i++)
            {
                var notify = value as INotifyPropertyChanged;
                if (notify != null)
                {
                    // Listening starts for every mode, OneTime included, so source changes keep
                    // refreshing the element, unlike Silverlight, where a OneTime binding takes
                    // its value once.
                    notify.PropertyChanged += this.OnSourceChanged;
                    this._listened.Add(new KeyValuePair<INotifyPropertyChanged, string>(notify, parts[i]));
                }
                var element = value as DependencyObject;
                if (element != null)
                {
                    element.ValueChanged += this.OnElementChanged;
                    this._followed.Add(element);
                }
                var property = value.GetType().GetProperty(parts[i]);
                if (property == null)
                {
                    value = null;
                    break;
                }
                if (i == parts.Length - 1)
                {
                    this._leaf = value;
                    this._leafProperty = property;
                }
                value = property.GetValue(value);
            }

            try
            {
                this._target.SetValueCore(this._property, Convert(value, this._property.PropertyType), true);
            }
            catch (Exception)
            {
            }
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName) && !this._listened.Exists(n => n.Key == sender && n.Value == e.PropertyName)) return;
            if (this._target.Dispatcher.CheckAccess()) this.Refresh(); else this._target.Dispatcher.BeginInvoke(this.Refresh);
        }

        private void OnElementChanged(DependencyProperty dp)
        {
            this.Refresh();
        }

        private void SetError(string error)
        {
            if (this._error != null) this._target.Errors.Remove(this._error);
            this._error = error;
            if (error != null) this._target.Errors.Add(error);
        }

        /// <summary>
        /// Converts a value the plain way: strings by parsing, anything else by Convert.ChangeType.
        /// </summary>
        internal static object Convert(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null || (underlying != null && value as string == "")) return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            var target = underlying ?? type;
            if (target.IsEnum) return Enum.Parse(target, value.ToString());
            return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }
    }
}
