/*
 * Takes ownership of tasks that nobody awaits and turns their failures into a message shown in
 * Revit. Cancellation is swallowed silently. The blocking variants run the watcher as the first
 * action of a nested RevitBlockingDispatcher frame and stop that frame when the task settles. The
 * calling Revit thread therefore blocks while its dispatcher keeps pumping.
 */
using Autodesk.Revit.UI;
using MibeRio.LDBIM.Import.Common.XML;
using System;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import
{
    public static class ExceptionCatcher
    {
        public static void TakeOver(Task task)
        {
            // The returned task is discarded. Errors from the watched task end in TakeOverAsync's
            // handler instead of surfacing here.
            TakeOverAsync(task);
        }

        /// <summary>
        /// Returns only after the watcher has stopped the dispatcher, which happens in the finally
        /// of TakeOverBlockingAsync.
        /// </summary>
        public static void TakeOverInRevit(UIApplication uiApp, Task task)
        {
            RevitBlockingDispatcher dispatcher = new RevitBlockingDispatcher();
            dispatcher.Run(uiApp, () => TakeOverBlockingAsync(task, dispatcher));
        }

        public static T TakeOverInRevit<T>(UIApplication uiApp, Task<T> task)
        {
            T result = default(T);
            RevitBlockingDispatcher dispatcher = new RevitBlockingDispatcher();
            result = dispatcher.Run<T>(uiApp, () => TakeOverBlockingAsync<T>(task, dispatcher));
            return result;
        }

        public static async Task TakeOverAsync(Task task)
        {
            try
            {
                // A failure is shown only after switching to the Revit context, because TaskDialog
                // is a Revit UI call. In RTU mode nothing is shown at all.
                await task;
            }
            catch (OperationCanceledException)
            {
                //Normal cancellation            
            }
            catch (Exception exception)
            {
                await BimRevitContext.SwitchToAsync();
                if (Common.XML.Configuration.TheConfiguration.Mode != Common.XML.Configuration.OperationMode.RTU) Autodesk.Revit.UI.TaskDialog.Show(TR.Get("Exception in background task"), exception.Message);
            }
        }
        /// <summary>
        /// Returns default on cancellation or failure. For example, a failing Task&lt;int&gt;
        /// yields 0, which callers cannot tell apart from a real 0.
        /// </summary>
        public static async Task<T> TakeOverAsync<T>(Task<T> task)
        {
            T result = default(T);
            try
            {
                result = await task;
            }
            catch (OperationCanceledException)
            {
                //Normal Cancellation
            }
            catch (Exception exception)
            {
                await BimRevitContext.SwitchToAsync();
                if (Common.XML.Configuration.TheConfiguration.Mode != Common.XML.Configuration.OperationMode.RTU) Autodesk.Revit.UI.TaskDialog.Show(TR.Get("Exception in background task"), exception.Message);
            }
            return result;
        }

        /// <summary>
        /// Stop runs in the finally, so the nested frame ends whether the watched task succeeds,
        /// fails or is cancelled.
        /// </summary>
        private static async void TakeOverBlockingAsync(Task task, RevitBlockingDispatcher dispatcher)
        {
            try
            {
                await TakeOverAsync(task);
            }
            finally
            {
                dispatcher.Stop();
            }
        }

        private static async void TakeOverBlockingAsync(Task task)
        {
            try
            {
                await TakeOverAsync(task);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returning a Task lets RevitBlockingDispatcher.Run&lt;T&gt; read the value from the
        /// dispatcher operation once the frame has ended.
        /// </summary>
        private static async Task<T> TakeOverBlockingAsync<T>(Task<T> task, RevitBlockingDispatcher dispatcher)
        {
            T result;
            try
            {
                result = await TakeOverAsync<T>(task);
            }
            finally
            {
                dispatcher.Stop();
            }
            return result;
        }
    }
}
