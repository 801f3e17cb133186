// Stand-in for Microsoft.Xaml.Behaviors, which no package registry serves here: the behaviors of
// an object, in code through Interaction.GetBehaviors and in XAML as <i:Interaction.Behaviors>.
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        // Not registered as "Behaviors": WPF's XAML reader would read a property of that name
        // (null until GetBehaviors makes it) instead of calling GetBehaviors.
        private static readonly DependencyProperty BehaviorCollectionProperty =
            DependencyProperty.RegisterAttached("BehaviorCollection", typeof(BehaviorCollection), typeof(Interaction));

        // The attached behaviors as a value of the object, which gives each one the object as its
        // inheritance context.
        private static readonly DependencyProperty AttachedBehaviorsProperty =
            DependencyProperty.RegisterAttached("AttachedBehaviors", typeof(FreezableCollection<Behavior>), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorCollectionProperty);
            if (behaviors == null)
            {
                FreezableCollection<Behavior> attachedBehaviors = new FreezableCollection<Behavior>();
                obj.SetValue(AttachedBehaviorsProperty, attachedBehaviors);
                behaviors = new BehaviorCollection(obj, attachedBehaviors);
                obj.SetValue(BehaviorCollectionProperty, behaviors);
            }
            return behaviors;
        }
    }

    /// <summary>
    /// Attaches each behavior added to it to its object, and detaches each one removed. A behavior
    /// is attached first and only then given its inheritance context, since a binding on it resolves,
    /// and its change callback runs, as soon as it has that context.
    /// </summary>
    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject m_AssociatedObject;
        private readonly FreezableCollection<Behavior> m_AttachedBehaviors;

        internal BehaviorCollection(DependencyObject associatedObject, FreezableCollection<Behavior> attachedBehaviors)
        {
            m_AssociatedObject = associatedObject;
            m_AttachedBehaviors = attachedBehaviors;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(m_AssociatedObject);
            m_AttachedBehaviors.Add(item);
        }

        protected override void SetItem(int index, Behavior item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            m_AttachedBehaviors.Remove(this[index]);
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            m_AttachedBehaviors.Clear();
            foreach (Behavior behavior in this)
            {
                behavior.Detach();
            }
            base.ClearItems();
        }
    }
}
