/*
 * Stand-in for Blend's Interaction triggers (System.Windows.Interactivity), which are not served:
 * an EventTrigger runs its actions when its element raises the named event, and
 * InvokeCommandAction runs the command that CommandName names on the element's DataContext.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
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
    public class TriggerCollection : Collection<EventTrigger>
    {
        private readonly DependencyObject _owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this._owner = owner;
        }

        protected override void InsertItem(int index, EventTrigger item)
        {
            base.InsertItem(index, item);
            item.Attach(this._owner);
        }
    }

    /// <summary>
    /// Runs its actions when the element raises the event named EventName.
    /// </summary>
    [ContentProperty("Actions")]
    public class EventTrigger : DependencyObject
    {
        private DependencyObject _element;

        public EventTrigger()
        {
            this.Actions = new Collection<InvokeCommandAction>();
        }

        public string EventName { get; set; }

        public Collection<InvokeCommandAction> Actions { get; private set; }

        internal void Attach(DependencyObject element)
        {
            this._element = element;
            var e = element.GetType().GetEvent(this.EventName);
            var handler = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            e.AddEventHandler(element, Delegate.CreateDelegate(e.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (var action in this.Actions) action.Invoke(this._element);
        }
    }

    /// <summary>
    /// Runs the command named CommandName on the element's DataContext.
    /// </summary>
    public class InvokeCommandAction : DependencyObject
    {
        public string CommandName { get; set; }

        public object CommandParameter { get; set; }

        internal void Invoke(DependencyObject element)
        {
            var context = ((FrameworkElement)element).DataContext;
            var property = context == null ? null : context.GetType().GetProperty(this.CommandName);
            var command = property == null ? null : property.GetValue(context) as ICommand;
            if (command != null && command.CanExecute(this.CommandParameter)) command.Execute(this.CommandParameter);
        }
    }
}
