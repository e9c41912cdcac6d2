/*
 * Stand-in for Silverlight's controls (System.Windows.Controls and .Primitives, with the SDK's
 * TabControl, DataGrid and ChildWindow) and PagedCollectionView: headless, with no templates,
 * styles or layout. Containers keep the logical tree (Parent, LogicalChildren), so names,
 * DataContext, Loaded and the plug-in's screen work; an ItemsControl makes one element per item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>The base of controls: brushes (kept, not drawn).</summary>
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = Register<Control>("Background", typeof(Brush));

        public Brush Background { get => (Brush)this.GetValue(BackgroundProperty); set => this.SetValue(BackgroundProperty, value); }

        public Brush Foreground { get; set; }

        public Brush BorderBrush { get; set; }

        /// <summary>Registers a dependency property of the controls here.</summary>
        internal static DependencyProperty Register<TOwner>(string name, Type type, object defaultValue = null, PropertyChangedCallback changed = null) =>
            DependencyProperty.Register(name, type, typeof(TOwner), new PropertyMetadata(defaultValue, changed));

        /// <summary>Content properties' change callback: the new value becomes a child, the old one is released.</summary>
        internal static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)d).RemoveChild(e.OldValue);
            ((FrameworkElement)d).AddChild(e.NewValue);
        }

        internal static IEnumerable<FrameworkElement> One(object child) => child is FrameworkElement element ? new[] { element } : new FrameworkElement[0];
    }

    /// <summary>A control with one piece of content: text or an element.</summary>
    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = Register<ContentControl>("Content", typeof(object), null, OnChildChanged);

        public object Content { get => this.GetValue(ContentProperty); set => this.SetValue(ContentProperty, value); }

        internal override IEnumerable<FrameworkElement> LogicalChildren => One(this.Content);
    }

    /// <summary>A control made of other elements, its Content the root.</summary>
    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = Register<UserControl>("Content", typeof(UIElement), null, OnChildChanged);

        public UIElement Content { get => (UIElement)this.GetValue(ContentProperty); set => this.SetValue(ContentProperty, value); }

        internal override IEnumerable<FrameworkElement> LogicalChildren => One(this.Content);
    }

    /// <summary>Shows a piece of content.</summary>
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = Control.Register<ContentPresenter>("Content", typeof(object), null, Control.OnChildChanged);

        public object Content { get => this.GetValue(ContentProperty); set => this.SetValue(ContentProperty, value); }

        internal override IEnumerable<FrameworkElement> LogicalChildren => Control.One(this.Content);
    }

    /// <summary>A panel's children: adding one makes it the panel's child, clearing releases them.</summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement _owner;

        internal UIElementCollection(FrameworkElement owner) => this._owner = owner;

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            this._owner.AddChild(item);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) this._owner.RemoveChild(item);
            base.ClearItems();
        }
    }

    /// <summary>An element with many children.</summary>
    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() => this.Children = new UIElementCollection(this);

        public UIElementCollection Children { get; }

        internal override IEnumerable<FrameworkElement> LogicalChildren => this.Children.OfType<FrameworkElement>();
    }

    /// <summary>Panels; their layout is not computed.</summary>
    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    /// <summary>Shows text.</summary>
    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = Control.Register<TextBlock>("Text", typeof(string), "");

        public string Text { get => (string)this.GetValue(TextProperty); set => this.SetValue(TextProperty, value); }
    }

    /// <summary>Takes text from the user.</summary>
    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = Register<TextBox>("Text", typeof(string), "");

        public string Text { get => (string)this.GetValue(TextProperty); set => this.SetValue(TextProperty, value); }
    }

    /// <summary>Buttons.</summary>
    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    /// <summary>Shows progress as a Value between 0 and 100.</summary>
    public class ProgressBar : RangeBase
    {
    }

    /// <summary>The items of an ItemsControl: the XAML's child items, or a copy of ItemsSource.</summary>
    public sealed class ItemCollection : ObservableCollection<object>
    {
    }

    /// <summary>Shows items, one element each: the item, else ItemTemplate's content or a TextBlock of DisplayMemberPath, on the item.</summary>
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = Register<ItemsControl>("ItemsSource", typeof(IEnumerable), null, OnChanged);
        public static readonly DependencyProperty ItemTemplateProperty = Register<ItemsControl>("ItemTemplate", typeof(DataTemplate), null, OnChanged);
        public static readonly DependencyProperty DisplayMemberPathProperty = Register<ItemsControl>("DisplayMemberPath", typeof(string), null, OnChanged);

        private readonly List<FrameworkElement> _generated = new List<FrameworkElement>();
        private bool _generating;

        public ItemsControl() => this.Items.CollectionChanged += this.OnCollectionChanged;

        /// <summary>Gets the items, the collection they come from, an item's template and the path shown without one.</summary>
        public ItemCollection Items { get; } = new ItemCollection();

        public IEnumerable ItemsSource { get => (IEnumerable)this.GetValue(ItemsSourceProperty); set => this.SetValue(ItemsSourceProperty, value); }

        public DataTemplate ItemTemplate { get => (DataTemplate)this.GetValue(ItemTemplateProperty); set => this.SetValue(ItemTemplateProperty, value); }

        public string DisplayMemberPath { get => (string)this.GetValue(DisplayMemberPathProperty); set => this.SetValue(DisplayMemberPathProperty, value); }

        internal override IEnumerable<FrameworkElement> LogicalChildren => this._generated;

        /// <summary>Makes the elements again when a property changes, and when an ItemsSource that notifies changes.</summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ItemsControl)d;
            if (e.OldValue is INotifyCollectionChanged old) old.CollectionChanged -= control.OnCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged source) source.CollectionChanged += control.OnCollectionChanged;
            control.Regenerate();
        }

        internal void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => this.Regenerate();

        internal void Regenerate()
        {
            if (this._generating) return;
            this._generating = true;
            var previous = this._generated.ToList();
            try
            {
                this._generated.Clear();
                if (this.ItemsSource != null)
                {
                    this.Items.Clear();
                    foreach (var item in this.ItemsSource) this.Items.Add(item);
                }
                foreach (var item in this.Items) this._generated.Add(this.Generate(item));
            }
            finally
            {
                this._generating = false;
            }
            foreach (var element in previous.Except(this._generated)) this.RemoveChild(element);
            foreach (var element in this._generated.Except(previous).ToList()) this.AddChild(element);
            this.OnItemsChanged();
        }

        internal virtual FrameworkElement Generate(object item)
        {
            if (item is FrameworkElement element) return element;
            element = this.ItemTemplate?.LoadContent() as FrameworkElement;
            if (element == null)
            {
                element = new TextBlock();
                element.SetBinding(TextBlock.TextProperty, new Binding(this.DisplayMemberPath ?? ""));
            }
            element.DataContext = item;
            return element;
        }

        internal virtual void OnItemsChanged()
        {
        }
    }

    /// <summary>Selectable lists.</summary>
    public class ListBox : Selector
    {
    }

    public class ComboBox : Selector
    {
    }

    /// <summary>Tabs (TabItem items); the first is selected when there is no selection.</summary>
    public class TabControl : Selector
    {
    }

    /// <summary>One tab: a header and content; clicking it selects it.</summary>
    public class TabItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = Register<TabItem>("Header", typeof(object));

        public object Header { get => this.GetValue(HeaderProperty); set => this.SetValue(HeaderProperty, value); }

        internal override void OnUserClick()
        {
            if (this.Parent is TabControl tabs) tabs.SelectedItem = this;
        }
    }

    /// <summary>The data of SelectionChanged.</summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>Handles SelectionChanged.</summary>
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>A grid of rows, one per item, each with one cell element per column.</summary>
    public class DataGrid : Selector
    {
        public DataGrid() => this.Columns.CollectionChanged += this.OnCollectionChanged;

        public ObservableCollection<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();

        /// <summary>Scrolls an item into view; nothing scrolls here.</summary>
        public void ScrollIntoView(object item, DataGridColumn column)
        {
        }

        internal override FrameworkElement Generate(object item)
        {
            var row = new DataGridRow { DataContext = item };
            foreach (var cell in this.Columns.Select(c => c.CreateCell()))
            {
                row.Cells.Add(cell);
                row.AddChild(cell);
            }
            return row;
        }
    }

    /// <summary>One row of a DataGrid; its DataContext is the item.</summary>
    public class DataGridRow : Control
    {
        internal readonly List<FrameworkElement> Cells = new List<FrameworkElement>();

        internal override IEnumerable<FrameworkElement> LogicalChildren => this.Cells;
    }

    /// <summary>A DataGrid column with a header.</summary>
    public abstract class DataGridColumn : DependencyObject
    {
        public static readonly DependencyProperty HeaderProperty = Control.Register<DataGridColumn>("Header", typeof(object));

        public object Header { get => this.GetValue(HeaderProperty); set => this.SetValue(HeaderProperty, value); }

        internal abstract FrameworkElement CreateCell();
    }

    /// <summary>A column of TextBlocks whose Text is bound by Binding.</summary>
    public class DataGridTextColumn : DataGridColumn
    {
        public Binding Binding { get; set; }

        internal override FrameworkElement CreateCell()
        {
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, this.Binding);
            return text;
        }
    }

    /// <summary>A column whose cells are made from CellTemplate.</summary>
    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate CellTemplate { get; set; }

        internal override FrameworkElement CreateCell() => (FrameworkElement)this.CellTemplate.LoadContent();
    }

    /// <summary>A window over the application; open windows (OpenWindows, the topmost last) are live and on the screen.</summary>
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = Register<ChildWindow>("Title", typeof(object));

        internal static readonly List<ChildWindow> OpenWindows = new List<ChildWindow>();

        /// <summary>Raised before the window closes (cancellable), and after.</summary>
        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        public object Title { get => this.GetValue(TitleProperty); set => this.SetValue(TitleProperty, value); }

        /// <summary>Opens the window on top.</summary>
        public void Show()
        {
            if (OpenWindows.Contains(this)) return;
            OpenWindows.Add(this);
            this.RaiseLoadedTree();
        }

        /// <summary>Closes the window unless a Closing handler cancels.</summary>
        public void Close()
        {
            if (!OpenWindows.Contains(this)) return;
            var args = new CancelEventArgs();
            this.Closing?.Invoke(this, args);
            if (args.Cancel) return;
            OpenWindows.Remove(this);
            this.ClearLoadedTree();
            this.Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>The base of buttons: Click, then Command with CommandParameter.</summary>
    public class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty = Register<ButtonBase>("Command", typeof(ICommand));
        public static readonly DependencyProperty CommandParameterProperty = Register<ButtonBase>("CommandParameter", typeof(object));

        public event RoutedEventHandler Click;

        public ICommand Command { get => (ICommand)this.GetValue(CommandProperty); set => this.SetValue(CommandProperty, value); }

        public object CommandParameter { get => this.GetValue(CommandParameterProperty); set => this.SetValue(CommandParameterProperty, value); }

        internal override void OnUserClick()
        {
            if (this.Command == null || this.Command.CanExecute(this.CommandParameter)) this.PerformClick();
        }

        internal virtual void PerformClick()
        {
            this.Click?.Invoke(this, new RoutedEventArgs(this));
            var command = this.Command;
            if (command != null && command.CanExecute(this.CommandParameter)) command.Execute(this.CommandParameter);
        }
    }

    /// <summary>A button that is checked or not; a click flips it before Click.</summary>
    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = Register<ToggleButton>("IsChecked", typeof(bool?), false);

        public bool? IsChecked { get => (bool?)this.GetValue(IsCheckedProperty); set => this.SetValue(IsCheckedProperty, value); }

        internal override void PerformClick()
        {
            this.IsChecked = this.IsChecked != true;
            base.PerformClick();
        }
    }

    /// <summary>A control with a value.</summary>
    public class RangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = Register<RangeBase>("Value", typeof(double));

        public double Value { get => (double)this.GetValue(ValueProperty); set => this.SetValue(ValueProperty, value); }
    }

    /// <summary>A list with one selected item: SelectedItem and SelectedIndex (-1: none) follow each other and the items.</summary>
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty = Register<Selector>("SelectedIndex", typeof(int), -1, (d, e) => ((Selector)d).OnIndexChanged());
        public static readonly DependencyProperty SelectedItemProperty = Register<Selector>("SelectedItem", typeof(object), null, (d, e) => ((Selector)d).OnItemChanged(e.OldValue));

        private bool _sync;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex { get => (int)this.GetValue(SelectedIndexProperty); set => this.SetValue(SelectedIndexProperty, value); }

        public object SelectedItem { get => this.GetValue(SelectedItemProperty); set => this.SetValue(SelectedItemProperty, value); }

        internal override void OnItemsChanged()
        {
            var item = this.SelectedItem;
            var index = item == null ? this.SelectedIndex : this.Items.IndexOf(item);
            if (item == null && index < 0 && this is TabControl) index = 0;
            if (item == null && index >= 0 && index < this.Items.Count) item = this.Items[index];
            this.Select(index, item, this.SelectedItem);
        }

        private void OnIndexChanged()
        {
            if (this._sync) return;
            var index = this.SelectedIndex;
            var inRange = index >= 0 && index < this.Items.Count;
            this.Select(inRange || this.Items.Count == 0 ? index : -1, inRange ? this.Items[index] : null, this.SelectedItem);
        }

        private void OnItemChanged(object old)
        {
            if (!this._sync) this.Select(this.Items.IndexOf(this.SelectedItem), this.SelectedItem, old);
        }

        private void Select(int index, object item, object old)
        {
            this._sync = true;
            try
            {
                if (this.SelectedIndex != index) this.SelectedIndex = index;
                if (!Equals(this.SelectedItem, item)) this.SelectedItem = item;
            }
            finally
            {
                this._sync = false;
            }
            if (!Equals(old, item)) this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }
}

namespace System.Windows.Data
{
    /// <summary>A view over a collection that passes on the collection's changes.</summary>
    public class PagedCollectionView : IEnumerable, INotifyCollectionChanged
    {
        private readonly IEnumerable _source;

        public PagedCollectionView(IEnumerable source)
        {
            this._source = source;
            if (source is INotifyCollectionChanged notify) notify.CollectionChanged += (s, e) => this.CollectionChanged?.Invoke(this, e);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IEnumerator GetEnumerator() => this._source.GetEnumerator();
    }
}
