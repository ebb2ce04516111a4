// Stand-in for Microsoft.Maui.Dispatching: the app's main thread. Every touch, timer continuation and
// dispatched piece of work runs on it one at a time, as on the phone's UI thread.
using System.Collections.Concurrent;

namespace Microsoft.Maui.Dispatching
{
    /// <summary>
    /// This IDispatcher has only these two members; MAUI's also declares DispatchDelayed and
    /// CreateTimer.
    /// </summary>
    public interface IDispatcher
    {
        bool IsDispatchRequired { get; }
        bool Dispatch(Action action);
    }

    public sealed class Dispatcher : SynchronizationContext, IDispatcher
    {
        private readonly BlockingCollection<Action> Cola_ = new BlockingCollection<Action>();
        private readonly Thread Hilo_;

        public Dispatcher(Action<Exception> AlFallar)
        {
            Hilo_ = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action Trabajo in Cola_.GetConsumingEnumerable())
                {
                    try
                    {
                        Trabajo();
                    }
                    catch (Exception Error)
                    {
                        AlFallar(Error);
                    }
                }
            }) { IsBackground = true, Name = "Main" };
            Hilo_.Start();
        }

        public static Dispatcher Principal { get; set; } = new Dispatcher(Error => { });
        public bool IsDispatchRequired => Thread.CurrentThread != Hilo_;

        public bool Dispatch(Action action)
        {
            try
            {
                Cola_.Add(action);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public override void Post(SendOrPostCallback d, object? state)
        {
            Dispatch(() => d(state));
        }

        public void Detener()
        {
            Cola_.CompleteAdding();
        }
    }

    public static class DispatcherExtensions
    {
        public static Task DispatchAsync(this IDispatcher dispatcher, Func<Task> funcion)
        {
            TaskCompletionSource Hecho = new TaskCompletionSource();
            dispatcher.Dispatch(async () =>
            {
                try
                {
                    await funcion();
                    Hecho.SetResult();
                }
                catch (Exception Error)
                {
                    Hecho.SetException(Error);
                }
            });
            return Hecho.Task;
        }
    }
}
