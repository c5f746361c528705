// Stand-in for the solver server (not the maker's engine): the HTTP protocol of Solvers/HttpSolver.cs on 127.0.0.1, also run as the "local" engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace SolverServer
{
	public static class Program
	{
		// SolverServer.exe 127.0.0.1:<port> [KEY=VALUE ...]; IDLE=<seconds> (default 60) ends it after that long without a request.
		// SolverServer.exe <model file> [KEY=VALUE ...] computes once and writes the results beside the file.
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: SolverServer.exe 127.0.0.1:<port> | <model file> [KEY=VALUE ...]");
				return 2;
			}
			var keys = new Dictionary<string, string>();
			foreach (string[] kv in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2))
				keys[kv[0]] = kv[1];
			if (File.Exists(args[0]))
			{
				// run on a model file (the calculation's "other type" program): the results file and the log go beside it
				var job = new Job("1-1", Environment.UserName, Path.GetFileNameWithoutExtension(args[0]));
				job.Files[Path.GetFileName(args[0])] = File.ReadAllBytes(args[0]);
				Engine.Run(job, keys);
				File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), job.ResultName), job.Result);
				Console.Write(job.Log);
				return 0;
			}
			using (var server = new Server(args[0], keys))
			{
				server.Start();
				Console.WriteLine("listening on " + server.Prefix);
				server.WaitForEnd();
			}
			return 0;
		}
	}

	// One calculation session: the uploaded files, the run on its own thread, the results and the log.
	class Job
	{
		public readonly string Type, User, Task;
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public readonly StringBuilder Log = new StringBuilder();
		public string ResultName;
		public byte[] Result;
		public volatile int Status, TaskStatus, Pos, Total = 1; // status 0 free / 1 handling / 2 error; taskStatus 0 success / 3 error
		public volatile bool Cancelled;

		public Job(string type, string user, string task) { Type = type; User = user; Task = task; }

		public void Start(IDictionary<string, string> keys)
		{
			Status = 1;
			new Thread(() =>
			{
				try
				{
					Engine.Run(this, keys);
					Status = 0;
				}
				catch (Exception ex)
				{
					Log.AppendLine("Error: " + ex.Message);
					TaskStatus = 3;
					Status = 2;
				}
			}) { IsBackground = true }.Start();
		}
	}

	public sealed class Server : IDisposable
	{
		readonly HttpListener _listener = new HttpListener();
		readonly Dictionary<string, Job> _jobs = new Dictionary<string, Job>();
		readonly Dictionary<string, string> _keys;
		readonly ManualResetEvent _ended = new ManualResetEvent(false);
		readonly TimeSpan _idle;
		DateTime _last = DateTime.UtcNow;
		int _next;

		public string Prefix { get; }

		public Server(string address, IDictionary<string, string> keys = null)
		{
			string[] hp = address.Split(':');
			if (hp.Length != 2 || hp[0] != "127.0.0.1" || !int.TryParse(hp[1], out int port))
				throw new ArgumentException("the address must be 127.0.0.1:<port>");
			Prefix = $"http://127.0.0.1:{port}/";
			_listener.Prefixes.Add(Prefix);
			_keys = new Dictionary<string, string>(keys ?? new Dictionary<string, string>());
			_idle = TimeSpan.FromSeconds(_keys.TryGetValue("IDLE", out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 60);
		}

		public void Start()
		{
			_listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			new Thread(() => { while (!_ended.WaitOne(200)) if (DateTime.UtcNow - _last > _idle) Dispose(); }) { IsBackground = true }.Start();
		}

		public bool WaitForEnd(int milliseconds = -1) => _ended.WaitOne(milliseconds);

		public bool Ended => _ended.WaitOne(0);

		public void Dispose()
		{
			_ended.Set();
			try { _listener.Close(); } catch (Exception) { }
		}

		void Loop()
		{
			while (!Ended)
			{
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); }
				catch (Exception) { break; }
				_last = DateTime.UtcNow;
				bool stop = false;
				try { stop = Handle(ctx); }
				catch (Exception ex)
				{
					try { Reply(ctx, 500, Json("error", ex.Message)); }
					catch (Exception) { }
				}
				if (stop)
					Dispose();
			}
			_ended.Set();
		}

		static string Json(params string[] pairs)
		{
			var sb = new StringBuilder("{");
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				sb.Append(i > 0 ? "," : "").Append('"').Append(pairs[i]).Append("\":").Append(pairs[i + 1].StartsWith("{") ? pairs[i + 1] : Quote(pairs[i + 1]));
			return sb.Append('}').ToString();
		}

		static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";

		static void Reply(HttpListenerContext ctx, int code, string json, byte[] file = null, string filename = null)
		{
			var response = ctx.Response;
			response.StatusCode = code;
			byte[] body = file ?? Encoding.UTF8.GetBytes(json ?? "");
			response.ContentType = file != null ? "application/octet-stream" : "application/json";
			if (filename != null)
				response.AddHeader("Content-Disposition", $"attachment; filename=\"{filename}\"");
			response.ContentLength64 = ctx.Request.HttpMethod == "HEAD" ? 0 : body.Length;
			if (ctx.Request.HttpMethod != "HEAD")
				response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		// Returns true when the server is to end (a stop request left no open session).
		bool Handle(HttpListenerContext ctx)
		{
			string[] p = ctx.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
			string verb = p[0];
			Job job = null;
			if (verb != "" && verb != "sref" && verb != "simplex")
			{
				lock (_jobs)
					_jobs.TryGetValue(p.Length > 1 ? p[1] : "", out job);
				if (job == null)
				{
					Reply(ctx, 404, Json("error", $"Unknown session '{(p.Length > 1 ? p[1] : "")}'"));
					return false;
				}
			}
			switch (verb)
			{
				case "":
					Reply(ctx, 200, Json("status", "1"));
					return false;
				case "sref": // /sref/{user}/type/{handler}-{task}
					{
						string type = p.Length > 3 ? p[3] : "";
						Reply(ctx, 200, Engine.Describe(type) is string d ? Json("service", d, "type", type) : Json("error", $"Unknown task type '{type}'"));
						return false;
					}
				case "simplex": // /simplex/{user}/task/{taskId}/type/{handler}-{task}
					{
						string type = p.Length > 5 ? p[5] : "";
						if (p.Length < 6 || Engine.Describe(type) == null)
						{
							Reply(ctx, 200, Json("error", $"Unknown task type '{type}'"));
							return false;
						}
						string id;
						lock (_jobs)
						{
							id = (++_next).ToString(CultureInfo.InvariantCulture);
							_jobs[id] = new Job(type, p[1], p[3]);
						}
						Reply(ctx, 200, Json("session", id));
						return false;
					}
				case "file": // POST /file/{session}/type/11, GET /file/{session}/type/21 (results) and 31 (log)
					{
						string kind = p.Length > 3 ? p[3] : "";
						if (ctx.Request.HttpMethod == "POST" && kind == "11")
						{
							int n = ReadModelParts(ctx.Request, job.Files);
							job.Log.AppendLine($"Received {n} file(s): {string.Join(", ", job.Files.Keys)}");
							Reply(ctx, 200, n > 0 ? Json("status", "1") : Json("error", "No 'model' part in the request"));
						}
						else if (kind == "21" && job.Result != null)
							Reply(ctx, 200, null, job.Result, job.ResultName);
						else if (kind == "31")
							Reply(ctx, 200, null, Encoding.UTF8.GetBytes(job.Log.ToString()), "log.txt");
						else
							Reply(ctx, 404, Json("error", $"No file of type {kind}"));
						return false;
					}
				case "start":
					if (job.Files.Count == 0)
					{
						Reply(ctx, 200, Json("error", "No model was sent"));
						return false;
					}
					job.Start(_keys);
					Reply(ctx, 200, Json("status", "1"));
					return false;
				case "track":
					Reply(ctx, 200, Json("status", job.Status.ToString(), "taskStatus", job.TaskStatus.ToString(),
						"phase", Json("pos", "1", "total", "1"), "taskProgress", Json("pos", (100 * job.Pos / Math.Max(1, job.Total)).ToString()),
						"phaseProgress", Json("pos", (100 * job.Pos / Math.Max(1, job.Total)).ToString())));
					return false;
				case "stop":
					job.Cancelled = true;
					Reply(ctx, 200, Json("status", "1"));
					lock (_jobs)
					{
						_jobs.Remove(p[1]);
						return _jobs.Count == 0;
					}
				default:
					Reply(ctx, 404, Json("error", $"Unknown request '{verb}'"));
					return false;
			}
		}

		// multipart/form-data: every part named "model" is one uploaded file
		static int ReadModelParts(HttpListenerRequest request, Dictionary<string, byte[]> files)
		{
			string boundary = request.ContentType?.Split(';').Select(s => s.Trim()).FirstOrDefault(s => s.StartsWith("boundary="))?.Substring(9).Trim('"');
			if (boundary == null)
				return 0;
			byte[] body;
			using (var ms = new MemoryStream())
			{
				request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			Encoding latin = Encoding.GetEncoding(28591); // one char a byte, so part bodies keep their bytes
			int count = 0;
			foreach (string part in latin.GetString(body).Split(new[] { "--" + boundary }, StringSplitOptions.None))
			{
				int end = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (end < 0)
					continue;
				string head = part.Substring(0, end);
				string name = Header(head, "name"), filename = Header(head, "filename");
				if (name != "model")
					continue;
				string data = part.Substring(end + 4);
				if (data.EndsWith("\r\n"))
					data = data.Substring(0, data.Length - 2);
				files[string.IsNullOrEmpty(filename) ? $"model{count + 1}.txt" : Path.GetFileName(filename)] = latin.GetBytes(data);
				count++;
			}
			return count;
		}

		static string Header(string head, string field)
		{
			foreach (string item in head.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()))
				if (item.StartsWith(field + "=", StringComparison.OrdinalIgnoreCase))
					return item.Substring(field.Length + 1).Trim('"');
			return null;
		}
	}
}
