using System;
using System.Collections;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    /// <summary>
    /// Observable collection which supports modification from another thread.
    /// During modifying the collection it fires new event. This makes all modification immediate.
    /// We should use this collection when we will modify it from another thread.
    /// This collection duplicates all Observable Collection events.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        #region Ctors
        /// <summary>
        /// Initializes a new instance of the 
        ///     <see cref="AsyncObservableCollection"/> class.
        /// </summary>
        public AsyncObservableCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        ///     <see cref="AsyncObservableCollection"/> class that 
        ///     contains elements copied from the specified list
        /// </summary>
        /// <param name="list">The List whose elements are copied 
        ///     to the new collection.</param>
        public AsyncObservableCollection(IEnumerable<T> list) : base(list)
        {
        }
        #endregion
        /// <summary>
        /// Captures the context of the creating thread; on a thread without one this is null and
        /// events from other threads are dropped.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null) return;
            // Null or empty input raises no event at all.
            if (!collection.Any()) return;

            // A copy of the items is taken, even if the source is lazily evaluated.
            var list = new List<T>();
            try
            {
                list.AddRange(collection);

                // Suppresses the per-item events so the whole range produces one notification.
                m_EventLocked = true;

                foreach (var i in collection)
                {
                    Add(i);
                }

            }
            finally
            {
                // Runs even if adding fails midway; a Reset event makes listeners reread the
                // whole collection.
                var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                OnCollectionChanged(e);

                // The flag is cleared only after the batch event, since OnCollectionChanged would
                // otherwise be skipped while locked.
                m_EventLocked = false;
            }
        }

        private bool m_EventLocked = false;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // While locked, both collection and property notifications are discarded, not queued.
            if (m_EventLocked) return;

            // Events from the creating context are raised at once; others are posted to it and
            // raised later.
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                // Execute the CollectionChanged event on the current thread
                RaiseCollectionChanged(e);
            }
            else
            {
                // Raises the CollectionChanged event on the creator thread
                _synchronizationContext?.Post(RaiseCollectionChanged, e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (m_EventLocked) return;

            if (SynchronizationContext.Current == _synchronizationContext)
            {
                // Execute the PropertyChanged event on the current thread
                RaisePropertyChanged(e);
            }
            else
            {
                // Raises the PropertyChanged event on the creator thread
                _synchronizationContext?.Post(RaisePropertyChanged, e);
            }
        }

        private void RaiseCollectionChanged(object param)
        {
            // We are in the creator thread, call the base implementation directly
            try
            {
                // Exceptions thrown by handlers are swallowed so a faulty listener cannot break
                // the caller or the posted callback.
                base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
            }
            catch (Exception)
            {
            }
        }

        private void RaisePropertyChanged(object param)
        {
            // We are in the creator thread, call the base implementation directly
            base.OnPropertyChanged((PropertyChangedEventArgs)param);
        }
    }
}
