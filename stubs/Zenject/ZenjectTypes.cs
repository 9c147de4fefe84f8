// Stand-in for Zenject (old 4.x-style API), written from the calls in src: attributes, interfaces,
// installers, signals with their triggers, commands and factories. The container wires them (DiContainer.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Zenject's own InjectAttribute also accepts properties and parameters; this stub's
    /// AttributeUsage allows only constructors, methods and fields, so [Inject] on a property does
    /// not compile here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field)]
    public class InjectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field)]
    public class InjectOptionalAttribute : Attribute { }

    public interface IInitializable { void Initialize(); }

    public interface ITickable { void Tick(); }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    // The container hands a trigger its signal, a command its handler and a factory its maker.
    internal interface IWired { void Wire(object o); }

    public abstract class MonoInstaller : MonoBehaviour
    {
        internal DiContainer _container;
        protected DiContainer Container => _container;
        public virtual void InstallBindings() { }
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        internal DiContainer _container;
        protected DiContainer Container => _container;
        public virtual void InstallBindings() { }
    }

    public abstract class Signal
    {
        public event Action Event;

        public abstract class TriggerBase : IWired
        {
            Signal _signal;
            void IWired.Wire(object o) => _signal = (Signal)o;
            public void Fire() => _signal.Event?.Invoke();
        }
    }

    public abstract class Signal<T1>
    {
        public event Action<T1> Event;

        public abstract class TriggerBase : IWired
        {
            Signal<T1> _signal;
            void IWired.Wire(object o) => _signal = (Signal<T1>)o;
            public void Fire(T1 p1) => _signal.Event?.Invoke(p1);
        }
    }

    public abstract class Signal<T1, T2>
    {
        public event Action<T1, T2> Event;

        public abstract class TriggerBase : IWired
        {
            Signal<T1, T2> _signal;
            void IWired.Wire(object o) => _signal = (Signal<T1, T2>)o;
            public void Fire(T1 p1, T2 p2) => _signal.Event?.Invoke(p1, p2);
        }
    }

    public abstract class Signal<T1, T2, T3>
    {
        public event Action<T1, T2, T3> Event;

        public abstract class TriggerBase : IWired
        {
            Signal<T1, T2, T3> _signal;
            void IWired.Wire(object o) => _signal = (Signal<T1, T2, T3>)o;
            public void Fire(T1 p1, T2 p2, T3 p3) => _signal.Event?.Invoke(p1, p2, p3);
        }
    }

    public abstract class Command<P1> : IWired
    {
        Func<object> _handler;
        void IWired.Wire(object o) => _handler = (Func<object>)o;
        public void Execute(P1 p1) => ((Action<P1>)_handler())(p1);
    }

    public abstract class Command<P1, P2> : IWired
    {
        Func<object> _handler;
        void IWired.Wire(object o) => _handler = (Func<object>)o;
        public void Execute(P1 p1, P2 p2) => ((Action<P1, P2>)_handler())(p1, p2);
    }

    public class Factory<TValue> : IWired
    {
        Func<List<(Type, object)>, object> _make;
        void IWired.Wire(object o) => _make = (Func<List<(Type, object)>, object>)o;
        public TValue Create() => (TValue)_make(new List<(Type, object)>());
    }

    public class Factory<P1, TValue> : IWired
    {
        Func<List<(Type, object)>, object> _make;
        void IWired.Wire(object o) => _make = (Func<List<(Type, object)>, object>)o;
        public TValue Create(P1 p1) => (TValue)_make(new List<(Type, object)> { (typeof(P1), p1) });
    }

    public class Factory<P1, P2, TValue> : IWired
    {
        Func<List<(Type, object)>, object> _make;
        void IWired.Wire(object o) => _make = (Func<List<(Type, object)>, object>)o;
        public TValue Create(P1 p1, P2 p2) => (TValue)_make(new List<(Type, object)> { (typeof(P1), p1), (typeof(P2), p2) });
    }
}
