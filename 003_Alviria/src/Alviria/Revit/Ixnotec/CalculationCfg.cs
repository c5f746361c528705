/*
 * Loads calculation servers and tasks from calc_cfg.txt next to the assembly into one shared
 * CalculationCfg. It reloads them whenever a file watcher sees the file change, then tells
 * observers. Init parses the JSON: it builds TaskEntry objects first, then ServerEntry objects
 * whose task lists point at those same TaskEntry objects by name. Callers look servers up by exact
 * name, and tasks on a server by their "Comment (Name)" label. Init never fills task templates.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System;

namespace Alviria.Revit.Ixnotec
{
	public class TemplateEntry
	{
		private string _name;
		private string _comment;
		private int _code;
		private string _filename;
		private TemplateEntryType _type;

		public string Name
		{
			get => _name;
			set => _name = value;
		}

		public string Comment
		{
			get => _comment;
			set => _comment = value;
		}

		public int Code
		{
			get => _code;
			set => _code = value;
		}

		public string Filename
		{
			get => _filename;
			set => _filename = value;
		}

		public TemplateEntryType Type
		{
			get => _type;
			set => _type = value;
		}

		/// <summary>
		/// Reads Name, Comment, Code and Filename from the property's value object, ignoring the
		/// property name itself, and always marks the entry TET_CUSTOM.
		/// </summary>
		public TemplateEntry( JProperty jProp )
		{
			string nameStr;
			JToken filenameProp;
			string filenameStr;
			JToken codeProp;
			string codeStr;
			JToken commentProp;
			string commentStr;
			JToken nameProp;
			nameProp = jProp.Value;
			nameStr = "Name";
			_name = nameProp.Value<string>( nameStr );
			commentProp = jProp.Value;
			commentStr = "Comment";
			_comment = commentProp.Value<string>( commentStr );
			codeProp = jProp.Value;
			codeStr = "Code";
			_code = codeProp.Value<int>( codeStr );
			filenameProp = jProp.Value;
			filenameStr = "Filename";
			_filename = filenameProp.Value<string>( filenameStr );
			_type = TemplateEntryType.TET_CUSTOM;
		}

		/// <summary>
		/// Builds an entry of the given type with empty strings and code -1, for entries not read
		/// from JSON.
		/// </summary>
		public TemplateEntry(TemplateEntryType type)
		{
			string filenameStr;
			string commentStr;
			string nameStr = string.Empty;
			_name = nameStr;
			commentStr = string.Empty;
			_comment = commentStr;
			_code = -1;
			filenameStr = string.Empty;
			_filename = filenameStr;
			_type = type;
		}
	}

	public class TaskEntry
	{
		private string _name;
		private string _comment;
		private string _code;
		private List<string> _serviceRequests;
		private List<string> _resultsRequests;
		private string _sendDataCode;
		private string _reciveDataCode;
		private List<TemplateEntry> _templates;
		public string Name
		{
			get => _name;
			set => _name = value;
		}

		public string Comment
		{
			get => _comment;
			set => _comment = value;
		}

		public string Code
		{
			get => _code;
			set => _code = value;
		}

		public List<string> ServiceRequests
		{
			get => _serviceRequests;
			set => _serviceRequests = value;
		}

		public List<string> ResultsRequests
		{
			get => _resultsRequests;
			set => _resultsRequests = value;
		}

		public string SendDataCode
		{
			get => _sendDataCode;
			set => _sendDataCode = value;
		}

		public string ReciveDataCode
		{
			get => _reciveDataCode;
			set => _reciveDataCode = value;
		}

		public List<TemplateEntry> Templates
		{
			get => _templates;
			set => _templates = value;
		}

		/// <summary>
		/// Starts with empty strings and empty lists, so Init can add requests straight to
		/// ServiceRequests and ResultsRequests.
		/// </summary>
		public TaskEntry()
		{
			string recivedatacodeStr;
			string senddatacodeStr;
			string codeStr;
			string commentStr;
			string nameStr = string.Empty;
			_name = nameStr;
			commentStr = string.Empty;
			_comment = commentStr;
			codeStr = string.Empty;
			_code = codeStr;
			senddatacodeStr = string.Empty;
			_sendDataCode = senddatacodeStr;
			recivedatacodeStr = string.Empty;
			_reciveDataCode = recivedatacodeStr;
			_serviceRequests = new List<string>();
			_resultsRequests = new List<string>();
			_templates = new List<TemplateEntry>();
		}
	};

	public class ServerEntry
	{
		private string _name;
		private string _comment;
		private string _type;
		private string _address;
		private List<TaskEntry> _tasks;
		private Dictionary<string, string> _keys;
		public string Name
		{
			get => _name;
			set => _name = value;
		}

		public string Comment
		{
			get => _comment;
			set => _comment = value;
		}

		public string Type
		{
			get => _type;
			set => _type = value;
		}

		public string Address
		{
			get => _address;
			set => _address = value;
		}

		public List<TaskEntry> Tasks
		{
			get => _tasks;
			set => _tasks = value;
		}

		public Dictionary<string, string> Keys
		{
			get => _keys;
			set => _keys = value;
		}

		/// <summary>
		/// Strings and collections start empty, so tasks and keys can be added without null checks.
		/// </summary>
		public ServerEntry()
		{
			string typeStr;
			string addressStr;
			string commentStr;
			string nameStr = string.Empty;
			_name = nameStr;
			commentStr = string.Empty;
			_comment = commentStr;
			addressStr = string.Empty;
			_address = addressStr;
			typeStr = string.Empty;
			_type = typeStr;
			_tasks = new List<TaskEntry>();
			_keys = new Dictionary<string, string>();
		}

		/// <summary>
		/// Matches against the label "Comment (Name)" in lower case. For Comment "Smoke" and Name
		/// "T1", the input "SMOKE (t1)" matches but "T1" alone does not. Returns the first match,
		/// or null when none matches.
		/// </summary>
		public TaskEntry GetTaskByName(string name)
		{
			TaskEntry task;
			List<TaskEntry>.Enumerator task_Enumerator;
			task_Enumerator = _tasks.GetEnumerator();
			if (task_Enumerator.MoveNext())
			{
				do
				{
					string fullName;
					string taskComment;
					string taskKey;
					task = task_Enumerator.Current;
					taskKey = task.Name;
					taskComment = task.Comment;
					fullName = string.Format("{0} ({1})", taskComment, taskKey ).ToLower();
					if ( name.ToLower() == fullName )
					{
						GC.KeepAlive( this );
						return task;
					}
				}
				while (task_Enumerator.MoveNext());
			}
			return null;
		}
	} ;

	public class CalculationCfg : ConcreteObservable
	{
		/// <summary>
		/// Never completes: it throws after setting fields, so the singleton cannot be copied.
		/// </summary>
		private CalculationCfg(CalculationCfg other)
		{
			_watcher = null;
			_filename = "calc_cfg.txt";
			throw new System.InvalidOperationException("singleton cannot be copy-constructed");
		}

		/// <summary>
		/// The watcher looks in the assembly folder at calc_cfg.txt only. It is enabled before the
		/// first Init, so a change made during that load is still reported.
		/// </summary>
		private CalculationCfg()
		{
			_watcher = null;
			_filename = "calc_cfg.txt";
			FileSystemWatcher watcherRef;
			FileSystemEventHandler onChangeDelegate;
			string resultsPath = Path.GetDirectoryName( typeof( CalculationCfg ).Assembly.Location );
			_servers = new List<ServerEntry>();
			_tasks = new List<TaskEntry>();
			watcherRef = new FileSystemWatcher();
			_watcher = watcherRef;
			watcherRef.Path = resultsPath;
			// Both last-write and last-access updates raise Changed, and a single save often
			// raises it more than once.
			_watcher.NotifyFilter = (NotifyFilters.LastWrite | NotifyFilters.LastAccess );
			_watcher.Filter = _filename;
			FileSystemWatcher readOnlyWatcher = _watcher;
			onChangeDelegate = new FileSystemEventHandler( OnConfigFileChanged ); 
			readOnlyWatcher.Changed += onChangeDelegate;
			_watcher.EnableRaisingEvents = true;
			Init();
		}

		/// <summary>
		/// Runs on a watcher thread, not the UI thread. After a 500 ms sleep it reloads the
		/// whole file and calls NotifyObservers, so each Changed event gives one full reload.
		/// A file still locked or half written is not reported; the save's next Changed event
		/// reloads it.
		/// </summary>
		private void OnConfigFileChanged(object sender, FileSystemEventArgs e)
		{
			if ( e.ChangeType == WatcherChangeTypes.Changed )
			{
				System.Threading.Thread.Sleep( 500 );
				try
				{
					Init();
					NotifyObservers();
				}
				catch ( IOException ) { }
				catch ( Newtonsoft.Json.JsonException ) { }
			}
		}
		
		/// <summary>
		/// Clears both lists first, so a missing file leaves no servers and no tasks. A file
		/// without a Tasks object also leaves Servers empty.
		/// </summary>
		public void Init()
		{
			_servers.Clear();
			_tasks.Clear();
			string filename = Path.Combine( Path.GetDirectoryName( typeof( CalculationCfg ).Assembly.Location ), _filename );
			if ( File.Exists( filename ) )
			{
				string loadedConfigContent;
				JObject jCfg;
				JObject jTasks;
				loadedConfigContent = File.ReadAllText( filename );
				// Doubles every backslash before parsing, so a Windows path written as C:\calc in
				// the file is read back as C:\calc rather than as an escape sequence.
				loadedConfigContent = loadedConfigContent.Replace( "\\", "\\\\" );
				jCfg = JObject.Parse( loadedConfigContent );
				jTasks = jCfg.Value<JObject>( "Tasks" );
				if ( jTasks == null )
				{
					GC.KeepAlive( this );
					return;
				}
				// A task is kept only when Name, Comment, Code, SendDataCode and ReciveDataCode
				// are all present. Missing request arrays just leave the lists empty.
				foreach ( JProperty jTaskBody in jTasks.Properties() )
				{
					JToken jTask = jTaskBody.Value;
					string jName = jTask.Value<string>( "Name" );
					string jComment = jTask.Value<string>( "Comment" );
					string jCode = jTask.Value<string>( "Code" );
					string jSendDataCode = jTask.Value<string>( "SendDataCode" );
					string jReciveDataCode = jTask.Value<string>( "ReciveDataCode" );
					JArray jServiceRequests = jTask.Value<JArray>( "ServiceRequests" );
					JArray jResultsRequests = jTask.Value<JArray>( "ResultsRequests" );
					if ( jName != null && jComment != null && jCode != null && jSendDataCode != null && jReciveDataCode != null )
					{
						TaskEntry taskEntry = new TaskEntry();
						taskEntry.Name = jName;
						taskEntry.Comment = jComment;
						taskEntry.Code = jCode;
						taskEntry.SendDataCode = jSendDataCode;
						taskEntry.ReciveDataCode = jReciveDataCode;
						if ( jServiceRequests != null )
						{
							foreach ( JToken request in jServiceRequests )
							{
								taskEntry.ServiceRequests.Add( (string)request );
							}
						}
						if ( jResultsRequests != null )
						{
							foreach ( JToken request in jResultsRequests )
							{
								taskEntry.ResultsRequests.Add( (string)request );
							}
						}
						_tasks.Add( taskEntry );
					}
				}
				// Requires a Servers object once Tasks exists, and a Tasks array inside every
				// server; neither is checked for null here.
				foreach ( JProperty serverProp in jCfg.Value<JObject>( "Servers" ).Properties() )
				{
					JToken jServers = serverProp.Value;
					ServerEntry serverEntry = new ServerEntry();
					serverEntry.Name = jServers.Value<string>( "Name" );
					serverEntry.Comment = jServers.Value<string>( "Comment" );
					serverEntry.Type = jServers.Value<string>( "Type" );
					serverEntry.Address = jServers.Value<string>( "Address" );
					if ( serverEntry.Type == "local" )
					{
						// A local server's address is made absolute with Path.GetFullPath, which
						// resolves a relative path against the process's current directory.
						serverEntry.Address = Path.GetFullPath( serverEntry.Address );
					}
					// Task names are matched to already loaded tasks by exact Name, and unknown
					// names are skipped. The server shares the same TaskEntry objects as Tasks.
					foreach ( JToken jTaskName in jServers.Value<JArray>( "Tasks" ) )
					{
						string taskName = jTaskName.ToString();
						foreach ( TaskEntry task in _tasks )
						{
							if ( task.Name == taskName )
							{
								serverEntry.Tasks.Add( task );
								break;
							}
						}
					}
					JObject jKeys = jServers.Value<JObject>( "Keys" );
					if ( jKeys != null )
					{
						foreach ( JProperty jkey in jKeys.Properties() )
						{
							string key = jkey.Name;
							// ToString gives the raw text for a string value and JSON text for
							// other token types.
							string value = jkey.Value.ToString();
							// A key seen again on this server replaces the earlier value instead
							// of throwing.
							if ( ! serverEntry.Keys.ContainsKey( key ) )
							{
								serverEntry.Keys.Add( key, value );
							}
							else
							{
								serverEntry.Keys[ key ] = value;
							}
						}
					}
					_servers.Add( serverEntry );
				}
			}
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Searches the shared instance's list, not this object's, by exact case-sensitive name.
		/// The first match wins, and null means no server has that name.
		/// </summary>
		public ServerEntry GetServerByName(string serverName)
		{
			ServerEntry instServerEntry;
			List<ServerEntry>.Enumerator instServerEntry_Enumerator;
			instServerEntry_Enumerator = instance_._servers.GetEnumerator();
			if (instServerEntry_Enumerator.MoveNext())
			{
				do
				{
					instServerEntry = instServerEntry_Enumerator.Current;
					if ( instServerEntry.Name == serverName )
					{
						GC.KeepAlive( this );
						return instServerEntry;
					}
				}
				while (instServerEntry_Enumerator.MoveNext());
			}
			return null;
		}

		/// <summary>
		/// Setting a new list replaces the stored one; the next Init clears and refills whatever
		/// list is then held.
		/// </summary>
		public List<ServerEntry> Servers
		{
			get => _servers;
			set => _servers = value;
		}

		/// <summary>
		/// Servers reference entries from this list, so replacing it does not update their task
		/// lists.
		/// </summary>
		public List<TaskEntry> Tasks
		{
			get => _tasks;
			set => _tasks = value;
		}

		public static CalculationCfg Instance => instance_;
		private static readonly CalculationCfg instance_ = new CalculationCfg();
		private List<ServerEntry> _servers;
		private List<TaskEntry> _tasks;
		/// <summary>
		/// Held in a field so the watcher and its Changed subscription live as long as the
		/// singleton.
		/// </summary>
		private System.IO.FileSystemWatcher _watcher;
		private string _filename;
	}
}
