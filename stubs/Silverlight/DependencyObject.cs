/*
 * Stand-in for Silverlight's property system: DependencyProperty, DependencyObject and the routed
 * event arguments. Values are kept per object; a binding on a property is told when the property
 * is set from outside the binding, so two-way bindings write back.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;

namespace System.Windows
{
    /// <summary>
    /// Called after a dependency property's value changed.
    /// </summary>
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    /// <summary>
    /// A dependency property's default value and change callback.
    /// </summary>
    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            this.DefaultValue = defaultValue;
            this.PropertyChangedCallback = propertyChangedCallback;
        }

        internal object DefaultValue { get; private set; }

        internal PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    /// <summary>
    /// The data of a dependency property change.
    /// </summary>
    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            this.Property = property;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Identifies a property whose value an object keeps in its property store.
    /// </summary>
    public sealed class DependencyProperty
    {
        /// <summary>
        /// The value that stands for no value.
        /// </summary>
        public static readonly object UnsetValue = new object();

        private DependencyProperty()
        {
        }

        internal string Name { get; private set; }

        internal Type PropertyType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        internal object DefaultValue
        {
            get
            {
                if (this.Metadata != null && this.Metadata.DefaultValue != null) return this.Metadata.DefaultValue;
                return this.PropertyType.IsValueType ? Activator.CreateInstance(this.PropertyType) : null;
            }
        }

        /// <summary>
        /// Registers a dependency property.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { Name = name, PropertyType = propertyType, Metadata = typeMetadata };
        }

        /// <summary>
        /// Registers an attached dependency property.
        /// </summary>
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }

        /// <summary>
        /// Finds the property a type declares, or inherits, under the given name.
        /// </summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            var field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field == null ? null : field.GetValue(null) as DependencyProperty;
        }
    }

    /// <summary>
    /// An object that takes part in the property system.
    /// </summary>
    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, BindingExpression> Bindings = new Dictionary<DependencyProperty, BindingExpression>();

        /// <summary>
        /// Raised after any property's value changed, so bindings can follow it.
        /// </summary>
        internal event Action<DependencyProperty> ValueChanged;

        /// <summary>
        /// Gets the UI thread's dispatcher.
        /// </summary>
        public Threading.Dispatcher Dispatcher
        {
            get { return Deployment.Current.Dispatcher; }
        }

        /// <summary>
        /// Tells whether the calling thread is the UI thread.
        /// </summary>
        public bool CheckAccess()
        {
            return this.Dispatcher.CheckAccess();
        }

        /// <summary>
        /// Gets a property's effective value.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (this._values.TryGetValue(dp, out value)) return value;
            return this.GetInheritedValue(dp);
        }

        /// <summary>
        /// Gets the local value, or UnsetValue.
        /// </summary>
        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            return this._values.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Sets a property's local value.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            this.SetValueCore(dp, value, false);
        }

        /// <summary>
        /// Clears a property's local value.
        /// </summary>
        public void ClearValue(DependencyProperty dp)
        {
            var old = this.GetValue(dp);
            this._values.Remove(dp);
            this.Changed(dp, old, this.GetValue(dp));
        }

        internal void SetValueCore(DependencyProperty dp, object value, bool fromBinding)
        {
            var old = this.GetValue(dp);
            this._values[dp] = value;
            BindingExpression binding;
            if (!fromBinding && this.Bindings.TryGetValue(dp, out binding)) binding.OnTargetChanged();
            this.Changed(dp, old, value);
        }

        private void Changed(DependencyProperty dp, object old, object value)
        {
            if (Equals(old, value)) return;
            var e = new DependencyPropertyChangedEventArgs(dp, old, value);
            if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null) dp.Metadata.PropertyChangedCallback(this, e);
            this.OnValueChanged(e);
            var changed = this.ValueChanged;
            if (changed != null) changed(dp);
        }

        internal virtual object GetInheritedValue(DependencyProperty dp)
        {
            return dp.DefaultValue;
        }

        internal virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// The data of a routed event.
    /// </summary>
    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs()
        {
        }

        internal RoutedEventArgs(object originalSource)
        {
            this.OriginalSource = originalSource;
        }

        /// <summary>
        /// Gets the element that raised the event.
        /// </summary>
        public object OriginalSource { get; private set; }
    }

    /// <summary>
    /// Handles a routed event.
    /// </summary>
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
