// Stand-in for Zenject's DiContainer (old 4.x-style API), written from the calls in src: bindings with
// AsSingle/NonLazy/WhenInjectedInto, signals, triggers, commands, factories (plain or FromPrefab),
// constructor/field/method injection, a parent for a scene's container, and the host's calls (Install,
// ResolveRoots, Initialize, Dispose).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Args = System.Collections.Generic.List<(System.Type T, object V)>;

namespace Zenject
{
    public class DiContainer
    {
        internal class Binding
        {
            public Type Contract, Impl, Into;
            public object Instance;
            public bool HasInstance, Single, NonLazy;
            public Func<object> Create;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly DiContainer _parent;
        readonly List<Binding> _bindings = new List<Binding>();
        readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        readonly HashSet<Type> _building = new HashSet<Type>();
        List<ITickable> _tickables = new List<ITickable>();
        List<IDisposable> _disposables = new List<IDisposable>();

        public DiContainer() : this(null) { }

        // A scene's container resolves from its parent whatever it does not bind itself; it initializes, ticks
        // and disposes only its own.
        public DiContainer(DiContainer parent) { _parent = parent; BindInstance(this); }

        // Host API
        public void Install(MonoInstaller installer) { installer._container = this; installer.InstallBindings(); }
        public void Install(ScriptableObjectInstaller installer) { installer._container = this; installer.InstallBindings(); }
        public void ResolveRoots() { foreach (var b in _bindings.Where(b => b.NonLazy).ToList()) Get(b); }

        public void Initialize()
        {
            var inits = ResolveAll<IInitializable>();
            _tickables = ResolveAll<ITickable>();
            _disposables = ResolveAll<IDisposable>();
            foreach (var i in inits) i.Initialize();
            Engine.Updated += Tick;
        }

        public void Dispose()
        {
            Engine.Updated -= Tick;
            foreach (var d in _disposables) d.Dispose();
        }

        /// <summary>
        /// Only ITickable runs each update here; Zenject also drives ILateTickable and
        /// IFixedTickable.
        /// </summary>
        void Tick() { foreach (var t in _tickables) t.Tick(); }
        List<T> ResolveAll<T>() => _bindings.Where(b => b.Contract == typeof(T)).ToList().Select(b => (T)Get(b)).Distinct().ToList();

        public void Inject(object obj) => Inject(obj, null);
        public void InjectGameObject(GameObject go) { foreach (var mb in Behaviours(go)) Inject(mb, null); }
        public T Resolve<T>() => (T)Resolve(typeof(T));
        public object Resolve(Type type) => Resolve(type, null, false, null);
        public T Instantiate<T>(params object[] extraArgs) =>
            (T)Instantiate(typeof(T), extraArgs.Where(a => a != null).Select(a => (a.GetType(), a)).ToList());

        // Binding API used by the installers
        public Binder Bind<T>() => Add(null, typeof(T));
        public Binder BindInterfacesAndSelfTo<T>() => Add(null, typeof(T).GetInterfaces().Prepend(typeof(T)).ToArray());
        public Binder BindSignal<TSignal>() => Add(null, typeof(TSignal)).AsSingle();

        public Binder BindInstance<T>(T instance)
        {
            var binder = Add(null, typeof(T));
            binder.Bindings[0].Instance = instance;
            binder.Bindings[0].HasInstance = true;
            return binder;
        }

        // A trigger is nested in its signal class (class X : Signal { class Trigger : TriggerBase {} }).
        public Binder BindTrigger<TTrigger>() =>
            Add(() => Wired(typeof(TTrigger), Resolve(typeof(TTrigger).DeclaringType, typeof(TTrigger), false, null)), typeof(TTrigger)).AsSingle();

        public CommandBinder<Action<P1>> BindCommand<TCmd, P1>() where TCmd : Command<P1> => BindCommand<Action<P1>>(typeof(TCmd));
        public CommandBinder<Action<P1, P2>> BindCommand<TCmd, P1, P2>() where TCmd : Command<P1, P2> => BindCommand<Action<P1, P2>>(typeof(TCmd));

        CommandBinder<TAction> BindCommand<TAction>(Type command)
        {
            var cb = new CommandBinder<TAction>(this);
            Add(() => Wired(command, (Func<object>)(() => cb.Handler())), command).AsSingle();
            return cb;
        }

        public FactoryBinder BindFactory<TValue, TFactory>() where TFactory : Factory<TValue> => BindFactory(typeof(TValue), typeof(TFactory));
        public FactoryBinder BindFactory<P1, TValue, TFactory>() where TFactory : Factory<P1, TValue> => BindFactory(typeof(TValue), typeof(TFactory));
        public FactoryBinder BindFactory<P1, P2, TValue, TFactory>() where TFactory : Factory<P1, P2, TValue> => BindFactory(typeof(TValue), typeof(TFactory));

        FactoryBinder BindFactory(Type value, Type factory)
        {
            var fb = new FactoryBinder();
            Func<Args, object> make = args => fb.Prefab is null ? Instantiate(value, args) : FromPrefab(fb.Prefab, value, args);
            Add(() => Wired(factory, make), factory).AsSingle();
            return fb;
        }

        Binder Add(Func<object> create, params Type[] contracts)
        {
            var list = contracts.Select(c => new Binding { Contract = c, Impl = contracts[0], Create = create }).ToList();
            _bindings.AddRange(list);
            return new Binder(list);
        }

        object Wired(Type type, object part)
        {
            var o = Instantiate(type, null);
            ((IWired)o).Wire(part);
            return o;
        }

