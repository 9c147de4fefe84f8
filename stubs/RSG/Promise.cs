// Stand-in for the RSG promise library (C-Sharp-Promise API shapes), written from the calls in src.
// Callbacks run synchronously; a handler that throws rejects the chained promise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public interface IPromiseInfo
    {
        int Id { get; }
        string Name { get; }
    }

    public interface IRejectable
    {
        void Reject(Exception ex);
    }

    public interface IPendingPromise : IRejectable
    {
        void Resolve();
    }

    public interface IPendingPromise<T> : IRejectable
    {
        void Resolve(T value);
    }

    public interface IPromise
    {
        IPromise WithName(string name);
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<C> Then<C>(Func<IPromise<C>> onResolved);
        IPromise ThenSequence(Func<IEnumerable<Func<IPromise>>> chain);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
        void Done();
        void Done(Action onResolved);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved);
        IPromise<T> Catch(Action<Exception> onRejected);
        IPromise<T> Finally(Action onComplete);
        void Done();
        void Done(Action<T> onResolved);
    }

    /// <summary>State, id, name and listeners shared by Promise and Promise&lt;T&gt;.</summary>
    public abstract class PromiseBase : IPromiseInfo, IRejectable
    {
        static int _lastId;
        internal static readonly List<PromiseBase> Pending = new List<PromiseBase>();

        List<KeyValuePair<Action, Action<Exception>>> _listeners = new List<KeyValuePair<Action, Action<Exception>>>();
        Exception _error;

        protected PromiseBase()
        {
            // This stub adds every promise to Pending as it is created; RSG tracks pending
            // promises only when Promise.EnablePromiseTracking is set.
            lock (Pending) { Id = ++_lastId; Pending.Add(this); }
        }

        public int Id { get; private set; }
        public string Name { get; protected set; }
        public PromiseState CurState { get; private set; }

        internal void Listen(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Pending) _listeners.Add(new KeyValuePair<Action, Action<Exception>>(onResolved, onRejected));
            else if (CurState == PromiseState.Resolved) onResolved();
            else onRejected(_error);
        }

        protected void Settle(PromiseState state, Exception error)
        {
            // Settling twice throws InvalidOperationException in this stub; RSG throws its own
            // PromiseStateException here.
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Promise " + Id + " is already " + CurState + "; it can't be " + state + ".");
            CurState = state;
            _error = error;
            lock (Pending) Pending.Remove(this);
            var listeners = _listeners;
            _listeners = null;
            foreach (var l in listeners)
            {
                if (state == PromiseState.Resolved) l.Key();
                else l.Value(error);
            }
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected, ex);
        }

        // Runs a handler for a chained promise: a throw rejects it, otherwise done() settles it.
        internal static void Run(Action handler, IRejectable chained, Action done)
        {
            try { handler(); }
            catch (Exception e) { chained.Reject(e); return; }
            done();
        }

        internal static void Forward(IPromise source, Promise chained)
        {
            source.Then(() => chained.Resolve()).Catch(chained.Reject);
        }

        internal static void Forward<C>(IPromise<C> source, Promise<C> chained)
        {
            source.Then(v => chained.Resolve(v)).Catch(chained.Reject);
        }

        internal void DoneCore(Action onResolved)
        {
            Listen(() =>
            {
                try { onResolved(); }
                catch (Exception e) { Promise.RaiseUnhandled(this, e); }
            }, e => Promise.RaiseUnhandled(this, e));
        }
    }

    public class Promise : PromiseBase, IPromise, IPendingPromise
    {
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        internal static void RaiseUnhandled(object sender, Exception e)
        {
            var handler = UnhandledException;
            if (handler != null) handler(sender, new ExceptionEventArgs(e));
        }

        public static IEnumerable<IPromiseInfo> GetPendingPromises()
        {
            lock (Pending) return Pending.Cast<IPromiseInfo>().ToList();
        }

        public void Resolve()
        {
            Settle(PromiseState.Resolved, null);
        }

        public IPromise WithName(string name)
        {
            Name = name;
            return this;
        }

        public IPromise Then(Action onResolved)
        {
            var r = new Promise();
            Listen(() => Run(onResolved, r, r.Resolve), r.Reject);
            return r;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var r = new Promise();
            Listen(() =>
            {
                IPromise next = null;
                Run(() => next = onResolved(), r, () => Forward(next, r));
            }, r.Reject);
            return r;
        }

        public IPromise<C> Then<C>(Func<IPromise<C>> onResolved)
        {
            var r = new Promise<C>();
            Listen(() =>
            {
                IPromise<C> next = null;
                Run(() => next = onResolved(), r, () => Forward(next, r));
            }, r.Reject);
            return r;
        }

        public IPromise ThenSequence(Func<IEnumerable<Func<IPromise>>> chain)
        {
            return Then(() => Sequence(chain()));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var r = new Promise();
            Listen(r.Resolve, e => Run(() => onRejected(e), r, r.Resolve));
            return r;
        }

        public IPromise Finally(Action onComplete)
        {
            var r = new Promise();
            Listen(() => Run(onComplete, r, r.Resolve), e => Run(onComplete, r, () => r.Reject(e)));
            return r;
        }

        public void Done()
        {
            DoneCore(() => { });
        }

        public void Done(Action onResolved)
        {
            DoneCore(onResolved);
        }

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise Rejected(Exception ex)
        {
            var p = new Promise();
            p.Reject(ex);
            return p;
        }

        public static IPromise All(params IPromise[] promises)
        {
            return All((IEnumerable<IPromise>)promises);
        }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            if (list.Count == 0) return Resolved();
            var r = new Promise();
            int remaining = list.Count;
            foreach (var p in list)
            {
                p.Then(() => { if (--remaining == 0 && r.CurState == PromiseState.Pending) r.Resolve(); })
                 .Catch(e => { if (r.CurState == PromiseState.Pending) r.Reject(e); });
            }
            return r;
        }

        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            return fns.Aggregate(Resolved(), (prev, fn) => prev.Then(() => fn()));
        }
    }

    public class Promise<T> : PromiseBase, IPromise<T>, IPendingPromise<T>
    {
        T _value;

        public void Resolve(T value)
        {
            if (CurState == PromiseState.Pending) _value = value;
            Settle(PromiseState.Resolved, null);
        }

        public IPromise Then(Action<T> onResolved)
        {
            var r = new Promise();
            Listen(() => Run(() => onResolved(_value), r, r.Resolve), r.Reject);
            return r;
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var r = new Promise();
            Listen(() =>
            {
                IPromise next = null;
                Run(() => next = onResolved(_value), r, () => Forward(next, r));
            }, r.Reject);
            return r;
        }

        public IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved)
        {
            var r = new Promise<C>();
            Listen(() =>
            {
                IPromise<C> next = null;
                Run(() => next = onResolved(_value), r, () => Forward(next, r));
            }, r.Reject);
            return r;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var r = new Promise<T>();
            Listen(() => r.Resolve(_value), e => Run(() => onRejected(e), r, () => r.Resolve(default(T))));
            return r;
        }

        public IPromise<T> Finally(Action onComplete)
        {
            var r = new Promise<T>();
            Listen(() => Run(onComplete, r, () => r.Resolve(_value)), e => Run(onComplete, r, () => r.Reject(e)));
            return r;
        }

        public void Done()
        {
            DoneCore(() => { });
        }

        public void Done(Action<T> onResolved)
        {
            DoneCore(() => onResolved(_value));
        }
    }

    public struct TimeData
    {
        public float elapsedTime;
        public float deltaTime;
        public int elapsedUpdates;
    }

    public interface IPromiseTimer
    {
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        void Update(float deltaTime);
    }

    /// <summary>Resolves each WaitUntil promise on the first Update whose predicate holds.</summary>
    public class PromiseTimer : IPromiseTimer
    {
        class Wait
        {
            public Func<TimeData, bool> Predicate;
            public Promise Promise;
            public float StartTime;
            public int Updates;
        }

        readonly List<Wait> _waits = new List<Wait>();
        float _time;

        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var w = new Wait { Predicate = predicate, Promise = new Promise(), StartTime = _time };
            _waits.Add(w);
            return w.Promise;
        }

        public void Update(float deltaTime)
        {
            _time += deltaTime;
            foreach (var w in _waits.ToArray())
            {
                var data = new TimeData { elapsedTime = _time - w.StartTime, deltaTime = deltaTime, elapsedUpdates = ++w.Updates };
                bool done;
                try { done = w.Predicate(data); }
                catch (Exception e)
                {
                    _waits.Remove(w);
                    w.Promise.Reject(e);
                    continue;
                }
                if (!done) continue;
                _waits.Remove(w);
                w.Promise.Resolve();
            }
        }
    }
}

namespace RSG.Promises
{
    /// <summary>Placeholder: src imports this namespace but calls nothing from it.</summary>
    public static class PromiseExtensions { }
}
