// Stand-in for System.Windows.Interactivity and Microsoft.Expression.Interactions, which no
// registry serves here: only what the views' XAML uses, under the two XML namespaces it names.
// An EventTrigger listens to the named event of the element it is attached to; a CallMethodAction
// then calls the named public method on its TargetObject. Triggers and actions are Freezables, so
// TargetObject="{Binding}" binds to the element's DataContext.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        /// <summary>
        /// Registered under another name, so XAML adds to the collection that GetTriggers makes.
        /// </summary>
        public static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(FreezableCollection<EventTrigger>), typeof(Interaction));

        public static FreezableCollection<EventTrigger> GetTriggers(DependencyObject element)
        {
            if (!(element.GetValue(TriggersProperty) is FreezableCollection<EventTrigger> triggers))
            {
                triggers = new FreezableCollection<EventTrigger>();
                ((INotifyCollectionChanged)triggers).CollectionChanged += (sender, e) =>
                {
                    foreach (EventTrigger trigger in e.NewItems ?? Array.Empty<EventTrigger>())
                    {
                        trigger.Attach(element);
                    }
                };
                element.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    [ContentProperty(nameof(Actions))]
    public class EventTrigger : Freezable
    {
        public static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
            nameof(Actions), typeof(FreezableCollection<TriggerAction>), typeof(EventTrigger));

        public EventTrigger()
        {
            SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());
        }

        public string EventName { get; set; }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

        internal void Attach(DependencyObject element)
        {
            var eventInfo = element.GetType().GetEvent(EventName);
            var handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (var action in Actions)
            {
                action.Invoke();
            }
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    public abstract class TriggerAction : Freezable
    {
        public abstract void Invoke();
    }
}

namespace Microsoft.Expression.Interactivity.Core
{
    public class CallMethodAction : System.Windows.Interactivity.TriggerAction
    {
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register(
            nameof(TargetObject), typeof(object), typeof(CallMethodAction));

        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        public string MethodName { get; set; }

        public override void Invoke()
        {
            TargetObject?.GetType().GetMethod(MethodName, Type.EmptyTypes)?.Invoke(TargetObject, null);
        }

        protected override Freezable CreateInstanceCore() => new CallMethodAction();
    }
}
