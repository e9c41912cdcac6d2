/*
 * Stand-in for Blend's Interaction triggers (System.Windows.Interactivity) and its DataTrigger and
 * GoToStateAction (Microsoft.Expression.Interactions), which are not served: an EventTrigger runs
 * its actions when its element raises the named event, a DataTrigger when its binding's value
 * equals Value; InvokeCommandAction runs the command that CommandName names on the element's
 * DataContext, and GoToStateAction moves the element to the visual state StateName.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the triggers attached to elements.
    /// </summary>
    public static class Interaction
    {
        public static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached("Triggers", typeof(TriggerCollection), typeof(Interaction), null);

        /// <summary>
        /// Gets the element's triggers, made on first use.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>
    /// The triggers of one element; each is attached to it when added.
    /// </summary>
    public class TriggerCollection : Collection<TriggerBase>
    {
        private readonly DependencyObject _owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this._owner = owner;
        }

        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            item.Attach(this._owner);
        }
    }

    /// <summary>
    /// A trigger: runs its actions on its element when it fires.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject
    {
        protected TriggerBase()
        {
            this.Actions = new Collection<TriggerAction>();
        }

        public Collection<TriggerAction> Actions { get; private set; }

        internal DependencyObject AssociatedObject { get; private set; }

        internal virtual void Attach(DependencyObject element)
        {
            this.AssociatedObject = element;
        }

        internal void InvokeActions()
        {
            foreach (var action in this.Actions) action.Invoke(this.AssociatedObject);
        }
    }

    /// <summary>
    /// An action that a trigger runs on its element.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        internal abstract void Invoke(DependencyObject element);
    }

    /// <summary>
    /// Runs its actions when the element raises the event named EventName.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public string EventName { get; set; }

        internal override void Attach(DependencyObject element)
        {
            base.Attach(element);
            var e = element.GetType().GetEvent(this.EventName);
            var handler = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            e.AddEventHandler(element, Delegate.CreateDelegate(e.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            this.InvokeActions();
        }
    }

    /// <summary>
    /// Runs the command named CommandName on the element's DataContext.
    /// </summary>
    public class InvokeCommandAction : TriggerAction
    {
        public string CommandName { get; set; }

        public object CommandParameter { get; set; }

        internal override void Invoke(DependencyObject element)
        {
            var context = ((FrameworkElement)element).DataContext;
            var property = context == null ? null : context.GetType().GetProperty(this.CommandName);
            var command = property == null ? null : property.GetValue(context) as ICommand;
            if (command != null && command.CanExecute(this.CommandParameter)) command.Execute(this.CommandParameter);
        }
    }
}

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>
    /// Runs its actions when its binding's value, bound on the element as any binding is, equals
    /// Value: whenever that value changes, and when the element loads.
    /// </summary>
    public class DataTrigger : TriggerBase
    {
        private readonly DependencyProperty _boundValueProperty;

        public DataTrigger()
        {
            this._boundValueProperty = DependencyProperty.RegisterAttached("BoundValue", typeof(object), typeof(DataTrigger), new PropertyMetadata((d, e) => this.Evaluate()));
        }

        public Binding Binding { get; set; }

        public object Value { get; set; }

        internal override void Attach(DependencyObject element)
        {
            base.Attach(element);
            var framework = (FrameworkElement)element;
            framework.Loaded += (s, e) => this.Evaluate();
            framework.SetBinding(this._boundValueProperty, this.Binding);
        }

        private void Evaluate()
        {
            var value = this.AssociatedObject.GetValue(this._boundValueProperty);
            if (value != null && Equals(value, BindingExpression.Convert(this.Value, value.GetType()))) this.InvokeActions();
        }
    }

    /// <summary>
    /// Moves the element to the visual state named StateName.
    /// </summary>
    public class GoToStateAction : TriggerAction
    {
        public string StateName { get; set; }

        internal override void Invoke(DependencyObject element)
        {
            VisualStateManager.GoToState((Control)element, this.StateName, true);
        }
    }
}
