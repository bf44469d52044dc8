// Stand-in for the runtime library ("Framework") of the code generator that produced 023's state
// machine: regions, states, pseudo states, transitions and an event queue worked on a worker
// thread. Written from the generated code's calls only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Framework
{
    /// <summary>Told what the state machine does.</summary>
    public interface IStateObserver
    {
        void WorkingStateChanged(RTElement element, RTElement.WorkingState state);
        void TransitionStateChanged(RTElement element, RTTransition transition, RTTransition.TransitionState state);
        void StateActionRunning(string message);
        bool GuardRunning(string message);
        void EffectRunning(string message);
        void TransitionIsExecuting(RTEvent evt, RTTransition transition);
        void EventQueueStateChanged(bool isEmpty);
    }

    /// <summary>An event with its type and optional data.</summary>
    public class RTEvent
    {
        public RTEvent(Enum type, object additionalData)
        {
            Type = type;
            AdditionalData = additionalData;
        }

        public Enum Type { get; private set; }
        public object AdditionalData { get; private set; }
    }

    /// <summary>Any part of the machine: the machine itself, regions, vertices, transitions.</summary>
    public abstract class RTElement
    {
        public enum WorkingState { Inactive, Active }

        protected readonly object m_runContext;

        protected RTElement(RTElement parent, string uniqueName, object runContext)
        {
            Parent = parent;
            UniqueName = uniqueName;
            m_runContext = runContext;
        }

        public RTElement Parent { get; private set; }
        public string UniqueName { get; private set; }

        /// <summary>The machine this element belongs to.</summary>
        protected RTSM m_stateMachine
        {
            get
            {
                RTElement e = this;
                while (e != null && !(e is RTSM))
                {
                    e = e.Parent;
                }
                return (RTSM)e;
            }
        }

        protected IStateObserver m_observer
        {
            get { RTSM sm = m_stateMachine; return sm == null ? null : sm.Observer; }
        }

        /// <summary>The state that holds this element, or null at the top.</summary>
        internal RTVertex EnclosingState
        {
            get
            {
                RTElement e = Parent;
                while (e != null && !(e is RTVertex))
                {
                    e = e.Parent;
                }
                return (RTVertex)e;
            }
        }

        public override string ToString()
        {
            return UniqueName;
        }
    }

    /// <summary>A region: holds the vertices of the machine or of a composite state.</summary>
    public class RTRegion : RTElement
    {
        public RTRegion(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }
    }

    /// <summary>Anything a transition can leave or reach.</summary>
    public abstract class RTVertex : RTElement
    {
        protected RTVertex(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }

        /// <summary>True for a vertex that is left as soon as it is reached.</summary>
        internal virtual bool IsPseudo
        {
            get { return false; }
        }

        internal virtual void Enter(RTEvent evt, RTTransition transition)
        {
        }

        internal virtual void Exit(RTEvent evt, RTTransition transition)
        {
        }
    }

    public class RTInitialState : RTVertex
    {
        public RTInitialState(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }

        internal override bool IsPseudo
        {
            get { return true; }
        }
    }

    public class RTJunctionState : RTVertex
    {
        public RTJunctionState(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }

        internal override bool IsPseudo
        {
            get { return true; }
        }
    }

    public class RTFinalState : RTVertex
    {
        public RTFinalState(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }
    }

    /// <summary>A state with entry and exit actions.</summary>
    public class RTCommonState : RTVertex
    {
        public delegate void StateAction(RTEvent evt, RTTransition transition);

        private readonly List<StateAction> m_entryActions = new List<StateAction>();
        private readonly List<StateAction> m_exitActions = new List<StateAction>();

        public RTCommonState(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }

        public void AddEntryAction(StateAction action)
        {
            m_entryActions.Add(action);
        }

        public void AddExitAction(StateAction action)
        {
            m_exitActions.Add(action);
        }

        internal override void Enter(RTEvent evt, RTTransition transition)
        {
            foreach (StateAction action in m_entryActions)
            {
                action(evt, transition);
            }
        }

        internal override void Exit(RTEvent evt, RTTransition transition)
        {
            foreach (StateAction action in m_exitActions)
            {
                action(evt, transition);
            }
        }
    }

    /// <summary>A state that holds a region of substates.</summary>
    public class RTCompositeState : RTCommonState
    {
        public RTCompositeState(RTElement parent, string uniqueName, object runContext)
            : base(parent, uniqueName, runContext)
        {
        }
    }

    /// <summary>A transition from its parent vertex to its target, taken on one event type.</summary>
    public class RTTransition : RTElement
    {
        public enum BaseEventType { Completion }

        public enum TransitionState { Executing, Executed }

        public delegate bool Guard(RTElement item, RTEvent evt);

        public delegate void Effect(RTElement item, RTEvent evt);

        public RTTransition(RTElement parent, string uniqueName, RTElement targetRTState, object runContext)
            : base(parent, uniqueName, runContext)
        {
            TargetRTState = targetRTState;
        }

        public RTElement TargetRTState { get; private set; }
        public Enum EventType { get; private set; }
        public Guard TransitionGuard { get; private set; }
        public Effect TransitionEffect { get; private set; }

        public void SetTransitionData(Enum eventType, Guard guard, Effect effect)
        {
            EventType = eventType;
            TransitionGuard = guard;
            TransitionEffect = effect;
        }

        internal bool IsCompletion
        {
            get { return EventType is BaseEventType && (BaseEventType)EventType == BaseEventType.Completion; }
        }

        internal bool Accepts(RTEvent evt)
        {
            return EventType != null && evt.Type != null && EventType.GetType() == evt.Type.GetType() && EventType.Equals(evt.Type);
        }
    }

    /// <summary>
    /// The machine: its elements, its transitions and an event queue worked on one thread. Events
    /// that no active state takes are dropped; a transition back to its own state is internal
    /// (only its effect runs).
    /// </summary>
    public class RTSM : RTElement
    {
        protected List<RTElement> m_Elements = new List<RTElement>();
        protected List<RTTransition> m_Transitions = new List<RTTransition>();

        private readonly BlockingCollection<RTEvent> m_queue = new BlockingCollection<RTEvent>();
        private readonly List<RTVertex> m_active = new List<RTVertex>();
        private readonly object m_workLock = new object();
        private Thread m_worker;
        private volatile bool m_running;

        public RTSM(object runContext)
            : base(null, "StateMachine", runContext)
        {
        }

        public IStateObserver Observer { get; private set; }

        public void RegisterObserver(IStateObserver observer)
        {
            Observer = observer;
        }

        /// <summary>The names of the active states, outermost first.</summary>
        public string[] ActiveStates
        {
            get { lock (m_workLock) { return m_active.Select(s => s.UniqueName).ToArray(); } }
        }

        public void PostEvent(Enum type, object additionalData)
        {
            PostEvent(new RTEvent(type, additionalData));
        }

        public void PostEvent(RTEvent evt)
        {
            m_queue.Add(evt);
            if (Observer != null)
            {
                Observer.EventQueueStateChanged(false);
            }
        }

        /// <summary>Enters the initial state and starts working the queue; does nothing while running.</summary>
        public void StartWorkLoop()
        {
            lock (m_workLock)
            {
                if (m_running)
                {
                    return;
                }
                m_running = true;
                m_active.Clear();
                RTEvent none;
                while (m_queue.TryTake(out none))
                {
                }
            }
            m_worker = new Thread(WorkLoop) { IsBackground = true, Name = "RTSM" };
            m_worker.Start();
        }

        /// <summary>Stops working the queue; the events still in it are dropped.</summary>
        public void StopWorkLoop()
        {
            m_running = false;
            m_queue.Add(new RTEvent(null, null));
            Thread worker = m_worker;
            if (worker != null && worker != Thread.CurrentThread)
            {
                worker.Join(5000);
            }
            m_worker = null;
        }

        private void WorkLoop()
        {
            lock (m_workLock)
            {
                RTVertex initial = m_Elements.OfType<RTInitialState>().FirstOrDefault(v => v.EnclosingState == null);
                if (initial != null)
                {
                    EnterVertex(initial, new RTEvent(RTTransition.BaseEventType.Completion, null), null);
                }
            }
            while (m_running)
            {
                RTEvent evt = m_queue.Take();
                if (!m_running)
                {
                    break;
                }
                lock (m_workLock)
                {
                    Dispatch(evt);
                }
                if (Observer != null && m_queue.Count == 0)
                {
                    Observer.EventQueueStateChanged(true);
                }
            }
        }

        private void Dispatch(RTEvent evt)
        {
            // The innermost active state is asked first, then the states that hold it.
            for (int i = m_active.Count - 1; i >= 0; i--)
            {
                RTVertex state = m_active[i];
                foreach (RTTransition t in m_Transitions)
                {
                    if (t.Parent == state && t.Accepts(evt) && (t.TransitionGuard == null || t.TransitionGuard(state, evt)))
                    {
                        Fire(t, evt);
                        return;
                    }
                }
            }
        }

        private void Fire(RTTransition t, RTEvent evt)
        {
            RTVertex source = (RTVertex)t.Parent;
            RTVertex target = (RTVertex)t.TargetRTState;
            List<RTVertex> targetAncestors = source != target ? Ancestors(target) : null;
            if (Observer != null)
            {
                Observer.TransitionIsExecuting(evt, t);
                Observer.TransitionStateChanged(source, t, RTTransition.TransitionState.Executing);
            }
            if (source != target)
            {
                // Leave every active state inside the source, the source itself, and whatever holds
                // the source but not the target.
                int keep = m_active.IndexOf(source);
                if (keep < 0)
                {
                    keep = m_active.Count;
                }
                while (keep > 0 && !targetAncestors.Contains(m_active[keep - 1]))
                {
                    keep--;
                }
                for (int i = m_active.Count - 1; i >= keep; i--)
                {
                    RTVertex leaving = m_active[i];
                    m_active.RemoveAt(i);
                    leaving.Exit(evt, t);
                    if (Observer != null)
                    {
                        Observer.WorkingStateChanged(leaving, WorkingState.Inactive);
                    }
                }
            }
            if (t.TransitionEffect != null)
            {
                t.TransitionEffect(source, evt);
            }
            if (Observer != null)
            {
                Observer.TransitionStateChanged(source, t, RTTransition.TransitionState.Executed);
            }
            if (source != target)
            {
                foreach (RTVertex ancestor in targetAncestors)
                {
                    if (!m_active.Contains(ancestor))
                    {
                        Activate(ancestor, evt, t);
                    }
                }
                EnterVertex(target, evt, t);
            }
        }

        private void EnterVertex(RTVertex vertex, RTEvent evt, RTTransition via)
        {
            if (!vertex.IsPseudo)
            {
                Activate(vertex, evt, via);
            }
            if (vertex is RTFinalState)
            {
                return;
            }
            if (vertex is RTCompositeState)
            {
                RTVertex initial = m_Elements.OfType<RTInitialState>().FirstOrDefault(v => v.EnclosingState == vertex);
                if (initial != null)
                {
                    EnterVertex(initial, evt, via);
                    return;
                }
            }
            RTEvent completion = new RTEvent(RTTransition.BaseEventType.Completion, null);
            foreach (RTTransition t in m_Transitions)
            {
                if (t.Parent == vertex && t.IsCompletion && (t.TransitionGuard == null || t.TransitionGuard(vertex, evt)))
                {
                    Fire(t, evt.Type is RTTransition.BaseEventType ? evt : completion);
                    return;
                }
            }
        }

        private void Activate(RTVertex state, RTEvent evt, RTTransition via)
        {
            m_active.Add(state);
            state.Enter(evt, via);
            if (Observer != null)
            {
                Observer.WorkingStateChanged(state, WorkingState.Active);
            }
        }

        private static List<RTVertex> Ancestors(RTVertex vertex)
        {
            List<RTVertex> result = new List<RTVertex>();
            for (RTVertex s = vertex.EnclosingState; s != null; s = s.EnclosingState)
            {
                result.Insert(0, s);
            }
            return result;
        }
    }
}
