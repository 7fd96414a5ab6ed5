using MibeRio.LDBIM.Import.Common;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.Common.XML;
using MibeRio.LDBIM.Import.SessionImportLDBIM;
using Autodesk.Revit.DB;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace MibeRio.LDBIM.Import
{

	/// <summary>
	/// Process-wide registry of import sessions, keyed by element UniqueId or by owner UniqueId
	/// concatenated with the requirements UniqueId. Lookups, creation and cleanup all go through
	/// the one dictionary, so two callers asking for the same key share one session.
	/// </summary>
	public class SessionManager
	{
		/// <summary>
		/// Element keys and document keys share this one map; a document key is two UniqueIds
		/// joined with no separator.
		/// </summary>
		private readonly ConcurrentDictionary<string, LDBIMImportSession> m_OnlineSessions =
			new ConcurrentDictionary<string, LDBIMImportSession>();

		// Initialisation still running for new sessions, so that callers sharing a session
		// can wait for it to finish.
		private readonly ConcurrentDictionary<LDBIMImportSession, TaskCompletionSource<bool>> m_PendingInits =
			new ConcurrentDictionary<LDBIMImportSession, TaskCompletionSource<bool>>();


		// the singleton instance of the LDBIM Import session
		//
		private static SessionManager m_theManager = new SessionManager();
		public static SessionManager TheManager
		{
			get
			{
				return m_theManager;
			}
		}

		// Private constructor for singleton pattern.
		//
		private SessionManager()
		{
			// Private constructor to prevent direct instantiation
		}

		// Replacing an online-session by another.
		//
		// This is needed when a family instance before a sync is deleted and re-created
		// after the sync has been completed.
		//
		public void ReplaceFamily(FamilyInstance oldInstance, FamilyInstance newInstance)
		{
			string oldkey = oldInstance.UniqueId;
			string newkey = newInstance.UniqueId;

			// if same key do nothing; online session still belongs to the element
			//
			if (oldkey == newkey) return;

			// The check and the later copy and remove are separate operations and run outside the
			// lock that the create and get methods take. If the old key is missing, the call is a
			// no-op and no session is created for the new instance.
			if (m_OnlineSessions.ContainsKey(oldkey))
			{
				LDBIMImportSession dummy;

				// copy online session to new instance
				//
				m_OnlineSessions[newkey] = m_OnlineSessions[oldkey];

				// remove oldkey from dictionary, it is not needed anymore
				//
				m_OnlineSessions.TryRemove(oldkey, out dummy);
			}
		}


		// Get the (single) online import session which is associated with the given Revit family (instance).
		// Do not create the session if none is found.
		//
		public LDBIMImportSession PeekOnlineSession(FamilyInstance familyInstance)
		{
			var key = familyInstance.UniqueId;

			//
			// check if we already have an import session for the active requirement
			//

			if (m_OnlineSessions.ContainsKey(key))
			{
				return m_OnlineSessions[key];
			}
			return null;
		}

		// Get the online document session which is associated with the given Revit document.
		// Do not create the session if none is found.
		//
		public LDBIMImportSession PeekOnlineSession(Document document, Requirements requirements)
		{
			string key;

			// This key must be built exactly as in GetLDBIMImportSessionAsync(document,
			// requirements), or a peek will never find the session that method stored.
			if (document.IsFamilyDocument)
			{
				// if we have families, then we use the (single) document for the family,
				// and combine it with the requirements.
				// (this allows to use the requirements for attic-comps within the family document)

				key = document.OwnerFamily.UniqueId + requirements.UniqueId;
			}
			else
			{
				// if we have projects, then we use the (single) document for the project,
				// and combine it with the requirements.
				// (this allows to select different requirements types for the document)

				key = document.ProjectInformation.UniqueId + requirements.UniqueId;
			}

			if (m_OnlineSessions.ContainsKey(key))
			{
				return m_OnlineSessions[key];
			}
			return null;
		}

		// Register the online document session.
		//
		public void RegisterOnlineSession(LDBIMImportSession session)
		{

			string key = session.UniqueId;
			// A blank UniqueId falls back to the empty-Guid string, so every session without an id
			// shares that one slot.
			if (string.IsNullOrWhiteSpace(key)) key = Guid.Empty.ToString();

			// TryAdd keeps the first session for a key; registering a second session under the
			// same key is ignored silently.
			m_OnlineSessions.TryAdd(key, session);
		}

		// Deregister the online document session.
		//
		public void DeregisterOnlineSession(LDBIMImportSession session)
		{

			string key = session.UniqueId;
			// Uses the same blank-id fallback as RegisterOnlineSession, so deregistration finds
			// the same slot.
			if (string.IsNullOrWhiteSpace(key)) key = Guid.Empty.ToString();

			if (m_OnlineSessions.ContainsKey(key))
			{
				LDBIMImportSession existing_session;

				m_OnlineSessions.TryRemove(key, out existing_session);
			}
		}

		// Create an LDBIMImportSession and store it in the current session
		// This allow to data in the LDBIM.EAO.CacheStore to be never unloaded
		// and to be easily shared within different modules using the same LDBIM import session
		//
		public async Task<LDBIMImportSession> CreateLDBIMImportSessionAsync(AsyncContext asyncContext,
			FamilyInstance familyInstance)
		{
			// we do not switch here, because this may be called from background thread

			LDBIMImportSession ret;
			TaskCompletionSource<bool> pendingInit = new TaskCompletionSource<bool>();

			// Locks the dictionary object so the dispose and replace run as one step for callers
			// that take the same lock. Plain dictionary calls elsewhere do not take this lock.
			lock (m_OnlineSessions)
			{
				string id = familyInstance.UniqueId;

				//
				// close existing import session for the same element, if any
				//
				if (m_OnlineSessions.ContainsKey(id))
				{
					// run disposal
					//
					m_OnlineSessions[id].Dispose();
				}

				//
				// create new import session and associate it with the element via the dictionary
				//
				ret = m_OnlineSessions[id] = new LDBIMImportSession(familyInstance);
				m_PendingInits[ret] = pendingInit;

			} // end for lock

			// Initialisation runs after the lock is released; other callers that see the new
			// session meanwhile wait until FinishInitAsync has completed.
			await FinishOrAwaitInitAsync(asyncContext, Tuple.Create(ret, true), pendingInit);

			return ret;
		}

		// Create an LDBIMImportSession and store it in the current session
		// This allow to data in the LDBIM.EAO.CacheStore to be never unloaded
		// and to be easily shared within different modules using the same LDBIM import session
		//
		public async Task<Tuple<LDBIMImportSession, bool>> GetLDBIMImportSessionAsync(
			AsyncContext asyncContext,
			FamilyInstance familyInstance)
		{
			// Switches to the Revit context before the IsValid checks and UniqueId reads below,
			// because this method can be entered from a background thread.
			await BimRevitContext.SwitchToAsync();

			Tuple<LDBIMImportSession, bool> ret;
			TaskCompletionSource<bool> pendingInit = null;

			lock (m_OnlineSessions)
			{
				// try to clean up invalid/inaccessible online-sessions
				//
				var toRemove = new System.Collections.Generic.List<string>();
				// Invalid entries are only removed from the map, not disposed. The key list is
				// collected first so no entries are removed during the walk.
				foreach (var entry in m_OnlineSessions)
				{
					if (!entry.Value.IsValid) toRemove.Add(entry.Key);
				}

				foreach (var removeId in toRemove)
				{
					LDBIMImportSession session;
					m_OnlineSessions.TryRemove(removeId, out session);
					session = null;
				}

				string id = familyInstance.UniqueId;

				//
				// check if we already have an import session for the requirements
				//

				if (m_OnlineSessions.ContainsKey(id))
				{
					// session exists
					ret = new Tuple<LDBIMImportSession, bool>(m_OnlineSessions[id], false);
					m_PendingInits.TryGetValue(ret.Item1, out pendingInit);
				}
				else
				{
					// create new session
					var session = new LDBIMImportSession(familyInstance);

					// and store new session
					m_OnlineSessions.TryAdd(id, session);

					pendingInit = new TaskCompletionSource<bool>();
					m_PendingInits[session] = pendingInit;

					ret = new Tuple<LDBIMImportSession, bool>(session, true);
				}

			} // end for lock

			// Only a newly created session is initialised. A reused one is returned once any
			// initialisation still running for it has finished, and
			// the flag tells the caller which case applied.
			await FinishOrAwaitInitAsync(asyncContext, ret, pendingInit);

			return ret;
		}

		// Initialises a new session and lets callers that found it meanwhile wait for that.
		private async Task FinishOrAwaitInitAsync(AsyncContext asyncContext, Tuple<LDBIMImportSession, bool> ret,
			TaskCompletionSource<bool> pendingInit)
		{
			if (ret.Item2)
			{
				try
				{
					await ret.Item1.FinishInitAsync(asyncContext); // do not switch to UI thread in here
					pendingInit.SetResult(true);
				}
				catch (Exception ex)
				{
					pendingInit.SetException(ex);
					throw;
				}
				finally
				{
					TaskCompletionSource<bool> done;
					m_PendingInits.TryRemove(ret.Item1, out done);
				}
			}
			else if (pendingInit != null) await pendingInit.Task;
		}

		// Get or create an LDBIMImportSession and store it in the current session
		// This allow to data in the LDBIM.EAO.CacheStore to be never unloaded
		// and to be easily shared within different modules using the same LDBIM import session
		//
		public async Task<Tuple<LDBIMImportSession, bool>> GetLDBIMImportSessionAsync(
			AsyncContext asyncContext,
			Document document,
			Requirements requirements)
		{
			// Switches to the Revit context before the document and element properties are read
			// inside the lock.
			await BimRevitContext.SwitchToAsync();

			Tuple<LDBIMImportSession, bool> ret;
			TaskCompletionSource<bool> pendingInit = null;

			lock (m_OnlineSessions)
			{
				// try to clean up invalid/inaccessible online-sessions
				//
				var toRemove = new System.Collections.Generic.List<string>();
				foreach (var entry in m_OnlineSessions)
				{
					if (!entry.Value.IsValid) toRemove.Add(entry.Key);
				}

				foreach (var removeId in toRemove)
				{
					LDBIMImportSession session;
					m_OnlineSessions.TryRemove(removeId, out session);
					session = null;
				}

				string id;

				// This key must match PeekOnlineSession(document, requirements). Family documents
				// are keyed by the owner family and project documents by ProjectInformation.
				if (document.IsFamilyDocument)
				{
					// if we have families, then we use the (single) document for the family,
					// and combine it with the requirements.
					// (this allows to use the requirements for attic-comps within the family document)

					id = document.OwnerFamily.UniqueId + requirements.UniqueId;
				}
				else
				{
					// if we have projects, then we use the (single) document for the project,
					// and combine it with the requirements.
					// (this allows to select different requirements types for the document)

					id = document.ProjectInformation.UniqueId + requirements.UniqueId;
				}

				//
				// check if we already have an import session for the active requirement
				//

				if (m_OnlineSessions.ContainsKey(id))
				{
					// session exists
					ret = new Tuple<LDBIMImportSession, bool>(m_OnlineSessions[id], false);
					m_PendingInits.TryGetValue(ret.Item1, out pendingInit);
				}
				else
				{
					// create new session
					var session = new LDBIMImportSession(document, requirements);

					// and store new session
					m_OnlineSessions.TryAdd(id, session);

					pendingInit = new TaskCompletionSource<bool>();
					m_PendingInits[session] = pendingInit;

					ret = new Tuple<LDBIMImportSession, bool>(session, true);
				}

			} // end for lock

			// The lock cannot span an await, so initialisation of a new session runs outside it;
			// callers that find the session meanwhile wait for it.
			await FinishOrAwaitInitAsync(asyncContext, ret, pendingInit);

			return ret;
		}

	} // end of class SessionManager

}
