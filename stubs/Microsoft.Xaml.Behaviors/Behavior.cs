// Stand-in for Microsoft.Xaml.Behaviors, which no package registry serves here: a behavior
// attached to one object. It is a Freezable, so that the object's behavior collection can give it an
// inheritance context, and bindings on its properties resolve.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : Freezable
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

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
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
