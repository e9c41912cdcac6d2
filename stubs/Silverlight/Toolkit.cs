/*
 * Stand-in for the Silverlight Toolkit's context menu (ContextMenuService, ContextMenu, MenuItem),
 * which is not served. Nothing pops up: the menu joins its owner panel's children, so its items
 * are on the screen and a click on one runs its command.
 */
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    /// <summary>
    /// Attaches a context menu to an element.
    /// </summary>
    public static class ContextMenuService
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), null);

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            return (ContextMenu)element.GetValue(ContextMenuProperty);
        }

        /// <summary>
        /// Attaches the menu; on a panel it joins the panel's children.
        /// </summary>
        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
            var panel = element as Panel;
            if (panel != null) panel.Children.Add(value);
        }
    }

    /// <summary>
    /// A menu of <see cref="MenuItem"/>s.
    /// </summary>
    public class ContextMenu : ItemsControl
    {
    }

    /// <summary>
    /// An item of a menu: a header, Click, and Command with CommandParameter.
    /// </summary>
    public class MenuItem : ButtonBase
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(MenuItem), null);

        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }
    }
}

namespace System.Windows.Controls
{
    /// <summary>
    /// Stand-in for the Silverlight Toolkit's TransitioningContentControl: a content control whose
    /// transition to new content completes on the next turn of the UI thread.
    /// </summary>
    public class TransitioningContentControl : ContentControl
    {
        /// <summary>
        /// Raised once the transition to new content completed.
        /// </summary>
        public event RoutedEventHandler TransitionCompleted;

        internal override void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnValueChanged(e);
            if (e.Property != ContentProperty) return;
            this.Dispatcher.BeginInvoke(() =>
            {
                var completed = this.TransitionCompleted;
                if (completed != null) completed(this, new RoutedEventArgs(this));
            });
        }
    }
}