        // Resolution and injection
        internal object Get(Binding b)
        {
            if (b.HasInstance) return b.Instance;
            if (b.Single && _singles.TryGetValue(b.Impl, out var single)) return single;
            if (!_building.Add(b.Impl)) throw new ZenjectException($"Circular dependency while building '{b.Impl}'.");
            try
            {
                var o = b.Create != null ? b.Create() : Instantiate(b.Impl, null);
                if (b.Single) _singles[b.Impl] = o;
                return o;
            }
            finally { _building.Remove(b.Impl); }
        }

        // Extra arguments (factory Create / Instantiate) are matched by type first, each used once.
        object Resolve(Type type, Type into, bool optional, Args args)
        {
            var i = args?.FindIndex(a => type.IsAssignableFrom(a.T) || type.IsInstanceOfType(a.V)) ?? -1;
            if (i >= 0)
            {
                var v = args[i].V;
                args.RemoveAt(i);
                return v;
            }
            var found = _bindings.Where(b => b.Contract == type && (b.Into == null || into != null && b.Into.IsAssignableFrom(into))).ToList();
            if (found.Count == 1) return Get(found[0]);
            if (found.Count == 0 && _parent != null) return _parent.Resolve(type, into, optional, args);
            if (found.Count == 0 && optional) return type.IsValueType ? Activator.CreateInstance(type) : null;
            throw new ZenjectException(found.Count == 0
                ? $"Unable to resolve '{type}' while injecting '{into?.ToString() ?? "(root)"}': no binding."
                : $"Unable to resolve '{type}' while injecting '{into?.ToString() ?? "(root)"}': {found.Count} bindings match.");
        }

        object Instantiate(Type type, Args args)
        {
            var ctors = type.GetConstructors();
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute))) ?? ctors.FirstOrDefault();
            if (ctor == null) throw new ZenjectException($"'{type}' has no public constructor to inject.");
            var values = ctor.GetParameters().Select(p => Resolve(p.ParameterType, type, p.IsDefined(typeof(InjectOptionalAttribute)), args)).ToArray();
            var obj = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
            Inject(obj, args);
            return obj;
        }

        // Fields, then [Inject] methods, base class first. A virtual method runs once, through virtual dispatch;
        // a parameter is optional when [InjectOptional] marks it on the method or on any override.
        void Inject(object obj, Args args)
        {
            var into = obj.GetType();
            var chain = new List<Type>();
            for (var t = into; t != null; t = t.BaseType) chain.Insert(0, t);
            // Only fields and methods take injection here; Zenject also fills properties marked
            // [Inject].
            foreach (var f in chain.SelectMany(t => t.GetFields(Members)))
                if (f.IsDefined(typeof(InjectAttribute)) || f.IsDefined(typeof(InjectOptionalAttribute)))
                    f.SetValue(obj, Resolve(f.FieldType, into, f.IsDefined(typeof(InjectOptionalAttribute)), args));
            var methods = chain.SelectMany(t => t.GetMethods(Members)).ToList();
            var done = new HashSet<MethodInfo>();
            foreach (var m in methods.Where(m => m.IsDefined(typeof(InjectAttribute))))
            {
                var root = m.GetBaseDefinition();
                if (!done.Add(root)) continue;
                var versions = methods.Where(x => x.GetBaseDefinition() == root).ToList();
                var values = m.GetParameters().Select((p, i) => Resolve(p.ParameterType, into,
                    versions.Any(x => x.GetParameters()[i].IsDefined(typeof(InjectOptionalAttribute))), args)).ToArray();
                m.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, values, null);
            }
        }

        // The clone is made while the prefab is inactive, so it stays inactive (no Awake/OnEnable) until injected.
        object FromPrefab(UnityEngine.Object prefab, Type value, Args args)
        {
            var go = prefab as GameObject ?? ((Component)prefab).gameObject;
            var wasActive = go.activeSelf;
            go.SetActive(false);
            GameObject clone;
            try { clone = UnityEngine.Object.Instantiate(go); }
            finally { go.SetActive(wasActive); }
            var all = Behaviours(clone);
            var target = all.FirstOrDefault(value.IsInstanceOfType)
                ?? throw new ZenjectException($"Prefab '{go.name}' has no '{value}' component.");
            Inject(target, args);
            foreach (var mb in all) if (!ReferenceEquals(mb, target)) Inject(mb, null);
            clone.SetActive(true);
            return target;
        }

        static MonoBehaviour[] Behaviours(GameObject go) => go.GetComponentsInChildren<MonoBehaviour>(true);
    }

    public class Binder
    {
        internal readonly List<DiContainer.Binding> Bindings;
        internal Binder(List<DiContainer.Binding> bindings) { Bindings = bindings; }

        public Binder To<TImpl>() { foreach (var b in Bindings) b.Impl = typeof(TImpl); return this; }
        public Binder AsSingle() { foreach (var b in Bindings) b.Single = true; return this; }
        public void NonLazy() { foreach (var b in Bindings) b.NonLazy = true; }
        public void WhenInjectedInto<T>() { foreach (var b in Bindings) b.Into = typeof(T); }
    }

    public class CommandBinder<TAction>
    {
        readonly DiContainer _container;
        internal Func<object> Handler;
        internal CommandBinder(DiContainer container) { _container = container; }

        // Execute resolves the handler (built with its own injection) and calls the method the lambda picks.
        public Binder To<THandler>(Func<THandler, TAction> method)
        {
            var handler = new DiContainer.Binding { Contract = typeof(THandler), Impl = typeof(THandler) };
            Handler = () => method((THandler)_container.Get(handler));
            return new Binder(new List<DiContainer.Binding> { handler });
        }
    }

    public class FactoryBinder
    {
        internal UnityEngine.Object Prefab;
        public void FromPrefab(UnityEngine.Object prefab) { Prefab = prefab; }
    }
}
