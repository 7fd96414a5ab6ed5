using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import;

/// <summary>
/// Gets queued actions onto the host's main thread, either through an active blocking frame, an
/// ExternalEvent, or by waking the idle window.
/// </summary>
public class RevitContextIdleDispatcher
{
    private static RevitContextIdleDispatcher m_theDispatcher;
    public static RevitContextIdleDispatcher TheDispatcher => m_theDispatcher;

    /// <summary>
    /// Has to be called on the host thread before use, because ExternalEvent.Create runs in the
    /// field initializer.
    /// </summary>
    public static void Init()
    {
        if (m_theDispatcher == null)
        {
            m_theDispatcher = new RevitContextIdleDispatcher();
        }
    }

    nint m_revitWindowHandle = IntPtr.Zero;
    Task m_wakeWindowTask = Task.CompletedTask;
    Task m_wakeExternalEventTask = Task.CompletedTask;
    private readonly object m_wakeLock = new object();
    private readonly RevitBlockingDispatcher m_blockingDispatcher = new RevitBlockingDispatcher();
    private readonly ExternalEvent m_externalEvent = ExternalEvent.Create(new EventHandler());



    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(int hWnd, uint Msg, long wParam, long lParam);

    void WakeRevitWindow(long lParam)
    {
        SendMessage((int)m_revitWindowHandle, 0x0200/*WM_MOUSEMOVE*/, 0, lParam);
    }

    static Random m_random = new Random();
    async Task WakeRevitWindowAsync()
    {
        int delay = 100;
        // Keeps only the two low bytes of each 16-bit half of lParam, so the X and Y packed into
        // it stay small.
        int lParam = (m_random.Next(0x00FFFFFF)) & 0x00FF00FF;
        while (StuffToDo())
        {
            //Send a bunch of different mouse-move messages to the main window
            //of the Revit-process. These messages will not move the mouse
            //cursor while it still will trigger Revit to cancel idling.
            //This will also work even if another application is in focus because
            //no physical mouse events are triggered.

            //Do it three times in a row with random delays between to increase the
            //chances that Revit will wake up. Three because that seems to be the number
            //that seems to work  -  i.e. two will in some cases still leave Revit idling.
            //Do it forever until there's nothing left to do.

            //I've been unable to find a message that will wake Revit while sitting
            //silent in idle, but these does the trick. Also Allthough the message
            //has a mouse-XY in the lParam that does not seem to trigger that the
            //airconsole will receive any new coordiantes, only the mouse-moved message
            //and reuired effect.

            WakeRevitWindow(lParam + 0);
            // Gaps of 10 ms, 20 ms and 100 ms for the first round; delay then doubles up to a 10 s
            // cap (100, 200, 400 … 10000).
            await Task.Delay(delay / 10);
            WakeRevitWindow(lParam + 1);
            await Task.Delay(delay / 5);
            WakeRevitWindow(lParam + 3);
            await Task.Delay(delay);
            delay = Math.Min(delay * 2, 10 * 1000);
        }
    }

    async Task WakeExternalEventAsync()
    {
        int delay = 100;
        while (StuffToDo())
        {
            //If it is not possible to send windows-application messages to wake
            //up Revit from idle, this will queue a null-action ExternalEvent that
            //will trigger symless input and therewith wake-up Revit from idle.
            //Unfortunately however, this will also generate a hourglass-cursor
            //indication that 'stuff is going on' and will continue no matter
            //what the user does (except in certain edit-modes). This hurts
            //user-experience, hence the WakeWindow alterntive is perferred.

            m_externalEvent.Raise();
            await Task.Delay(delay);
            delay = Math.Min(delay * 2, 10 * 1000);
        }
    }

    /// <summary>
    /// Chaining with ContinueWith keeps at most one wake loop active, because each loop exits once
    /// the queue is empty.
    /// </summary>
    void AddWakeup(Func<Task> wakeupAsync, ref Task wakeupTask)
    {
        //Bit of explicit multithread-protection because ContinueWith is not thread-safe.
        //Don't want to slam repeated wakeup-messages to Revit if we, say, queue 1000 actions.
        lock (m_wakeLock)
        {
            if (wakeupTask.IsCompleted)
            {
                // Restarting from a completed task stops an already finished chain from growing
                // without bound.
                wakeupTask = Task.CompletedTask;
            }
            wakeupTask = wakeupTask.ContinueWith(t => wakeupAsync()).Unwrap();
        }
    }

    public void Queue(Action task)
    {
        if (!RevitBlockingDispatcher.TryQueue(task))
        {
            lock (m_LockObj)
            {
                m_pendingActions.Enqueue(task);
            }
            // The fallback wake loop is started only when the host rejects the raise request.
            if (m_externalEvent.Raise() != ExternalEventRequest.Accepted)
            {
                AddWakeup(WakeExternalEventAsync, ref m_wakeExternalEventTask);
            }

            AddWakeup(WakeRevitWindowAsync, ref m_wakeWindowTask);
        }
    }

    /// <summary>
    /// Awaiters resume on the host thread; when the caller is already in context it continues
    /// synchronously.
    /// </summary>
    public ContextSwitch SwitchToRevitContextAsync()
    {
        ContextSwitch context = new ContextSwitch();
        if (BimRevitContext.InContext)
        {
            context.SetComplete();
        }
        else
        {
            context.SetTrigger(Queue);
        }
        return context;
    }

    public void Idle(UIApplication app)
    {
        m_revitWindowHandle = app.MainWindowHandle;
        // Repeats until nothing is pending, because actions can queue more actions while the frame
        // runs.
        do
        {
            m_blockingDispatcher.Run(app, () =>
            {
                try
                {
                    IdleCore(app);
                }
                finally
                {
                    m_blockingDispatcher.Stop();
                }
            });
        }
        while (StuffToDo());
    }

    public void IdleCore(UIApplication app)
    {
        for (; ; )
        {
            Queue<Action> queue;
            // The queue is swapped under the lock and run outside it, so actions may queue new
            // work without deadlocking.
            Queue<Action> empty = new Queue<Action>();
            lock (m_LockObj)
            {
                queue = m_pendingActions;
                m_pendingActions = empty;
            }
            if (!queue.Any())
                return;

            using (new BimRevitContext(app))
            {
                try
                {
                    while (queue.Count > 0)
                        queue.Dequeue()();
                }
                finally
                {
                    if (queue.Count > 0)
                    {
                        lock (m_LockObj)
                        {
                            foreach (Action pending in m_pendingActions)
                                queue.Enqueue(pending);
                            m_pendingActions = queue;
                        }
                        AddWakeup(WakeRevitWindowAsync, ref m_wakeWindowTask);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deliberately empty; waking is handled by the ExternalEvent and the window messages.
    /// </summary>
    public void RegisterIdleEvent(UIApplication app)
    {
    }

    private bool StuffToDo()
    {
        lock (m_LockObj)
        {
            return m_pendingActions.Count > 0;
        }
    }

    private class EventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            if (m_theDispatcher != null)
                m_theDispatcher.Idle(app);
        }

        public string GetName()
        {
            return Helper.ShortPluginName + " Event Handler";
        }
    }

    private readonly object m_LockObj = new object();
    private Queue<Action> m_pendingActions = new Queue<Action>();
}
