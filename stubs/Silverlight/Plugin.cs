/*
 * Stand-in for the browser plug-in's screen and the user's hands (no Silverlight counterpart): a
 * text dump of what the page shows (bookmark, full screen, scripts handed to Eval, the trees of
 * RootVisual and the open child windows) and the user's click, typing, selection and closing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Interop
{
    /// <summary>
    /// The plug-in's screen and input, used by the console browser and the tests.
    /// </summary>
    internal static class Plugin
    {
        private static readonly string[] Shown = { "Text", "Content", "Header", "Value", "IsChecked", "SelectedIndex", "Title", "Background" };

        /// <summary>
        /// Gives the screen: bookmark, full screen, scripts, then one line per element, indented two
        /// spaces per depth: type, #Name, shown values.
        /// </summary>
        internal static string Screen()
        {
            var text = new StringBuilder();
            text.Append("bookmark: ").Append(HtmlPage.Window.CurrentBookmark).Append('\n');
            text.Append("fullscreen: ").Append(SilverlightHost.Current.Content.IsFullScreen).Append('\n');
            foreach (var script in HtmlPage.Window.Scripts) text.Append("eval: ").Append(OneLine(script)).Append('\n');
            Dump(text, Application.Current == null ? null : Application.Current.RootVisual, 0);
            foreach (var window in ChildWindow.OpenWindows.ToList())
            {
                text.Append("window:\n");
                Dump(text, window, 0);
            }
            return text.ToString();
        }

        /// <summary>
        /// Finds, in the open windows (topmost first) then RootVisual, the first element with the
        /// name, else the first showing the text (Text, string Content or Header).
        /// </summary>
        internal static FrameworkElement Find(string nameOrText)
        {
            var all = Roots().SelectMany(Walk).ToList();
            return all.FirstOrDefault(e => e.Name == nameOrText) ??
                all.FirstOrDefault(e => new[] { "Text", "Content", "Header" }.Any(n => Value(e, n) as string == nameOrText));
        }

        /// <summary>
        /// The user's input: click (focus, then the element's click), typing into a TextBox,
        /// selecting an index, closing the top child window.
        /// </summary>
        internal static void Click(string nameOrText)
        {
            var element = Get(nameOrText);
            element.TakeFocus();
            element.OnUserClick();
        }

        internal static void Type(string name, string text)
        {
            var box = Get(name) as TextBox;
            if (box == null) throw new ArgumentException("'" + name + "' is not a TextBox.");
            box.TakeFocus();
            box.Text = text;
        }

        internal static void Select(string name, int index)
        {
            var selector = Get(name) as Selector;
            if (selector == null) throw new ArgumentException("'" + name + "' is not a list.");
            selector.TakeFocus();
            selector.SelectedIndex = index;
        }

        internal static void CloseTop()
        {
            if (ChildWindow.OpenWindows.Count == 0) throw new InvalidOperationException("No child window is open.");
            ChildWindow.OpenWindows[ChildWindow.OpenWindows.Count - 1].Close();
        }

        private static FrameworkElement Get(string nameOrText)
        {
            var element = Find(nameOrText);
            if (element == null) throw new ArgumentException("Nothing on the screen is named or shows '" + nameOrText + "'.");
            return element;
        }

        private static IEnumerable<FrameworkElement> Roots()
        {
            for (int i = ChildWindow.OpenWindows.Count - 1; i >= 0; i--) yield return ChildWindow.OpenWindows[i];
            var root = Application.Current == null ? null : Application.Current.RootVisual as FrameworkElement;
            if (root != null) yield return root;
        }

        private static IEnumerable<FrameworkElement> Walk(FrameworkElement element)
        {
            return new[] { element }.Concat(element.LogicalChildren.ToList().SelectMany(Walk));
        }

        private static void Dump(StringBuilder text, DependencyObject node, int depth)
        {
            if (node == null) return;
            var element = node as FrameworkElement;
            text.Append(' ', depth * 2).Append(node.GetType().Name);
            if (element != null && !string.IsNullOrEmpty(element.Name)) text.Append('#').Append(element.Name);
            foreach (var name in Shown)
            {
                var value = Value(node, name);
                if (value is string)
                {
                    if ((string)value != "") text.Append(' ').Append(name).Append("=\"").Append(OneLine((string)value)).Append('"');
                }
                else if (value is IConvertible || value is SolidColorBrush) text.Append(' ').Append(name).Append('=').Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            var items = node as ItemsControl;
            if (items != null) text.Append(" items=").Append(items.Items.Count);
            if (element != null && element.Errors.Count > 0) text.Append(" errors=\"").Append(OneLine(string.Join("; ", element.Errors))).Append('"');
            text.Append('\n');
            var grid = node as DataGrid;
            IEnumerable<DependencyObject> children = element == null ? new DependencyObject[0] : element.LogicalChildren;
            if (grid != null) children = Enumerable.Concat<DependencyObject>(grid.Columns, children);
            foreach (var child in children.ToList()) Dump(text, child, depth + 1);
        }

        private static object Value(DependencyObject node, string name)
        {
            var dp = DependencyProperty.Find(node.GetType(), name);
            return dp == null ? null : node.GetValue(dp);
        }

        private static string OneLine(string text)
        {
            return text.Replace("\r", "").Replace("\n", "\\n");
        }
    }
}
