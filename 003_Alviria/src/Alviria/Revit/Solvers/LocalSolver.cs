/*
 * Runs the engine locally: address_ names the engine executable, which is started as a server on
 * a free 127.0.0.1 port (its first argument, followed by the keys as KEY=VALUE) and then driven
 * with the same requests as HttpSolver. The solver counts as available when address_ names an
 * existing file. CloseSession stops the engine process between runs, while Cleanup disposes it;
 * Cleanup is reached through Dispose. A null handler means there is nothing to release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;

using Alviria.Revit.Ixnotec.Debug;

namespace Alviria.Revit.Solvers
{
    public class LocalSolver : SolverBase, IDisposable
    {
        private System.Diagnostics.Process _handler;
        private readonly System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient();
        private string _uri = string.Empty;

        public LocalSolver()
        {
            _handler = null;
            type_ = SolverType.ST_LOCAL;
            this._keys = new Dictionary<string, string>();
        }

        private void Cleanup()
        {
            if (_handler != null)
            {
                // The field is set to null after the process is released, which makes any later
                // Cleanup call a no-op.
                CloseSession();
                _handler.Dispose();
                _handler = null;
            }
        }

        public override bool IsAvail()
        {
            return File.Exists(address_);
        }

        protected override bool CloseSession()
        {
            if (_handler != null && !_handler.HasExited)
            {
                _handler.Kill();
                _handler.WaitForExit();
            }
            return true;
        }

        /// <summary>
        /// Starts the engine, runs the task and stops the engine. True only when results came back.
        /// </summary>
        public override bool Execute()
        {
            bool done = false;
            if (CreateSession() && SimplexRequest())
            {
                if (SendData() && StartRequest())
                {
                    done = Track() && ReciveData();
                    try { this.Log(_client.GetStringAsync($"{_uri}/file/{sessionId_}/type/31").Result); }
                    catch (Exception ex) { this.Log(ex.Message); }
                    Request($"/stop/{sessionId_}?Reason=1");
                }
            }
            CloseSession();
            return done;
        }

        /// <summary>
        /// Starts the engine executable on a free local port and waits until it answers HEAD /.
        /// </summary>
        protected override bool CreateSession()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _uri = $"http://127.0.0.1:{port}";
            string args = $"127.0.0.1:{port}" + string.Concat(_keys.Select(k => $" \"{k.Key}={k.Value}\""));
            var info = new System.Diagnostics.ProcessStartInfo(address_, args) { UseShellExecute = false, CreateNoWindow = true };
            try
            {
                Cleanup();
                _handler = System.Diagnostics.Process.Start(info);
                for (int i = 0; i < 60 && !_handler.HasExited; i++)
                {
                    try
                    {
                        _client.SendAsync(new HttpRequestMessage(HttpMethod.Head, _uri)).Result.EnsureSuccessStatusCode();
                        return true;
                    }
                    catch (AggregateException)
                    {
                        Thread.Sleep(trackDelay_);
                    }
                }
                this.Log($"Error: the engine {address_} does not answer");
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Sends one request to the engine and returns its JSON reply; an "error" reply is logged
        /// and gives null.
        /// </summary>
        private JObject Request(string path, HttpContent body = null)
        {
            try
            {
                var response = body == null ? _client.GetAsync(_uri + path).Result : _client.PostAsync(_uri + path, body).Result;
                string text = response.Content.ReadAsStringAsync().Result;
                var root = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
                if (root.ContainsKey("error"))
                {
                    this.Log(root.Value<string>("error"));
                    return null;
                }
                return root;
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
                return null;
            }
        }

        protected override bool SimplexRequest()
        {
            this.sessionId_ = string.Empty;
            var root = Request($"/simplex/{username_}/task/{taskId_}/type/{handlerCode_}-{taskCode_}");
            if (root == null || !root.ContainsKey("session"))
                return false;
            this.sessionId_ = root.Value<string>("session");
            this.Log($"Session ID: {sessionId_}");
            return true;
        }

        protected override bool SendData()
        {
            var form = new MultipartFormDataContent();
            foreach (RecivedFile file in sentData_)
                form.Add(new ByteArrayContent(file.BinaryData), "model", file.Filename);
            var root = Request($"/file/{sessionId_}/type/11?body=1", form);
            return root != null && root.Value<string>("status") == "1";
        }

        protected override bool StartRequest()
        {
            return Request($"/start/{sessionId_}?Timeout=0") != null;
        }

        /// <summary>
        /// Polls /track until the engine is no longer handling the task; false on an error status.
        /// </summary>
        private bool Track()
        {
            var root = Request($"/track/{sessionId_}");
            while (root != null && root.Value<string>("status") == "1" && root.Value<string>("taskStatus") == "0")
            {
                Thread.Sleep(trackDelay_);
                root = Request($"/track/{sessionId_}");
            }
            return root != null && root.Value<string>("status") != "2" && root.Value<string>("taskStatus") != "3";
        }

        /// <summary>
        /// Downloads the results file (type 21) into recivedData_, named as the engine sends it.
        /// </summary>
        private bool ReciveData()
        {
            try
            {
                var response = _client.GetAsync($"{_uri}/file/{sessionId_}/type/21").Result;
                if (!response.IsSuccessStatusCode)
                    return false;
                var file = new RecivedFile();
                file.Filename = response.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? "results.txt";
                file.BinaryData = response.Content.ReadAsByteArrayAsync().Result;
                recivedData_ = new LinkedList<RecivedFile>();
                recivedData_.AddLast(file);
                return true;
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Any nonzero engine return code is logged and reported as failure; only zero counts as
        /// success.
        /// </summary>
        protected override bool CheckError(int code)
        {
            if (code != 0)
            {
                this.Log($"Error: code {code}");
                return false;
            }
            return true;
        }

        /**************************************** IDisposable implementation ***********************************/

        protected virtual void Dispose(bool disposing)
        {            
            // Only the explicit Dispose path releases the native handler; a call with disposing
            // false frees nothing.
            if (disposing)
            {
                // Освобождения подресурсов
                Cleanup();
            }
        }

        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /*******************************************************************************************************/
    }
}
