/*
 * Stand-in for Silverlight's visual states (VisualStateManager, VisualStateGroup, VisualState) and
 * the one kind of storyboard they hold here (ObjectAnimationUsingKeyFrames): nothing is animated,
 * going to a state sets each animated property to its last key frame's value at once.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows
{
    /// <summary>
    /// Holds the visual state groups of a control's root element and moves the control between states.
    /// </summary>
    public static class VisualStateManager
    {
        public static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(Collection<VisualStateGroup>), typeof(VisualStateManager), null);

        /// <summary>
        /// Gets the element's groups, made on first use.
        /// </summary>
        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (Collection<VisualStateGroup>)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new Collection<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        /// <summary>
        /// Goes to the named state of the groups on the control's root element; false when it has none such.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            var root = control.LogicalChildren.FirstOrDefault();
            var state = root == null ? null : GetVisualStateGroups(root).Cast<VisualStateGroup>().SelectMany(g => g.States).FirstOrDefault(s => s.Name == stateName);
            if (state == null) return false;
            if (state.Storyboard != null) state.Storyboard.Apply(control);
            return true;
        }
    }

    /// <summary>
    /// A set of states of which one holds at a time.
    /// </summary>
    [ContentProperty("States")]
    public class VisualStateGroup : DependencyObject
    {
        public VisualStateGroup()
        {
            this.States = new Collection<VisualState>();
        }

        public Collection<VisualState> States { get; private set; }
    }

    /// <summary>
    /// A named state and the storyboard that shows it.
    /// </summary>
    [ContentProperty("Storyboard")]
    public class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Storyboard Storyboard { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Animations of named elements' properties.
    /// </summary>
    [ContentProperty("Children")]
    public class Storyboard : DependencyObject
    {
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), null);
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), null);

        public Storyboard()
        {
            this.Children = new Collection<ObjectAnimationUsingKeyFrames>();
        }

        public Collection<ObjectAnimationUsingKeyFrames> Children { get; private set; }

        public static void SetTargetName(DependencyObject element, string name)
        {
            element.SetValue(TargetNameProperty, name);
        }

        public static void SetTargetProperty(DependencyObject element, PropertyPath path)
        {
            element.SetValue(TargetPropertyProperty, path);
        }

        /// <summary>
        /// Sets each animated property, found by name in the scope's names, to its last key frame's value.
        /// </summary>
        internal void Apply(FrameworkElement scope)
        {
            foreach (var animation in this.Children.Where(a => a.KeyFrames.Count > 0))
            {
                var target = (DependencyObject)scope.FindName((string)animation.GetValue(TargetNameProperty));
                var property = DependencyProperty.Find(target.GetType(), ((PropertyPath)animation.GetValue(TargetPropertyProperty)).Path);
                target.SetValue(property, BindingExpression.Convert(animation.KeyFrames.Last().Value, property.PropertyType));
            }
        }
    }

    /// <summary>
    /// Sets a property of any type through discrete key frames.
    /// </summary>
    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : DependencyObject
    {
        public ObjectAnimationUsingKeyFrames()
        {
            this.KeyFrames = new Collection<DiscreteObjectKeyFrame>();
        }

        public Collection<DiscreteObjectKeyFrame> KeyFrames { get; private set; }
    }

    /// <summary>
    /// A value that the property jumps to.
    /// </summary>
    public class DiscreteObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
    }
}
