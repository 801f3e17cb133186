// Stand-in for Microsoft.Xaml.Behaviors, which no package registry serves here: a behavior
// attached to one object.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : DependencyObject
    {
        private DependencyObject m_AssociatedObject;

        protected DependencyObject AssociatedObject
        {
            get { return m_AssociatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            m_AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            m_AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
