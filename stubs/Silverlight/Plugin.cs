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
    /// <summary>The plug-in's screen and input, used by the console browser and the tests.</summary>
    internal static class Plugin
    {
        private static readonly string[] Shown = { "Text", "Content", "Header", "Value", "IsChecked", "SelectedIndex", "Title", "Background" };

        /// <summary>Gives the screen: bookmark, full screen, scripts, then a line per element, two spaces a depth: type, #Name, shown values.</summary>
        internal static string Screen()
        {
            var text = new StringBuilder();
            text.Append("bookmark: ").Append(HtmlPage.Window.CurrentBookmark).Append('\n');
            text.Append("fullscreen: ").Append(SilverlightHost.Current.Content.IsFullScreen).Append('\n');
            foreach (var script in HtmlPage.Window.Scripts) text.Append("eval: ").Append(OneLine(script)).Append('\n');
            Dump(text, Application.Current?.RootVisual, 0);
            foreach (var window in ChildWindow.OpenWindows.ToList()) Dump(text.Append("window:\n"), window, 0);
            return text.ToString();
        }

        /// <summary>The user's input: click (focus, then click), typing into a TextBox, selecting an index, closing the top window.</summary>
        internal static void Click(string nameOrText)
        {
            var element = Get(nameOrText);
            element.TakeFocus();
            element.OnUserClick();
        }

        internal static void Type(string name, string text) => Focus<TextBox>(name).Text = text;

        internal static void Select(string name, int index) => Focus<Selector>(name).SelectedIndex = index;

        internal static void CloseTop() => ChildWindow.OpenWindows.Last().Close();

        /// <summary>Finds in the open windows (topmost first) then RootVisual the first element with the name, else showing the text.</summary>
        private static FrameworkElement Get(string nameOrText)
        {
            var all = Enumerable.Reverse(ChildWindow.OpenWindows).Append(Application.Current?.RootVisual as FrameworkElement).Where(e => e != null).SelectMany(Walk).ToList();
            return all.FirstOrDefault(e => e.Name == nameOrText) ?? all.FirstOrDefault(e => new[] { "Text", "Content", "Header" }.Any(n => Value(e, n) as string == nameOrText)) ??
                throw new ArgumentException("Nothing on the screen is named or shows '" + nameOrText + "'.");
        }

        private static T Focus<T>(string name) where T : FrameworkElement
        {
            var element = (T)Get(name);
            element.TakeFocus();
            return element;
        }

        private static IEnumerable<FrameworkElement> Walk(FrameworkElement element) => new[] { element }.Concat(element.LogicalChildren.ToList().SelectMany(Walk));

        private static void Dump(StringBuilder text, DependencyObject node, int depth)
        {
            if (node == null) return;
            var element = node as FrameworkElement;
            text.Append(' ', depth * 2).Append(node.GetType().Name);
            if (!string.IsNullOrEmpty(element?.Name)) text.Append('#').Append(element.Name);
            foreach (var name in Shown)
            {
                var value = Value(node, name);
                if (!(value is IConvertible || value is SolidColorBrush) || value as string == "") continue;
                var shown = OneLine(Convert.ToString(value, CultureInfo.InvariantCulture));
                text.Append(' ').Append(name).Append('=').Append(value is string ? "\"" + shown + "\"" : shown);
            }
            if (node is ItemsControl items) text.Append(" items=").Append(items.Items.Count);
            if ((node as UIElement)?.Visibility == Visibility.Collapsed) text.Append(" Visibility=Collapsed");
            if (element?.Errors.Count > 0) text.Append(" errors=\"").Append(OneLine(string.Join("; ", element.Errors))).Append('"');
            text.Append('\n');
            IEnumerable<DependencyObject> children = element?.LogicalChildren ?? Enumerable.Empty<FrameworkElement>();
            if (node is DataGrid grid) children = grid.Columns.Concat(children);
            foreach (var child in children.ToList()) Dump(text, child, depth + 1);
        }

        private static object Value(DependencyObject node, string name) => DependencyProperty.Find(node.GetType(), name) is DependencyProperty dp ? node.GetValue(dp) : null;

        private static string OneLine(string text) => text.Replace("\r", "").Replace("\n", "\\n");
    }
}
