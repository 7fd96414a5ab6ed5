/*
 * A view model for a logging panel that holds the log text, a progress percentage and the
 * visibility of the in-progress controls, and raises RaisePropertyChanged when they change. Log
 * appends, clears and progress updates run their property writes on the dispatcher of the main
 * view given to the constructor, or on the current thread's dispatcher when that view is null.
 * Each write is followed by a Background-priority invoke of EmptyDelegate, so higher-priority
 * queued work such as rendering is processed first. The cancel command raises OnCanceled, and
 * ContextDone resets the cancel and processing flags.
 */
using MibeRio.LDBIM.Import.Common.XML;
using System;
using System.Windows;
using System.Windows.Threading;
using MibeRio.Revit.Plugin.UI.Views;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    public class VmRevitPluginLog : VmRevitPluginBase
    {
        public delegate void OnCanceledHandler(object sender, EventArgs e);

        /// <summary>
        /// Supplies the Dispatcher used for UI writes; it may be null, in which case
        /// Dispatcher.CurrentDispatcher is used instead.
        /// </summary>
        private readonly VwRevitPluginMain m_VwRevitPluginMain;
        

        #region Fields

        private bool m_CanBeCanceled;
        private RevitPluginCommandBase m_CancelCommand;
        private RevitPluginCommandBase m_ClearLoggingCommand;
        private string m_LogContent;
        private int m_ProgPerc;
        private Visibility m_ShowInProgress;

        #endregion

        #region events

        public event OnCanceledHandler OnCanceled;

        #endregion

        #region Properties

        public static string CancelText
        {
            get => TR.Get("Cancel");
        }

        public static string ClearLoggingText
        {
            get => TR.Get("Clear Logging");
        }

        public static string LogText
        {
            get => TR.Get("Logging");
        }

        /// <summary>
        /// Created lazily on first read and then reused, so bindings always get the same command
        /// instance wired to Cancel.
        /// </summary>
        public RevitPluginCommandBase CancelCommand
        {
            get
            {
                if (m_CancelCommand == null)
                    m_CancelCommand = new RevitPluginCommandBase(Cancel);

                return m_CancelCommand;
            }
        }

        public RevitPluginCommandBase ClearLoggingCommand
        {
            get
            {
                if (m_ClearLoggingCommand == null)
                    m_ClearLoggingCommand = new RevitPluginCommandBase(StatusTextClear);

                return m_ClearLoggingCommand;
            }
        }

        public string LogContent
        {
            get => m_LogContent;
            set
            {
                // Returning early on an equal value skips a redundant notification, whereas
                // ProgPerc notifies on every set, even when the value is unchanged.
                if (m_LogContent == value)
                    return;

                m_LogContent = value;
                RaisePropertyChanged("LogContent");
            }
        }

        public int ProgPerc
        {
            get
            {
                return m_ProgPerc;
            }
            set
            {
                m_ProgPerc = value;
                RaisePropertyChanged("ProgPerc");
            }

        }
        public Visibility ShowInProgress
        {
            get
            {
                return m_ShowInProgress;
            }
            set
            {
                if (m_ShowInProgress == value)
                    return;

                m_ShowInProgress = value;
                RaisePropertyChanged("ShowInProgress");
            }
        }

        /// <summary>
        /// The setter drives visibility: true shows the progress controls and false makes them
        /// Hidden, which keeps their layout space.
        /// </summary>
        internal bool CanBeCanceled
        {
            get
            {
                return m_CanBeCanceled;
            }
            set
            {
                m_CanBeCanceled = value;
                if (m_CanBeCanceled)
                    this.ShowInProgress = Visibility.Visible;
                else
                    this.ShowInProgress = Visibility.Hidden;
            }
        }

        internal bool InProcessing { get; set; }

        internal int ProgOffset { get; set; }

        internal int ProgPercFactor { get; set; }

        internal int ProgPercTotal { get; set; }

        #endregion


        /// <summary>
        /// A factor of 1 and an offset of 0 make ProgessValueChanged pass the reported percent
        /// through unchanged.
        /// </summary>
        public VmRevitPluginLog(VwRevitPluginMain vwRevitPluginMain)
        {
            this.m_VwRevitPluginMain = vwRevitPluginMain;
            this.m_CanBeCanceled = false;
            m_ShowInProgress = Visibility.Hidden;
            this.InProcessing = false;
            this.ProgOffset = 0;
            ProgPercFactor = 1;
            ProgPercTotal = 100;
        }


        /// <summary>
        /// Maps a step percent onto the overall bar. For example, with ProgPercFactor 2, ProgOffset
        /// 1 and currentPercent 60, setProcent is 60 / 2 = 30 and p is round(1 / 2 * 100) = 50,
        /// which gives 80. Integer division truncates, and only the upper bound of 100 is clamped.
        /// </summary>
        internal void ProgessValueChanged(int currentPercent)
        {
            try
            {
                if (currentPercent > 100)
                {
                    currentPercent = 100;
                }
                // A factor below 1 would divide by zero or invert the scale, so it is reset to 1,
                // and this write persists on the property.
                if (ProgPercFactor < 1) ProgPercFactor = 1;

                int setProcent = currentPercent / ProgPercFactor;
                if (setProcent > 100) setProcent = 100;
                if (ProgOffset > 0)
                {
                    // The offset is turned into a base percent of the factor, so each unit of
                    // offset adds 100 / ProgPercFactor percent.
                    int p = (int)Math.Round((double)(ProgOffset) / (double)(ProgPercFactor) * 100, 0);

                    setProcent += p;
                }
                if (setProcent > 100) setProcent = 100;


                // A Send-priority invoke on the calling thread's dispatcher before the update is
                // marshalled.
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Send, EmptyDelegate);

                if (m_VwRevitPluginMain != null)
                {
                    // The value is written on the view's thread so that the bound progress bar is
                    // updated there.
                    m_VwRevitPluginMain.Dispatcher.Invoke(() =>
                    {
                        ProgPerc = setProcent;
                    });
                    m_VwRevitPluginMain.Dispatcher.Invoke(
                        DispatcherPriority.Background, EmptyDelegate);
                }
                else
                {
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        ProgPerc = setProcent;
                    });
                    Dispatcher.CurrentDispatcher.Invoke(
                        DispatcherPriority.Background, EmptyDelegate);
                }

            }
            catch { }

            // Queued asynchronously and outside the try, so it runs even when the update above
            // threw and was swallowed.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                EmptyDelegate);

        }

        internal void StatusTextChanged(string logLine)
        {
            try
            {
                Dispatcher.CurrentDispatcher.Invoke(
                    DispatcherPriority.Send, EmptyDelegate);

                // Null or empty lines add nothing, but the finally block still runs.
                if (string.IsNullOrEmpty(logLine))
                    return;

                if (m_VwRevitPluginMain != null)
                {
                    m_VwRevitPluginMain.Dispatcher.Invoke(() =>
                    {
                        // Each line gets a trailing "\n", and LogContent keeps growing until
                        // StatusTextClear empties it.
                        LogContent = LogContent + logLine + "\n";
                    });
                    m_VwRevitPluginMain.Dispatcher.Invoke(
                        DispatcherPriority.Background, EmptyDelegate);
                }
                else
                {
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        LogContent = LogContent + logLine + "\n";
                    });
                    Dispatcher.CurrentDispatcher.Invoke(
                        DispatcherPriority.Background, EmptyDelegate);
                }
            }
            catch { }
            finally
            {
                Dispatcher.CurrentDispatcher.Invoke(
                    DispatcherPriority.Background, EmptyDelegate);
            }
        }

        internal void StatusTextClear()
        {
            try
            {
                // The progress controls stay visible while an operation is still processing, so
                // clearing the log during a run keeps them on screen.
                if (!InProcessing)
                    this.ShowInProgress = Visibility.Hidden;

                if (m_VwRevitPluginMain != null)
                {
                    m_VwRevitPluginMain.Dispatcher.Invoke(() =>
                    {
                        LogContent = "";
                    });
                    m_VwRevitPluginMain.Dispatcher.Invoke(
                        DispatcherPriority.Background, EmptyDelegate);

                }
                else
                {
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        LogContent = "";
                    });
                    Dispatcher.CurrentDispatcher.Invoke(
                        DispatcherPriority.Background, EmptyDelegate);

                }
            }
            catch { }
        }

        /// <summary>
        /// Only raises the event, so handlers must stop the work, and ContextDone must be called to
        /// reset the flags.
        /// </summary>
        private void Cancel()
        {
            OnCanceled?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Setting CanBeCanceled to false goes through its setter, which also hides the progress
        /// controls.
        /// </summary>
        internal void ContextDone()
        {
            this.CanBeCanceled = false;
            this.InProcessing = false;
           
        }
    }
}
