/*
 * Marks the current thread as running inside the Revit API context and records its UIApplication,
 * both in thread-local slots. Constructing an instance sets both values, and Dispose restores the
 * previous ones, so using blocks can nest. Static helpers move onto the Revit context through the
 * idle dispatcher. They take a recursive async lock before building a transaction wrapper that
 * owns that lock.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import;

public class BimRevitContext : IDisposable
{
    public static bool InContext
    {
        // Checking IsValueCreated makes a thread that never entered a context read false without
        // creating its slot.
        get => m_inRevitContext.IsValueCreated && m_inRevitContext.Value;
        private set => m_inRevitContext.Value = value;
    }

    public static UIApplication UIApplication
    {
        get => m_uiApplication.IsValueCreated ? m_uiApplication.Value : null;
        private set => m_uiApplication.Value = value;
    }

    public static ContextSwitch SwitchToAsync() => RevitContextIdleDispatcher.TheDispatcher.SwitchToRevitContextAsync();

    private static ThreadLocal<bool> m_inRevitContext = new ThreadLocal<bool>();
    private static ThreadLocal<UIApplication> m_uiApplication = new ThreadLocal<UIApplication>();
    private static AsyncRecursiveMutex m_recursiveMutex = new AsyncRecursiveMutex();

    /// <summary>
    /// The previous values are saved before being overwritten. Disposing then returns an inner
    /// context to its outer one rather than to "not in context".
    /// </summary>
    public BimRevitContext(UIApplication uiApplication)
    {
        m_wasUIApplication = UIApplication;
        UIApplication = uiApplication;
        m_wasInRevitContext = InContext;
        InContext = true;
    }

    private readonly bool m_wasInRevitContext;
    private readonly UIApplication m_wasUIApplication;

    public static Task<IDisposable> AquireRecursiveLockAsync(AsyncContext asyncContext) =>
        m_recursiveMutex.AcquireRecursiveLockAsync(asyncContext);

    /// <summary>
    /// Order matters: cancellation is checked, the lock is taken, execution switches to the Revit
    /// context, and the transaction wrapper is built. From then on the wrapper owns the lock. If
    /// any step after locking fails, the catch releases the lock so it is not held forever.
    /// </summary>
    public static async Task<RevitTransactionWrapper> GetTransactionAsync(
        AsyncContext asyncContext,
        Document document, string name
        )
    {
        asyncContext.ThrowIfCancellationRequested();
        IDisposable exclusiveLock = await AquireRecursiveLockAsync(asyncContext);
        try
        {
            asyncContext.ThrowIfCancellationRequested();
            await SwitchToAsync();
            asyncContext.ThrowIfCancellationRequested();
            return new RevitTransactionWrapper(exclusiveLock, document, name);
        }
        catch
        {
            exclusiveLock.Dispose();
            throw;
        }
    }

    #region IDisposable Members

    private bool disposedValue = false;

    public bool IsDisposed => disposedValue;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            // The slots are restored only on an explicit Dispose. A finalizer runs on another
            // thread, where these thread-local slots are not the ones this instance set.
            if (disposing)
            {
                InContext = m_wasInRevitContext;
                UIApplication = m_wasUIApplication;
            }
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~BimRevitContext()
    {
        Dispose(false);
    }
    #endregion IDisposable Members
}
