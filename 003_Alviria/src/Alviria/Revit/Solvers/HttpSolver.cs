/*
 * Drives a remote calculation over HTTP, blocking on each async request before starting the next.
 * Execute logs server info, then calls SimplexRequest to obtain a session ID and store it in
 * sessionId_. It then uploads the sent files as a multipart form, starts the task, polls its status,
 * downloads results into recivedData_ and sends a stop request. Every URL after the first step
 * embeds sessionId_, so a session must be obtained first. Replies are JSON objects that carry
 * either the expected keys or an "error" string. Failures are logged and reported as false rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Threading;

using Alviria.Revit.Ixnotec.Debug;

namespace Alviria.Revit.Solvers
{
    public class HttpSolver : RemoteSolver
    {
        private String GetResponseString(Task<HttpResponseMessage> response)
        {
            // Result blocks until the response and its body have arrived. A null task yields an
            // empty string, which every caller treats as no reply.
            if (response != null)
            {
                var responseString = response.Result.Content.ReadAsStringAsync().Result;

                if (responseString != null)
                {
                    return responseString;
                }
            }
            return string.Empty;
        }
        void GetServerInfo() 
        {
            // Only logs the service description for this user and these handler and task codes;
            // neither the reply nor any error affects the rest of Execute.
            string serviceRef = string.Format("http://{0}/sref/{1}/type/{2}-{3}", address_, username_, handlerCode_, taskCode_);
            try
            {
                var response = this._client.GetAsync(serviceRef);
                var response_string = this.GetResponseString(response);

                if (!(string.IsNullOrEmpty(response_string)))
                {
                    this.Log(response_string);
                }
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
            }
        }
        //CheckHandlingStatus -  Optional. Returns handling status and task creation statuses
        private Tuple<String, String> CheckHandlingStatus()
        {
            // Returns the (status, taskStatus) pair only when both keys are present. An error
            // reply, an empty body, or a body that fails to parse (the exception is caught) all
            // give null, which ends Track's polling.
            string checkHandlingUri = string.Format("http://{0}/track/{1}", address_, this.sessionId_);
            try
            {
                var response = this._client.GetAsync(checkHandlingUri);
                var response_string = this.GetResponseString(response);

                if (!(string.IsNullOrEmpty(response_string)))
                {
                    var root_value = JObject.Parse(response_string);
                    if (root_value != null)
                    {
                        if (root_value.ContainsKey("status") && root_value.ContainsKey("taskStatus"))
                        {
                            string status = root_value.Value<string>("status");
                            string taskStatus = root_value.Value<string>("taskStatus");
                            return Tuple.Create<string, string>(status, taskStatus);
                        }
                        else if (root_value.ContainsKey("error"))
                        {
                            this.Log(root_value.Value<string>("error"));
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
                return null;
            }
            return null;
        }

        public override bool IsAvail()
        {
            try
            {
                HttpRequestMessage requestMsg = new HttpRequestMessage();
                requestMsg.RequestUri = new System.Uri(this.Uri);
                requestMsg.Method = HttpMethod.Head;
                // Sends a HEAD request to the server root and treats a success status as proof
                // that the server is available.
                _client.SendAsync(requestMsg).Result.EnsureSuccessStatusCode();
            }
            catch (AggregateException ae)
            {
                // Network failures reach this point wrapped by Result; each inner message is
                // printed and the server is reported unavailable.
                foreach (var ex in ae.InnerExceptions)
                {
                    var logger = Logger.Instance;
                    string message = ex.Message;
                    logger.Print(message);
                }
                return false;
            }
            catch (HttpRequestException ex)
            {
                // A non-success status from EnsureSuccessStatusCode is not wrapped.
                Logger.Instance.Print(ex.Message);
                return false;
            }
            return true;
        }
        public override bool Execute() 
        {
            GetServerInfo();
            bool done = false;

            // Every later step depends on sessionId_, so if no session is obtained the run ends
            // with false and nothing else is sent.
            if (this.SimplexRequest())
            {
                if (this.SendData())
                {
                    if (this.StartRequest())
                    {
                        if (this.Track())
                        {
                            done = ReciveData();
                        }
                        // The server's log of the run (type 31) goes to the log providers, so a failed run is reported.
                        try { this.Log(GetResponseString(this._client.GetAsync($"{Uri}/file/{sessionId_}/type/31"))); }
                        catch (Exception ex) { this.Log(ex.Message); }
                        // A stop request is sent whenever the start request succeeded, whether or
                        // not tracking or the download did.
                        StopRequest();
                    }
                }
                // This point is reached whenever a session exists; Execute returns true only
                // when the results were downloaded.
                CloseSession();
                return done;
            }
            
            return false;
        }
        /// <summary>
        /// These overrides do no work and report false; Execute ignores the result of CloseSession.
        /// </summary>
        protected override bool CreateSession()
        {
            return false;
        }
        protected override bool CloseSession()
        {
            return false;
        }    
        protected override bool CheckError(int code)
        {
            return false;
        }
        protected override bool SimplexRequest()
        {
            string getTaskUri = $"{this.Uri}/simplex/{username_}/task/{taskId_}/type/{handlerCode_}-{taskCode_}";
            // The ID is cleared first so that a failed request never leaves the previous run's
            // session ID in place for later URLs.
            this.sessionId_ = string.Empty;
            try
            {
                var response = this._client.GetAsync(getTaskUri);
                var response_string = this.GetResponseString(response);

                if (!(string.IsNullOrEmpty(response_string)))
                {
                    var root_value = JObject.Parse(response_string);
                    if (root_value != null)
                    {
                        // A reply that has neither "session" nor "error" falls through to false
                        // without being logged.
                        if (root_value.ContainsKey("session"))
                        {                           
                            var session = root_value.Value<string>("session");
                            this.sessionId_ = session;
                            this.Log($"Session ID: {session}");
                            return true;
                        }
                        else if (root_value.ContainsKey("error"))
                        {
                            this.Log(root_value.Value<string>("error"));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = Logger.Instance;
                string message = ex.Message;
                logger.Print(message);
            }
            return false;
        }
        protected override bool SendData()
        {           
            // Every file added with AppendSentFile goes as one "model" part; the first names the form.
            string sendingFileUri = $"{this.Uri}/file/{sessionId_}/type/11?body=1";
            try
            {
                var contentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data");
                contentDisposition.Name = "model";
                contentDisposition.FileName = sentData_.First.Value.Filename;
                contentDisposition.FileNameStar = sentData_.First.Value.Filename;

                MultipartFormDataContent form = new MultipartFormDataContent();
                // The whole form gets its own form-data Content-Disposition naming the model file,
                // in addition to the part header that form.Add writes.
                form.Headers.Add("Content-Disposition", contentDisposition.ToString());
                foreach (RecivedFile file in sentData_)
                    form.Add(new ByteArrayContent(file.BinaryData), "model", file.Filename);

                var response = this._client.PostAsync(sendingFileUri, form);
                var response_string = this.GetResponseString(response);

                if (!(string.IsNullOrEmpty(response_string)))
                {
                    var root_value = JObject.Parse(response_string);
                    if (root_value != null)
                    {
                        if (root_value.ContainsKey("status"))
                        {
                            var stat = root_value.Value<string>("status");
                            // Only a status of exactly "1" counts as accepted. Any other status,
                            // or a reply with neither status nor error, returns false.
                            if (string.Equals(stat, "1"))
                            {
                                return true;
                            }
                        }
                        else if (root_value.ContainsKey("error"))
                        {
                            this.Log(root_value.Value<string>("error"));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
                return false;
            }

            return false;
        }
        protected override bool StartRequest()
        {
            int timeout_sec = 0;
            // The reply body is read only to wait for the request to finish; any request that does
            // not throw counts as started.
            string startRequestUri = $"{this.Uri}/start/{this.sessionId_}?Timeout={timeout_sec}";
            try
            {
                var response = this._client.GetAsync(startRequestUri);
                var response_string = this.GetResponseString(response);
                return true;
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
            }
            return false;
        }
        protected virtual bool StopRequest()
        {
            string stopReason = "1";
            // As with start, success here means only that the request completed without an
            // exception.
            string stopRequestUri = $"{Uri}/stop/{this.sessionId_}?Reason={stopReason}";
            try
            {
                var response = this._client.GetAsync(stopRequestUri);
                var response_string = this.GetResponseString(response);
                return true;
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
            }
            return false;
        }

        protected virtual bool Track()
        {
            // Polling continues while status is "1" and taskStatus is not 1, 2 or 3. For example,
            // ("1", "0") sleeps for trackDelay_ and polls again, while ("0", anything) or a null
            // reply stops at once. No overall time limit is applied. The run counts as done unless
            // there was no reply, the server reports an error (2) or the task failed (3).
            var stat = CheckHandlingStatus();
            while (stat != null)
            {
                if (stat.Item1 != "1")                      //stats->status -  "Status: 0 -  free, 1 - handling, 2 - error.",
                {                                           //Corresponds to ESolvingStatus
                    break;
                }
                                                            //stats->task_status - "EStatus: 0 - succes, 2 - warning, 3 - error."
                if (stat.Item2 == "1" || stat.Item2 == "2" || stat.Item2 == "3")
                {
                    break;
                }
                Thread.Sleep(this.trackDelay_);
                stat = CheckHandlingStatus();
            }
            return stat != null && stat.Item1 != "2" && stat.Item2 != "3";
        }
        protected virtual bool ReciveData()
        {
            // A successful read replaces recivedData_ with a new list holding one entry. That
            // entry has an undefined type and takes its file name from Content-Disposition when
            // the server sends one.
            string recivingFileUri = $"{Uri}/file/{sessionId_}/type/21";
            try
            {
                var response = this._client.GetAsync(recivingFileUri);

                if (response.Result != null && response.Result.IsSuccessStatusCode)
                {
                    if (response.Result.Content != null)
                    {
                        var contentStream = response.Result.Content.ReadAsByteArrayAsync();

                        if (contentStream != null)
                        {
                            this.recivedData_ = new LinkedList<RecivedFile>();
                            RecivedFile recivedFile_ = new RecivedFile();
                            recivedFile_.Type = RecivedFileType.EAPICRFT_UNDF;

                            // Get Filename
                            if (response.Result.Content.Headers != null)
                            {
                                if (response.Result.Content.Headers.ContentDisposition != null)
                                {
                                    recivedFile_.Filename = response.Result.Content.Headers.ContentDisposition.FileName.Trim('"');
                                }
                            }

                            // Content Type Information
                            if (response.Result.Content.Headers != null)
                            {
                                var types = response.Result.Content.Headers.ContentType;
                            }

                           // Result blocks until the whole response body has been buffered into
                           // memory.
                           recivedFile_.BinaryData = contentStream.Result;
                           this.recivedData_.AddLast(recivedFile_);
                           return true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                this.Log(ex.Message);
                return false;
            }
         
            return false;
        }

        /// <summary>
        /// One client serves every request; because each call blocks on its task, requests run
        /// strictly one after another.
        /// </summary>
        private System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient();



        // URI ADDRESS DEFINE
        public string Uri
        {
            get
            {
                return string.Format("http://{0}", this.address_);
            }
        }
    }
}
