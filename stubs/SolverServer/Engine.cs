// Stand-in for the solver server (not the maker's engine): a plain smoke-filling and temperature-rise estimate from the uploaded flat-text model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SolverServer
{
	// Handler 1 computes results (@R01-TIME, @R01-VNAME, @R01-OVALUE-...), handler 2 writes an HTML report of the model (and of results sent with it).
	static class Engine
	{
		static readonly CultureInfo En = CultureInfo.InvariantCulture;
		const double T0 = 20, Rho = 1.2, Cp = 1.0, Alpha = 0.012, QMax = 1000, Chi = 0.7;

		public static string Describe(string type)
		{
			switch (type.Split('-')[0])
			{
				case "1": return "Smoke filling and temperature rise (stand-in engine)";
				case "2": return "Model report (stand-in engine)";
				default: return null;
			}
		}

		class Comp { public int No; public string Name; public double Area, Height; public double Volume => Area * Height; }

		// blocks of a flat-text text: header -> rows (comments and blank lines left out)
		static Dictionary<string, List<string>> Blocks(IEnumerable<string> texts)
		{
			var blocks = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			foreach (string text in texts)
			{
				List<string> rows = null;
				foreach (string raw in text.Split('\n'))
				{
					string line = raw.Trim();
					if (line.StartsWith("@"))
						blocks[line] = rows = new List<string>();
					else if (rows != null && line.Length > 0 && !line.StartsWith("//"))
						rows.Add(line);
				}
			}
			return blocks;
		}

		static List<string> Rows(Dictionary<string, List<string>> b, string key) => b.TryGetValue(key, out var r) ? r : new List<string>();

		static string[] Words(string row, out string name)
		{
			int q = row.IndexOf('"');
			name = q < 0 ? "" : row.Substring(q + 1).Split('"')[0];
			return (q < 0 ? row : row.Substring(0, q)).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		}

		static double D(string s) => double.Parse(s, NumberStyles.Float, En);

		static Dictionary<int, double[]> Table(Dictionary<string, List<string>> b, string key)
		{
			var t = new Dictionary<int, double[]>();
			foreach (string row in Rows(b, key))
			{
				string[] w = Words(row, out _);
				if (w.Length > 0 && int.TryParse(w[0], out int n))
					t[n] = w.Skip(1).Select(D).ToArray();
			}
			return t;
		}

		static double PolygonArea(IEnumerable<int> loop, Dictionary<int, double[]> points)
		{
			var p = loop.Where(points.ContainsKey).Select(n => points[n]).ToList();
			double a = 0;
			for (int i = 0; i < p.Count; i++)
				a += p[i][0] * p[(i + 1) % p.Count][1] - p[(i + 1) % p.Count][0] * p[i][1];
			return Math.Abs(a) / 2;
		}

		// compartments: floor area from the contour less the floor holes (@A-POINT), height from the border type of the compartment type
		static List<Comp> Comps(Dictionary<string, List<string>> b)
		{
			var points = Table(b, "@A-POINT");
			var compTypes = Table(b, "@A-COMPTYPE");
			var borders = Table(b, "@A-BOARDERTYPE");
			var comps = new List<Comp>();
			foreach (string row in Rows(b, "@A-COMP"))
			{
				string[] w = Words(row, out string name);
				if (w.Length < 3)
					continue;
				var loops = new List<List<int>> { new List<int>() };
				foreach (int n in w.Skip(2).Select(int.Parse))
				{
					if (n <= -20) break;
					if (n < 0 || n == 0) loops.Add(new List<int>());
					else loops[loops.Count - 1].Add(n);
				}
				int type = int.Parse(w[1]);
				double height = compTypes.TryGetValue(type, out var ct) && ct.Length > 2 && borders.TryGetValue((int)ct[2], out var bt) && bt.Length > 2 ? bt[2] : 3.0;
				double area = PolygonArea(loops[0], points) - loops.Skip(1).Sum(l => PolygonArea(l, points));
				comps.Add(new Comp { No = int.Parse(w[0]), Name = name, Area = area, Height = height });
			}
			return comps;
		}

		public static void Run(Job job, IDictionary<string, string> keys)
		{
			var texts = job.Files.Values.Select(f => Encoding.UTF8.GetString(f)).ToList();
			var b = Blocks(texts);
			List<Comp> comps = Comps(b);
			job.Log.AppendLine($"Task {job.Task} ({job.Type}) of {job.User}: {comps.Count} compartment(s)");
			if (job.Type.StartsWith("2"))
				Report(job, keys, b, comps);
			else if (comps.Count == 0)
				throw new InvalidDataException("The model has no compartments (@A-COMP)");
			else
				Calculate(job, keys, b, comps);
			job.Log.AppendLine("Done");
		}

		static double Key(IDictionary<string, string> keys, string key, double value) => keys.TryGetValue(key, out string s) && double.TryParse(s, NumberStyles.Float, En, out double d) ? d : value;

		// t-squared design fire in each compartment in turn: upper-layer temperature from the released heat and the volume,
		// smoke-layer height from a plume filling the floor area; passes: ventilation flow 0.5 A sqrt(H) of their opening
		static void Calculate(Job job, IDictionary<string, string> keys, Dictionary<string, List<string>> b, List<Comp> comps)
		{
			double step = Table(b, "@A-DTIME").Values.Select(v => v.FirstOrDefault()).FirstOrDefault(v => v > 0);
			if (step <= 0) step = Key(keys, "STEP", 10);
			double end = Key(keys, "TEND", 600);
			var times = new List<double>();
			for (int i = 0; i * step <= end + 1e-9; i++) times.Add(Math.Round(i * step, 3));
			job.Total = comps.Count;
			var temperature = new StringBuilder();
			var layer = new StringBuilder();
			foreach (Comp c in comps)
			{
				if (job.Cancelled) throw new OperationCanceledException("Stopped");
				var t = new List<double>(); var z = new List<double>();
				double energy = 0, smoke = 0, now = 0, dt = Math.Min(1, step);
				foreach (double moment in times)
				{
					for (; now < moment - 1e-9; now += dt)
					{
						double q = Math.Min(Alpha * now * now, QMax), tl = T0 + Math.Min(1000 - T0, Chi * energy / (Rho * Cp * c.Volume));
						double zl = Math.Max(0, c.Height - smoke / c.Area), qc = Chi * q;
						energy += q * dt;
						smoke = Math.Min(c.Volume, smoke + (0.071 * Math.Pow(qc, 1 / 3.0) * Math.Pow(zl, 5 / 3.0) + 0.0018 * qc) / (353 / (tl + 273)) * dt);
					}
					t.Add(T0 + Math.Min(1000 - T0, Chi * energy / (Rho * Cp * c.Volume)));
					z.Add(Math.Max(0, c.Height - smoke / c.Area));
				}
				temperature.AppendLine($"{c.No} 1 {string.Join(" ", t.Select(v => v.ToString("0.###", En)))}");
				layer.AppendLine($"{c.No} 1 {string.Join(" ", z.Select(v => v.ToString("0.###", En)))}");
				job.Log.AppendLine($"Compartment {c.No} \"{c.Name}\": area {c.Area.ToString("0.###", En)} m2, volume {c.Volume.ToString("0.###", En)} m3, {t.Last().ToString("0.#", En)} C, layer {z.Last().ToString("0.##", En)} m at {end.ToString(En)} s");
				job.Pos++;
			}
			var points = Table(b, "@A-POINT");
			var vents = new StringBuilder();
			foreach (string row in Rows(b, "@A-PASS"))
			{
				string[] w = Words(row, out _);
				var p = w.Skip(2).Select(int.Parse).TakeWhile(n => n > 0).Where(points.ContainsKey).Select(n => points[n]).ToList();
				if (p.Count < 3) continue;
				double width = Math.Sqrt(Math.Pow(p.Max(v => v[0]) - p.Min(v => v[0]), 2) + Math.Pow(p.Max(v => v[1]) - p.Min(v => v[1]), 2));
				double height = p.Max(v => v[2]) - p.Min(v => v[2]), flow = 0.5 * width * height * Math.Sqrt(height);
				vents.AppendLine($"{w[0]} 1 {string.Join(" ", times.Select(m => (flow * Math.Min(1, Alpha * m * m / QMax)).ToString("0.###", En)))}");
			}
			var r = new StringBuilder("// Stand-in solver results (not the maker's engine): t-squared fire in each compartment\r\n");
			r.Append("\r\n@R01-TIME\r\n1 ").Append(string.Join(" ", times.Select(v => v.ToString(En)))).Append("\r\n");
			r.Append("\r\n@R01-VNAME\r\n1 101 1 1 1 \"Upper layer temperature, C\"\r\n2 102 2 1 1 \"Smoke layer height, m\"\r\n3 103 3 1 1 \"Vent flow, kg/s\"\r\n");
			r.Append("\r\n@R01-OVALUE-1-1-101\r\n").Append(temperature).Append("\r\n@R01-OVALUE-1-1-102\r\n").Append(layer);
			if (vents.Length > 0) r.Append("\r\n@R01-OVALUE-1-2-103\r\n").Append(vents);
			string model = job.Files.Keys.FirstOrDefault(k => k.Contains("Model")) ?? "";
			job.ResultName = model.Length > 0 ? model.Replace("Model", "Results") : "results.txt";
			job.Result = Encoding.UTF8.GetBytes(r.ToString());
		}

		static void Report(Job job, IDictionary<string, string> keys, Dictionary<string, List<string>> b, List<Comp> comps)
		{
			var t = Table(b, "@R01-OVALUE-1-1-101");
			var h = new StringBuilder("<!-- Stand-in report (not the maker's engine) -->\r\n<html><body>\r\n");
			h.Append($"<h1>Report {WebEncode(job.Task)}</h1>\r\n<p>format {Value(keys, "RF")}, template {Value(keys, "TR")} ({(Value(keys, "TT") == "2" ? "custom" : "standard")})</p>\r\n");
			h.Append("<table>\r\n<tr><th>No</th><th>Name</th><th>Area, m2</th><th>Height, m</th><th>Volume, m3</th><th>Max temperature, C</th></tr>\r\n");
			foreach (Comp c in comps.Count > 0 ? comps : t.Keys.Select(n => new Comp { No = n, Name = "" }).ToList())
				h.Append($"<tr><td>{c.No}</td><td>{WebEncode(c.Name)}</td><td>{c.Area.ToString("0.##", En)}</td><td>{c.Height.ToString("0.##", En)}</td><td>{c.Volume.ToString("0.##", En)}</td><td>{(t.TryGetValue(c.No, out var v) ? v.Skip(1).Max().ToString("0.#", En) : "-")}</td></tr>\r\n");
			h.Append("</table>\r\n</body></html>\r\n");
			job.ResultName = "report.html";
			job.Result = Encoding.UTF8.GetBytes(h.ToString());
			job.Pos = job.Total;
		}

		static string Value(IDictionary<string, string> keys, string key) => keys.TryGetValue(key, out string s) ? s : "-";

		static string WebEncode(string s) => (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
	}
}
