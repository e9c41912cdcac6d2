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
    /// <summary>
    /// The base of controls: brushes, IsEnabled and focus.
    /// </summary>
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));

        /// <summary>
        /// Metadata of content properties: the new value becomes a child, the old one is released.
        /// </summary>
        internal static readonly PropertyMetadata ChildMetadata = new PropertyMetadata(null, (d, e) =>
        {
            ((FrameworkElement)d).RemoveChild(e.OldValue);
            ((FrameworkElement)d).AddChild(e.NewValue);
        });

        /// <summary>
        /// Gets or sets the brushes (kept, not drawn).
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)this.GetValue(ForegroundProperty); }
            set { this.SetValue(ForegroundProperty, value); }
        }

        public Brush BorderBrush
        {
            get { return (Brush)this.GetValue(BorderBrushProperty); }
            set { this.SetValue(BorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value telling whether the control takes input.
        /// </summary>
        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Moves the focus to the control.
        /// </summary>
        public bool Focus()
        {
            this.TakeFocus();
            return true;
        }

        internal static IEnumerable<FrameworkElement> One(object child)
        {
            var element = child as FrameworkElement;
            return element == null ? new FrameworkElement[0] : new[] { element };
        }
    }

    /// <summary>
    /// A control with one piece of content.
    /// </summary>
    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), Control.ChildMetadata);

        /// <summary>
        /// Gets or sets the content: text or an element.
        /// </summary>
        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return One(this.Content); }
        }
    }

    /// <summary>
    /// A control made of other elements.
    /// </summary>
    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), Control.ChildMetadata);

        /// <summary>
        /// Gets or sets the root element of the control.
        /// </summary>
        public UIElement Content
        {
            get { return (UIElement)this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return One(this.Content); }
        }
    }

    /// <summary>
    /// Shows a piece of content.
    /// </summary>
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), Control.ChildMetadata);

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Control.One(this.Content); }
        }
    }

    /// <summary>
    /// A border around one child.
    /// </summary>
    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), Control.ChildMetadata);

        /// <summary>
        /// Gets or sets the child.
        /// </summary>
        public UIElement Child
        {
            get { return (UIElement)this.GetValue(ChildProperty); }
            set { this.SetValue(ChildProperty, value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Control.One(this.Child); }
        }
    }

    /// <summary>
    /// A panel's children: adding one makes it the panel's child, removing one releases it.
    /// </summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement _owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this._owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            this._owner.AddChild(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            this._owner.RemoveChild(this[index]);
            base.SetItem(index, item);
            this._owner.AddChild(item);
        }

        protected override void RemoveItem(int index)
        {
            this._owner.RemoveChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) this._owner.RemoveChild(item);
            base.ClearItems();
        }
    }

    /// <summary>
    /// An element with many children.
    /// </summary>
    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            this.Children = new UIElementCollection(this);
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return this.Children.OfType<FrameworkElement>(); }
        }
    }

    /// <summary>
    /// Panels; their layout is not computed.
    /// </summary>
    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    /// <summary>
    /// Shows text.
    /// </summary>
    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
    }

    /// <summary>
    /// Takes text from the user.
    /// </summary>
    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextBox), null);

        /// <summary>
        /// Gets or sets the text and whether the user may change it.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)this.GetValue(IsReadOnlyProperty); }
            set { this.SetValue(IsReadOnlyProperty, value); }
        }
    }

    /// <summary>
    /// Buttons.
    /// </summary>
    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    /// <summary>
    /// Shows progress as a Value between 0 and 100.
    /// </summary>
    public class ProgressBar : RangeBase
    {
        public ProgressBar()
        {
            this.Maximum = 100;
        }
    }

    /// <summary>
    /// The items of an ItemsControl: the XAML's child items, or a copy of ItemsSource.
    /// </summary>
    public sealed class ItemCollection : ObservableCollection<object>
    {
    }

    /// <summary>
    /// Shows a list of items, one generated element each: an item that is an element itself, else
    /// ItemTemplate's content with the item as DataContext, else a TextBlock with the item's
    /// DisplayMemberPath value or its text.
    /// </summary>
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), new PropertyMetadata(null, (d, e) => ((ItemsControl)d).Regenerate()));
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(ItemsControl), new PropertyMetadata(null, (d, e) => ((ItemsControl)d).Regenerate()));

        private readonly List<FrameworkElement> _generated = new List<FrameworkElement>();
        private bool _generating;

        public ItemsControl()
        {
            this.Items = new ItemCollection();
            this.Items.CollectionChanged += (s, e) => this.Regenerate();
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public ItemCollection Items { get; private set; }

        /// <summary>
        /// Gets or sets the collection the items come from, the template of an item's element and
        /// the path of the value shown when there is no template.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)this.GetValue(ItemTemplateProperty); }
            set { this.SetValue(ItemTemplateProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string)this.GetValue(DisplayMemberPathProperty); }
            set { this.SetValue(DisplayMemberPathProperty, value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return this._generated; }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ItemsControl)d;
            var old = e.OldValue as INotifyCollectionChanged;
            if (old != null) old.CollectionChanged -= control.OnCollectionChanged;
            var source = e.NewValue as INotifyCollectionChanged;
            if (source != null) source.CollectionChanged += control.OnCollectionChanged;
            control.Regenerate();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Regenerate();
        }

        /// <summary>
        /// Makes the items' elements again.
        /// </summary>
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
                foreach (var item in this.Items)
                {
                    var element = this.Generate(item);
                    if (element != null) this._generated.Add(element);
                }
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
            var element = item as FrameworkElement;
            if (element != null) return element;
            element = this.ItemTemplate == null ? null : this.ItemTemplate.LoadContent() as FrameworkElement;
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

    /// <summary>
    /// Selectable lists.
    /// </summary>
    public class ListBox : Selector
    {
    }

    public class ComboBox : Selector
    {
    }

    /// <summary>
    /// Tabs (TabItem items); the first is selected when there is no selection.
    /// </summary>
    public class TabControl : Selector
    {
        public TabControl()
        {
            this.SelectsFirst = true;
        }
    }

    /// <summary>
    /// One tab: a header and content; clicking it selects it.
    /// </summary>
    public class TabItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(TabItem), null);

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }

        internal override void OnUserClick()
        {
            var tabs = this.Parent as TabControl;
            if (tabs != null) tabs.SelectedItem = this;
        }
    }

    /// <summary>
    /// The data of SelectionChanged.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            this.RemovedItems = removedItems;
            this.AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }

        public IList RemovedItems { get; private set; }
    }

    /// <summary>
    /// Handles SelectionChanged.
    /// </summary>
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// A grid of rows, one per item, each with one cell element per column.
    /// </summary>
    public class DataGrid : Selector
    {
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(bool), typeof(DataGrid), new PropertyMetadata(true));

        public DataGrid()
        {
            this.Columns = new ObservableCollection<DataGridColumn>();
            this.Columns.CollectionChanged += (s, e) => this.Regenerate();
        }

        /// <summary>
        /// Gets the columns; with AutoGenerateColumns and none given, one text column per property
        /// of the first item is added.
        /// </summary>
        public ObservableCollection<DataGridColumn> Columns { get; private set; }

        public bool AutoGenerateColumns
        {
            get { return (bool)this.GetValue(AutoGenerateColumnsProperty); }
            set { this.SetValue(AutoGenerateColumnsProperty, value); }
        }

        /// <summary>
        /// Scrolls an item into view; nothing scrolls here.
        /// </summary>
        public void ScrollIntoView(object item, DataGridColumn column)
        {
        }

        internal override FrameworkElement Generate(object item)
        {
            if (this.AutoGenerateColumns && this.Columns.Count == 0 && item != null)
            {
                foreach (var property in item.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                {
                    this.Columns.Add(new DataGridTextColumn { Header = property.Name, Binding = new Binding(property.Name) });
                }
            }
            var row = new DataGridRow { DataContext = item };
            foreach (var column in this.Columns) row.Add(column.CreateCell());
            return row;
        }
    }

    /// <summary>
    /// One row of a DataGrid; its DataContext is the item.
    /// </summary>
    public class DataGridRow : Control
    {
        private readonly List<FrameworkElement> _cells = new List<FrameworkElement>();

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return this._cells; }
        }

        internal void Add(DependencyObject cell)
        {
            var element = cell as FrameworkElement;
            if (element == null) return;
            this._cells.Add(element);
            this.AddChild(element);
        }
    }

    /// <summary>
    /// A DataGrid column.
    /// </summary>
    public abstract class DataGridColumn : DependencyObject
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(DataGridColumn), null);

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }

        internal abstract DependencyObject CreateCell();
    }

    /// <summary>
    /// A column of TextBlocks whose Text is bound by Binding.
    /// </summary>
    public class DataGridTextColumn : DataGridColumn
    {
        public Binding Binding { get; set; }

        internal override DependencyObject CreateCell()
        {
            var text = new TextBlock();
            if (this.Binding != null) text.SetBinding(TextBlock.TextProperty, this.Binding);
            return text;
        }
    }

    /// <summary>
    /// A column whose cells are made from CellTemplate.
    /// </summary>
    public class DataGridTemplateColumn : DataGridColumn
    {
        public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(DataGridTemplateColumn), null);

        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)this.GetValue(CellTemplateProperty); }
            set { this.SetValue(CellTemplateProperty, value); }
        }

        internal override DependencyObject CreateCell()
        {
            return this.CellTemplate == null ? null : this.CellTemplate.LoadContent();
        }
    }

    /// <summary>
    /// A window over the application; open windows are live and shown on the screen.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(ChildWindow), null);

        /// <summary>
        /// The open windows, the topmost last.
        /// </summary>
        internal static readonly List<ChildWindow> OpenWindows = new List<ChildWindow>();

        private bool? _dialogResult;

        /// <summary>
        /// Raised before the window closes, and after.
        /// </summary>
        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public object Title
        {
            get { return this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the dialog's result; setting it closes the window.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }
            set
            {
                this._dialogResult = value;
                this.Close();
            }
        }

        /// <summary>
        /// Opens the window on top.
        /// </summary>
        public void Show()
        {
            if (OpenWindows.Contains(this)) return;
            OpenWindows.Add(this);
            this.RaiseLoadedTree();
        }

        /// <summary>
        /// Closes the window unless a Closing handler cancels.
        /// </summary>
        public void Close()
        {
            if (!OpenWindows.Contains(this)) return;
            var args = new CancelEventArgs();
            var closing = this.Closing;
            if (closing != null) closing(this, args);
            if (args.Cancel) return;
            OpenWindows.Remove(this);
            this.ClearLoadedTree();
            var closed = this.Closed;
            if (closed != null) closed(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// The base of buttons: Click, then Command with CommandParameter.
    /// </summary>
    public class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase), null);
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonBase), null);

        /// <summary>
        /// Raised when the button is clicked.
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// Gets or sets the command run on a click and its parameter.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return this.GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }

        internal override void OnUserClick()
        {
            if (this.IsEnabled && (this.Command == null || this.Command.CanExecute(this.CommandParameter))) this.PerformClick();
        }

        internal virtual void PerformClick()
        {
            var click = this.Click;
            if (click != null) click(this, new RoutedEventArgs(this));
            var command = this.Command;
            if (command != null && command.CanExecute(this.CommandParameter)) command.Execute(this.CommandParameter);
        }
    }

    /// <summary>
    /// A button that is checked or not; a click flips it before Click.
    /// </summary>
    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets the checked state.
        /// </summary>
        public bool? IsChecked
        {
            get { return (bool?)this.GetValue(IsCheckedProperty); }
            set { this.SetValue(IsCheckedProperty, value); }
        }

        internal override void PerformClick()
        {
            this.IsChecked = this.IsChecked != true;
            base.PerformClick();
        }
    }

    /// <summary>
    /// A control with a value in a range.
    /// </summary>
    public class RangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), null);
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeBase), null);
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase), new PropertyMetadata(1.0));

        /// <summary>
        /// Gets or sets the value and its range.
        /// </summary>
        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }
    }

    /// <summary>
    /// A list with one selected item: SelectedItem and SelectedIndex follow each other and the
    /// items; SelectionChanged is raised when the selected item changes.
    /// </summary>
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector), new PropertyMetadata(-1, (d, e) => ((Selector)d).OnIndexChanged()));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(null, (d, e) => ((Selector)d).OnItemChanged(e.OldValue)));

        internal bool SelectsFirst;
        private bool _sync;

        /// <summary>
        /// Raised when the selected item changes.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Gets or sets the selected item's index (-1 for none) and the item.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)this.GetValue(SelectedIndexProperty); }
            set { this.SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        internal override void OnItemsChanged()
        {
            var item = this.SelectedItem;
            var index = item == null ? this.SelectedIndex : this.Items.IndexOf(item);
            if (item == null && index < 0 && this.SelectsFirst) index = 0;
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
            if (this._sync) return;
            this.Select(this.Items.IndexOf(this.SelectedItem), this.SelectedItem, old);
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
            var changed = this.SelectionChanged;
            if (changed == null || Equals(old, item)) return;
            changed(this, new SelectionChangedEventArgs(old == null ? new object[0] : new[] { old }, item == null ? new object[0] : new[] { item }));
        }
    }
}

namespace System.Windows.Data
{
    /// <summary>
    /// A view over a collection that passes on the collection's changes.
    /// </summary>
    public class PagedCollectionView : IEnumerable, INotifyCollectionChanged
    {
        private readonly IEnumerable _source;

        public PagedCollectionView(IEnumerable source)
        {
            this._source = source;
            var notify = source as INotifyCollectionChanged;
            if (notify != null) notify.CollectionChanged += (s, e) => this.CollectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the source changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count
        {
            get { return this._source.Cast<object>().Count(); }
        }

        public IEnumerator GetEnumerator()
        {
            return this._source.GetEnumerator();
        }
    }
}
