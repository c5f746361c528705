/*
 * Loads the report servers, tasks and templates from report_cfg.txt next to the assembly into one
 * shared ReportCfg, in the format of calc_cfg.txt plus a "Templates" object of {Name, Comment,
 * Code, Filename} entries. Like CalculationCfg it reloads on a file change and tells observers.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Alviria.Revit.Ixnotec
{
	public class ReportCfg : ConcreteObservable
	{
		private readonly string _filename = "report_cfg.txt";
		private readonly FileSystemWatcher _watcher;
		private List<ServerEntry> _servers = new List<ServerEntry>();
		private List<TaskEntry> _tasks = new List<TaskEntry>();
		private List<TemplateEntry> _templates = new List<TemplateEntry>();

		private ReportCfg()
		{
			_watcher = new FileSystemWatcher(Path.GetDirectoryName(typeof(ReportCfg).Assembly.Location), _filename);
			_watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess;
			// A file still locked or half written is not reported; the save's next Changed event reloads it.
			_watcher.Changed += (sender, e) =>
			{
				System.Threading.Thread.Sleep(500);
				try { Init(); NotifyObservers(); }
				catch (IOException) { }
				catch (Newtonsoft.Json.JsonException) { }
			};
			_watcher.EnableRaisingEvents = true;
			Init();
		}

		public static ReportCfg Instance => instance_;
		private static readonly ReportCfg instance_ = new ReportCfg();

		public List<ServerEntry> Servers => _servers;
		public List<TaskEntry> Tasks => _tasks;
		public List<TemplateEntry> Templates => _templates;

		/// <summary>
		/// Tasks need Name, Comment, Code, SendDataCode and ReciveDataCode; a server's task names
		/// point at those tasks, and every task gets the templates of the file. The file watcher's
		/// reload and an explicit call never run at once, so a server never misses its tasks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void Init()
		{
			_servers.Clear();
			_tasks.Clear();
			_templates.Clear();
			string filename = Path.Combine(Path.GetDirectoryName(typeof(ReportCfg).Assembly.Location), _filename);
			if (!File.Exists(filename))
				return;
			JObject jCfg = JObject.Parse(File.ReadAllText(filename).Replace("\\", "\\\\"));
			foreach (JProperty jTemplate in jCfg.Value<JObject>("Templates")?.Properties() ?? Enumerable.Empty<JProperty>())
				_templates.Add(new TemplateEntry(jTemplate));
			foreach (JProperty jTaskBody in jCfg.Value<JObject>("Tasks")?.Properties() ?? Enumerable.Empty<JProperty>())
			{
				JToken jTask = jTaskBody.Value;
				TaskEntry task = new TaskEntry();
				task.Name = jTask.Value<string>("Name");
				task.Comment = jTask.Value<string>("Comment");
				task.Code = jTask.Value<string>("Code");
				task.SendDataCode = jTask.Value<string>("SendDataCode");
				task.ReciveDataCode = jTask.Value<string>("ReciveDataCode");
				if (task.Name == null || task.Comment == null || task.Code == null || task.SendDataCode == null || task.ReciveDataCode == null)
					continue;
				task.ServiceRequests.AddRange((jTask.Value<JArray>("ServiceRequests") ?? new JArray()).Select(r => (string)r));
				task.ResultsRequests.AddRange((jTask.Value<JArray>("ResultsRequests") ?? new JArray()).Select(r => (string)r));
				task.Templates.AddRange(_templates);
				_tasks.Add(task);
			}
			foreach (JProperty serverProp in jCfg.Value<JObject>("Servers")?.Properties() ?? Enumerable.Empty<JProperty>())
			{
				JToken jServer = serverProp.Value;
				ServerEntry server = new ServerEntry();
				server.Name = jServer.Value<string>("Name");
				server.Comment = jServer.Value<string>("Comment");
				server.Type = jServer.Value<string>("Type");
				server.Address = jServer.Value<string>("Address");
				if (server.Type == "local")
					server.Address = Path.GetFullPath(server.Address);
				foreach (JToken jTaskName in jServer.Value<JArray>("Tasks") ?? new JArray())
				{
					TaskEntry task = _tasks.FirstOrDefault(t => t.Name == jTaskName.ToString());
					if (task != null)
						server.Tasks.Add(task);
				}
				foreach (JProperty jKey in jServer.Value<JObject>("Keys")?.Properties() ?? Enumerable.Empty<JProperty>())
					server.Keys[jKey.Name] = jKey.Value.ToString();
				_servers.Add(server);
			}
		}

		public ServerEntry GetServerByName(string serverName)
		{
			return _servers.FirstOrDefault(s => s.Name == serverName);
		}

		public TemplateEntry GetTemplateByName(string templateName)
		{
			return _templates.FirstOrDefault(t => t.Name == templateName);
		}
	}
}
