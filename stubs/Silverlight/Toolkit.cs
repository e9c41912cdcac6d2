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
