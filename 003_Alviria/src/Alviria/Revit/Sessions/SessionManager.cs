/*
 * Keeps one process-wide registry of sessions, grouped first by a model key string and then by an
 * integer session id, and tracks which session is current. Init rebuilds the registry from the
 * DataStorage elements of a Revit document. CreateSession and RemoveSession change the registry
 * and send the updated "id-name" list to the calculation panel. SelectSession sets the current
 * session and refreshes that panel, while CloseSession and RemoveSession clear it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Alviria.Revit.Entities;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Services;
using System;
using System.Collections.Generic;
using static Alviria.Revit.Services.MessageService;

namespace Alviria.Revit.Sessions
{
	public class SessionManager
	{
		#region STATIC_METHODS
		/// <summary>
		/// Created eagerly when the class is first used, so Instance always returns this same
		/// object.
		/// </summary>
		private static readonly SessionManager instance_ = new SessionManager();
		public static SessionManager Instance
		{
			get { return instance_; }
		}
		#endregion

		#region  Properties 
		public Session CurrentSession
		{
			get { return currentSession_; }
		}
		#endregion
	
		#region Methods
		private SessionManager(SessionManager rhs)
		{
			currentSession_ = null;
			_sessions       = null;

			// Clears the fields and then throws, so a copy construction never produces a usable
			// object.
			throw new InvalidOperationException("singleton cannot be copy-constructed");
		}

		// Private constructor prevents other forms of instantiation
		private SessionManager()
		{
			currentSession_ = null;
			_sessions       = null;

			// The outer key is the model key and the inner key is the session id.
			_sessions = new Dictionary<string, Dictionary<int, Session>>();
		}

		public void Init(Document doc)
		{
			Session session;

			// With no schema, this returns before clearing, so the registry keeps whatever it held
			// before.
			if(new CaseEntitySchema().Schema == null)
			{
				return;
			}

			_sessions.Clear();

			IEnumerator<Element> elements;

			using(FilteredElementCollector collector = new FilteredElementCollector(doc))
			{
				// The enumerator walks the list returned by ToElements, and it is used after the
				// collector's using block ends.
				elements = collector.OfClass(typeof(DataStorage)).ToElements().GetEnumerator();
			}

			using(var it = elements)
			{
				while(it.MoveNext())
				{
					DataStorage ds = (DataStorage)it.Current;

					session = Session.Create();

					// Only storages that Session.Init accepts are registered. A second storage
					// with the same model key and id makes Add throw ArgumentException.
					if(session.Init(ds))
					{
						if(!_sessions.ContainsKey(session.ModelLKID))
						{
							_sessions.Add(session.ModelLKID, new Dictionary<int, Session>());
						}

						_sessions[session.ModelLKID].Add(session.Id, session);
					}
				}
			}
		}

		public bool SelectSession(string modelLkid, int sessionId)
		{
			if(_sessions.ContainsKey(modelLkid))
			{
				Dictionary<int, Session> sessions = _sessions[modelLkid];
				if(sessions.ContainsKey(sessionId))
				{
					currentSession_ = sessions[sessionId];
				
					// The panel label is "id-name", so session 3 named "Base" gives "3-Base". This
					// matches the entries built for UpdateCasesList.
					ManagePanelHolder.Instance.Calculation.SelectSession(currentSession_.Id + "-" + currentSession_.Name);

					ManagePanelHolder.Instance.Calculation.UpdateData(currentSession_);

					return true;
				}
			}

			return false;
		}


		public void CloseSession()
		{
			currentSession_ = null;
		}

		public int CreateSession(Document doc, string modelLkid, SessionDataStoringType dataStoringType)
		{
			return CreateSession(doc, modelLkid, StringConstants.APPLICATION_NAME, dataStoringType);
		}

		public int CreateSession(Document doc, string modelLkid, string handler, SessionDataStoringType dataStoringType)
		{
			// The model entry is added even when Session.Create then returns null.
			if(!_sessions.ContainsKey(modelLkid))
			{
				_sessions.Add(modelLkid, new Dictionary<int, Session>());
			}

			Session session = Session.Create(doc, modelLkid, handler, dataStoringType);

			if(session != null)
			{
				if(!_sessions[modelLkid].ContainsKey(session.Id))
				{
					_sessions[modelLkid].Add(session.Id, session);

					List<string> items = new List<string>();
			
					foreach(KeyValuePair<int, Session> item in _sessions[modelLkid])
					{
						items.Add(item.Key + "-" + item.Value.Name);
					}

					ManagePanelHolder.Instance.Calculation.UpdateCasesList(items);


					return session.Id;
				}
			}

			// Returns -1 when Session.Create returns null or the id is already registered for this
			// model.
			return -1;
		}

		public bool RemoveSession(Document doc, string modelLkid, int sessionId)
		{
			if(_sessions.ContainsKey(modelLkid))
			{
				Dictionary<int, Session> sessions = _sessions[modelLkid];
				if(sessions.ContainsKey(sessionId))
				{
					// The last session of a model is never deleted; the user gets a message
					// instead and the method returns false.
					if(sessions.Count > 1)
					{
						if(System.IO.Directory.Exists(sessions[sessionId].Directory))
						{
							// The session folder is deleted recursively before the DataStorage
							// element is removed from the document.
							System.IO.Directory.Delete(sessions[sessionId].Directory, true);
						}
						if(sessions[sessionId].DataStorage != null && sessions[sessionId].DataStorage.IsValidObject)
						{
							doc.Delete(sessions[sessionId].DataStorage.Id);
						}
						sessions.Remove(sessionId);

						// The current session is cleared even when the removed session was not the
						// current one.
						currentSession_ = null;

						List<string> items = new List<string>();
			
						foreach(KeyValuePair<int, Session> item in _sessions[modelLkid])
						{
							items.Add(item.Key + "-" + item.Value.Name);
						}

						ManagePanelHolder.Instance.Calculation.UpdateCasesList(items);

						ManagePanelHolder.Instance.Calculation.UpdateData(null);

						return true;
					}
					else if(sessions.Count == 1)
					{
						ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_CANNOT_DELETE_LAST_EXISTING_CASE);
					}
				}
			}

			return false;
		}

		public Session GetSession(string modelLkid, int id)
		{
			if(_sessions.ContainsKey(modelLkid))
			{
				foreach(var item in _sessions[modelLkid])
				{
					if(item.Key == id)
					{
						return item.Value;
					}
				}
			}
		
			return null;
		}

		/// <summary>
		/// Returns an empty list for an unknown model key.
		/// </summary>
		public List<int> GetSessionIds(string modelLkid)
		{
			List<int> ids = new List<int>();

			if(_sessions.ContainsKey(modelLkid))
			{
				foreach(var item in _sessions[modelLkid])
				{
					ids.Add(item.Key);
				}
			}

			return ids;
		}
		#endregion

 		#region Fields
 		/// <summary>
 		/// Null until SelectSession succeeds, and null again after CloseSession or a successful
 		/// RemoveSession.
 		/// </summary>
 		private                       Session currentSession_;
        
 		private Dictionary<string, Dictionary<int, Session>> _sessions;
		#endregion
	}
}
