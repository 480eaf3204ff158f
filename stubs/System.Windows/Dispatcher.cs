// Stands in for the Silverlight runtime's Dispatcher (System.Windows.dll): work queued for the host's thread,
// run there by the host until nothing is queued or in flight. While it runs, it is that thread's
// SynchronizationContext, and an operation started there counts as in flight until it completes.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class Dispatcher : SynchronizationContext
    {
        internal static readonly Dispatcher Main = new Dispatcher();

        private readonly Queue<Action> queue = new Queue<Action>();
        private int inFlight;

        public void BeginInvoke(Action action)
        {
            lock (this.queue)
            {
                this.queue.Enqueue(action);
                Monitor.Pulse(this.queue);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            this.BeginInvoke(() => d(state));
        }

        public override void OperationStarted()
        {
            lock (this.queue)
            {
                this.inFlight++;
            }
        }

        public override void OperationCompleted()
        {
            lock (this.queue)
            {
                this.inFlight--;
                Monitor.Pulse(this.queue);
            }
        }

        internal void Run()
        {
            SynchronizationContext previous = Current;
            SetSynchronizationContext(this);
            try
            {
                Action action;
                while ((action = this.Next()) != null)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception) when (Application.Current.Handle(exception))
                    {
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        private Action Next()
        {
            lock (this.queue)
            {
                while (this.queue.Count == 0)
                {
                    if (this.inFlight == 0)
                    {
                        return null;
                    }
                    Monitor.Wait(this.queue);
                }
                return this.queue.Dequeue();
            }
        }
    }
}
