/*
 * Drives one calculation run for a model supplied as bytes against a remote HTTP server. Callers
 * set host, user, task, payload and an optional panel through the setters, then call RunTask,
 * which blocks until the run ends. RunTask checks the host, asks for a session, uploads the
 * payload and starts the session. It then polls the track URL once per responseDelay_ until the
 * task finishes, pauses or fails, and finally closes the session. Every request goes through one
 * shared client and is waited on synchronously, and every URL after the session request embeds
 * sessionId_. Messages go to the panel's log when the panel is a CalculationManagePanel, and
 * exceptions go to Logger.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Alviria.Revit.Utils;
using Alviria.Revit.Ixnotec.Debug;

using Newtonsoft.Json.Linq;

using Microsoft.Win32;

namespace Alviria.Revit.Ixnotec
{
  /// <summary>
  /// Класс клиент
  /// </summary>
  class HttpClient
  {
    /// <summary>
    /// Задержка в милисекундах между проверками состония рассчета
    /// </summary>
    private int responseDelay_ = 1000;

    /// <summary>
    /// One client serves every request, so the timeout set in RunTask covers all of them.
    /// </summary>
    private System.Net.Http.HttpClient httpClient_ = null;

    private string host_ = string.Empty;

    /// <summary>
    /// Filled by GetSessionId and placed in the upload, start, track, file and stop URLs; it is
    /// empty until a session is granted.
    /// </summary>
    private string sessionId_ = string.Empty;

    private string userId_ = string.Empty;

    private string taskId_ = string.Empty;

    private string taskCode_ = string.Empty;

    private string bimmlFilePath_ = string.Empty;

    private Autodesk.Revit.UI.ExternalCommandData commandData_ = null;

    /// <summary>
    /// Set by RunTask only when the task reports done; it stays null otherwise, and also when the
    /// download throws.
    /// </summary>
    private HttpClientRecivedFile recivedFile_ = null;

    /// <summary>
    /// Set when the task reports done or paused; RunTask prints its bytes to the panel log as UTF-8
    /// text.
    /// </summary>
    private HttpClientRecivedFile logFile_ = null;

    /// <summary>
    /// Uploaded as the "model" multipart part and must be set before RunTask, because a null array
    /// makes the ByteArrayContent constructor throw and the upload return false.
    /// </summary>
    private byte[] sendData_ = null;

    /// <summary>
    /// Held as object and type-checked before each use; most uses require exactly
    /// CalculationManagePanel, so null, another type or a subclass receives no progress or log
    /// output.
    /// </summary>
    private object managePanel_ = null;

    private string sendDataType_ = string.Empty;

    private string reciveDataType_ = string.Empty;

    /// <summary>
    /// Sent as the file name of the uploaded part.
    /// </summary>
    private string sendDataName_ = string.Empty;

    /// <summary>
    /// Конструктор класса
    /// </summary>
    public HttpClient()
    {
      httpClient_ = new System.Net.Http.HttpClient();
    }

    public void SetHost(string host)
    {
      host_ = host;
    }

    public void SetUsername(string userId)
    {
      userId_ = userId;
    }

    public void SetTaskId(string taskId)
    {
      taskId_ = taskId;
    }

    public void SetTaskCode(string taskCode)
    {
      taskCode_ = taskCode;
    }

    public void SetBimmlFilepath(string bimmlFilePath)
    {
      bimmlFilePath_ = bimmlFilePath;
    }

    public void SetSendData(byte[] binaryData)
    {
      sendData_ = binaryData;
    }

    public void SetManagePanel(Object managePanel)
    {
      managePanel_ = managePanel;
    }

    public void SetSendDataType(string sendDataType)
    {
      sendDataType_ = sendDataType;
    }

    public void SetReciveDataType(string reciveDataType)
    {
      reciveDataType_ = reciveDataType;
    }

    public void SetSendDataName(string sendDataName)
    {
      sendDataName_ = sendDataName;
    }

    public HttpClientRecivedFile GetResultsFile()
    {
      return recivedFile_;
    }

    public HttpClientRecivedFile GetLogFile()
    {
      return logFile_;
    }

    public ExternalCommandData GetCommandData()
    {
      return commandData_;
    }

    public string GetSendDataType()
    {
      return sendDataType_;
    }

    public string GetReciveDataType()
    {
      return reciveDataType_;
    }

    /// <summary>
    /// Sends a HEAD request to the host root and treats only a 2xx status as available. Any
    /// exception, such as a timeout or a failed name lookup, is logged and yields false. Because
    /// the call waits on .Result, a failed request arrives as an AggregateException, and that
    /// exception's message is what gets logged.
    /// </summary>
    public bool IsHostAvail()
    {
      bool IsHostAvail = false;

      try
      {
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage();

        httpRequestMessage.RequestUri = new Uri(string.Format(@"http://{0}", host_));
        httpRequestMessage.Method = System.Net.Http.HttpMethod.Head;

        IsHostAvail = httpClient_.SendAsync(httpRequestMessage).Result.IsSuccessStatusCode;
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return false;
      }

      return IsHostAvail;
    }

    /// <summary>
    /// Runs the whole session synchronously. It returns true once a session id was obtained, even
    /// if the upload, the start or the polling then fail. False means the host was unreachable or
    /// no session was granted, and in that case no stop request is sent.
    /// </summary>
    public bool RunTask()
    {
      // HttpClient allows Timeout to change only before its first request, so this line must run
      // before any other request on this instance; it limits every later request to ten seconds.
      httpClient_.Timeout = TimeSpan.FromSeconds(10);

      if (IsHostAvail() == false)
      {
        Type type = typeof(CalculationManagePanel);

        if (this.managePanel_ != null && BaseUtils.IsInstance(this.managePanel_, type) == true)
        {
          (this.managePanel_ as CalculationManagePanel).GetLogControlsHolder().Print(string.Format(@"{0}, {1}", this.host_, StringConstants.MESSAGES_HOST_IS_NOT_AVAIL));
        }

        return false;
      }

      // The result is not checked, so the run continues whether or not this request succeeds.
      GetServerInfo();

      if (GetSessionId() == true)
      {
        if (SendFileForHandling() == true)
        {
          if (StartSession() == true)
          {
            // Each poll returns (status, taskStatus) as strings, or null on any error, and null
            // ends polling.
            var handlingStatus = CheckHandlingStatus();

            if (handlingStatus != null)
            {
              while (handlingStatus != null)
              {
                // Done and all-ok share the value "1" but are compared against different fields:
                // status in Item1 and taskStatus in Item2.
                const string TASK_STATUS_ALL_OK = "1";
                const string TASK_STATUS_DONE = "1";
                const string TASK_STATUS_IN_RUNNING = "3";
                const string TASK_STATUS_PAUSE = "2";

                // Any overall status other than "1" stops polling without fetching any file.
                if (handlingStatus.Item1 != TASK_STATUS_ALL_OK)
                {
                  break;
                }

                // Example: a poll returning status "1" and taskStatus "1" downloads both the
                // results file and the log, then leaves the loop.
                if (handlingStatus.Item2 == TASK_STATUS_DONE)
                {
                  this.recivedFile_ = ReciveResultsFile();
                  this.logFile_     = ReciveLogFile();

                  break;
                }

                // On pause only the log is fetched, so recivedFile_ stays null.
                if (handlingStatus.Item2 == TASK_STATUS_PAUSE)
                {
                  this.logFile_ = ReciveLogFile();

                  break;
                }

                if (handlingStatus.Item2 == TASK_STATUS_IN_RUNNING)
                {
                  // Progress comes from a second request to the same track URL; a null result
                  // means missing progress data and ends polling.
                  var progress = GetProgress();

                  if (progress == null) break;

                  if (managePanel_ != null)
                  {
                    // This is an exact type comparison, so a subclass of CalculationManagePanel
                    // gets no progress updates.
                    if (managePanel_.GetType() == typeof(CalculationManagePanel))
                    {
                      var calculationManageControl = (managePanel_ as CalculationManagePanel);

                      (calculationManageControl).GetProgressControlsHolder().SetPhaseProgressAsync(progress.Item1);
                      (calculationManageControl).GetProgressControlsHolder().SetTotalProgressAsync(progress.Item2);
                      (calculationManageControl).GetProgressControlsHolder().SetStatusAsync(progress.Item3);
                    }
                  }

                }

                // Blocks the calling thread for responseDelay_ between polls. A taskStatus other
                // than "1", "2" or "3" also reaches this line and is simply polled again.
                System.Threading.Thread.Sleep(responseDelay_);

                handlingStatus = CheckHandlingStatus();
              }
            }
          }
        }

        // Runs after the loop ends for any reason and after a failed upload or start, so the log
        // of a done or paused task is shown once at the end.
        if (managePanel_ != null)
        {
          if (managePanel_.GetType() == typeof(CalculationManagePanel))
          {
            if (this.logFile_ != null && this.logFile_.BinaryData != null)
            {
              (managePanel_ as CalculationManagePanel).GetLogControlsHolder().Print(Encoding.UTF8.GetString(this.logFile_.BinaryData));
            }
          }
        }

        // The stop request is sent whenever a session id was obtained, regardless of how the run
        // ended.
        CloseSession();

        return true;
      }

      return false;

    }

    /// <summary>
    /// Waits for the response and reads its body as a string whatever the status code, so an error
    /// body is still returned for JSON parsing. It returns an empty string only when no task is
    /// passed, and request exceptions propagate to the caller's catch.
    /// </summary>
    private string GetResponseString(System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> response)
    {
      if (response != null)
      {
        var content = response.Result.Content.ReadAsStringAsync();

        if (content != null)
        {
          var result = content.Result;

          return result;
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Works like GetResponseString but returns the raw body bytes, or null when no task is passed.
    /// </summary>
    private byte[] GetResponseBytes(System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> response)
    {
      if (response != null)
      {
        var content = response.Result.Content.ReadAsByteArrayAsync();

        if (content != null)
        {
          var result = content.Result;

          return result;
        }
      }

      return null;
    }

    /// <summary>
    /// Получить идентификатор сессии
    /// </summary>
    private bool GetSessionId()
    {
      Task<HttpResponseMessage> responseMessage = null;

      string responseString = null;

      JObject jsonResponse = null;

      CalculationManagePanel calculationManagePanel = null;

      CalculationManagePanel логнуть = null;

      Exception exception = null;

      // Cleared first so that a failed request leaves no stale id from an earlier call.
      sessionId_ = string.Empty;

      string url = string.Format
      (
        @"http://{0}/simplex/{1}/task/{2}/type/{3}", 
        host_,
        userId_,
        taskId_,
        taskCode_
      );

      try
      {
        responseMessage = httpClient_.GetAsync(url);
        responseString = GetResponseString(responseMessage);

        if (string.IsNullOrEmpty(responseString) == false)
        {
          // A non-JSON body throws here and ends in the catch with false.
          jsonResponse = JObject.Parse(responseString);

          if (jsonResponse != null)
          {
            // A "session" key wins even if "error" is also present; its value becomes the id used
            // by every later request.
            if (jsonResponse.ContainsKey("session"))
            {
              sessionId_ = jsonResponse.Value<string>("session");

              if (managePanel_ != null)
              {
                if (managePanel_.GetType() == typeof(CalculationManagePanel))
                {
                  calculationManagePanel = managePanel_ as CalculationManagePanel;

                  calculationManagePanel.GetLogControlsHolder().Print(string.Format(@"Session ID: {0}", sessionId_));
                }
              }

              return true;
            }

            // The server's error text is shown in the panel log; a body with neither key also
            // yields false, but with no message.
            if (jsonResponse.ContainsKey("error"))
            {
              if (managePanel_ != null)
              {
                if (managePanel_.GetType() == typeof(CalculationManagePanel))
                {
                  логнуть = managePanel_ as CalculationManagePanel;

                  логнуть.GetLogControlsHolder().Print(jsonResponse.Value<string>("error"));
                }
              }

              return false;
            }

          }
        }
      }
      catch (Exception ex)
      {
        exception = ex;

        Logger logger = Logger.Instance;

        logger.Print(exception.Message);

        return false;
      }

      return false;
    }

    /// <summary>
    /// Requests server info for the user and task code, and returns true for any body that parses
    /// as a JSON object without reading its content.
    /// </summary>
    private bool GetServerInfo()
    {
      string responseString = null;

      string url = string.Format
      (
        @"http://{0}/sref/{1}/type/{2}",
        host_,
        userId_,
        taskCode_
      );

      try
      {
        var httpResponse = httpClient_.GetAsync(url);
        responseString = GetResponseString(httpResponse);

        if (string.IsNullOrEmpty(responseString) == false)
        {
          JObject jsonResponse = JObject.Parse(responseString);

          if (jsonResponse != null)
          {
            return true;
          }
        }
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return false;
      }

      return false;
    }

    /// <summary>
    /// Передать на сервер файл для расчета
    /// </summary>
    private bool SendFileForHandling()
    {
      // The session id is part of the path, so this must run after GetSessionId has succeeded.
      var url = string.Format
      (
        @"http://{0}/file/{1}/type/11?body=1", 
        host_,
        sessionId_
      );

      string responseString = null;

      JObject jsonResponse = null;

      try
      {
        var content = new ByteArrayContent(sendData_);

        // The Content-Disposition header is set on the multipart container itself as well as on
        // the "model" part added below.
        var contentDisposition = new ContentDispositionHeaderValue(@"form-data");
        contentDisposition.Name = @"model";
        contentDisposition.FileName = sendDataName_;
        contentDisposition.FileNameStar = sendDataName_;

        var multiPartFormDataContent = new MultipartFormDataContent();
        multiPartFormDataContent.Headers.Add(@"Content-Disposition", contentDisposition.ToString());

        multiPartFormDataContent.Add(content, @"model", sendDataName_);

        var responseMessage = httpClient_.PostAsync(url, multiPartFormDataContent);
        responseString = GetResponseString(responseMessage);

        if (string.IsNullOrEmpty(responseString) == false)
        {
          jsonResponse = JObject.Parse(responseString);

          if (jsonResponse != null)
          {
            // Only a status of exactly "1" counts as accepted; any other status returns false
            // without logging.
            if (jsonResponse.ContainsKey("status"))
            {
              if (string.Equals(jsonResponse.Value<string>("status"), "1") == true)
              {
                return true;
              }

              return false;
            }

            if (jsonResponse.ContainsKey("error"))
            {
              if (managePanel_ != null)
              {
                if (managePanel_.GetType() == typeof(CalculationManagePanel))
                {
                  (managePanel_ as CalculationManagePanel).GetLogControlsHolder().Print(jsonResponse.Value<string>("error"));
                }
              }

              return false;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return false;
      }

      return false;
    }

    /// <summary>
    /// Polls the track URL and returns (status, taskStatus) only when both keys are present. An
    /// "error" key is shown in the panel log, and any other body, an empty response or an exception
    /// returns null.
    /// </summary>
    private Tuple<string, string> CheckHandlingStatus()
    {
      var url = string.Format
      (
        @"http://{0}/track/{1}", 
        host_,
        sessionId_
      );


      string responseString = null;

      Exception exception = null;

      JObject jsonResponse = null;

      try
      {
        var httpResponse = httpClient_.GetAsync(url);
        responseString = GetResponseString(httpResponse);

        if (string.IsNullOrEmpty(responseString) == false)
        {
          jsonResponse = JObject.Parse(responseString);

          if (jsonResponse != null)
          {
            // Value<string> turns a JSON number such as 1 into "1", so numeric and string statuses
            // compare the same way in RunTask.
            if (jsonResponse.ContainsKey("status") == true && jsonResponse.ContainsKey("taskStatus") == true)
            {
              return Tuple.Create
              (
                jsonResponse.Value<string>("status"),
                jsonResponse.Value<string>("taskStatus")
              );
            }

            if (jsonResponse.ContainsKey("error"))
            {
              if (managePanel_ != null)
              {
                if (managePanel_.GetType() == typeof(CalculationManagePanel))
                {
                  (managePanel_ as CalculationManagePanel).GetLogControlsHolder().Print(jsonResponse.Value<string>("error"));
                }
              }

              return null;
            }
          }
        }
      }
      catch (Exception ex)
      {
        exception = ex;

        Logger logger = Logger.Instance;

        logger.Print(exception.Message);

        return null;
      }

      return null;
    }

    /// <summary>
    /// Downloads the results from the session's file URL and takes the body whatever the status
    /// code. The name defaults to "default" and is replaced by the Content-Disposition file name
    /// when the server sends one; an exception returns null.
    /// </summary>
    private HttpClientRecivedFile ReciveResultsFile()
    {
      var url = string.Format
      (
        @"http://{0}/file/{1}/type/21", 
        host_,
        sessionId_
      );

      try
      {
        var httpResponse = httpClient_.GetAsync(url);

        if (httpResponse.Result != null && httpResponse.Result.Content != null)
        {
          var readAsByteArrayAsync = httpResponse.Result.Content.ReadAsByteArrayAsync();

          if (readAsByteArrayAsync != null)
          {

            HttpClientRecivedFile httpClientRecivedFile = new HttpClientRecivedFile();

            httpClientRecivedFile.Filename    = @"default";
            httpClientRecivedFile.BinaryData  = readAsByteArrayAsync.Result;

            if (httpResponse.Result.Content.Headers != null)
            {
              if (httpResponse.Result.Content.Headers.ContentDisposition != null)
              {
                httpClientRecivedFile.Filename = httpResponse.Result.Content.Headers.ContentDisposition.FileName;
              }
            }

            return httpClientRecivedFile;
          }
        }
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return null;
      }

      return null;
    }

    /// <summary>
    /// Works like ReciveResultsFile but reads the log URL, with "log.txt" as the default name.
    /// </summary>
    private HttpClientRecivedFile ReciveLogFile()
    {
      var url = string.Format
      (
        @"http://{0}/file/{1}/type/31", 
        host_,
        sessionId_
      );

      try
      {
        var httpResponse = httpClient_.GetAsync(url);

        if (httpResponse.Result != null && httpResponse.Result.Content != null)
        {
          var readAsByteArrayAsync = httpResponse.Result.Content.ReadAsByteArrayAsync();

          if (readAsByteArrayAsync != null)
          {

            HttpClientRecivedFile httpClientRecivedFile = new HttpClientRecivedFile();

            httpClientRecivedFile.Filename    = @"log.txt";
            httpClientRecivedFile.BinaryData  = readAsByteArrayAsync.Result;

            if (httpResponse.Result.Content.Headers != null)
            {
              if (httpResponse.Result.Content.Headers.ContentDisposition != null)
              {
                httpClientRecivedFile.Filename = httpResponse.Result.Content.Headers.ContentDisposition.FileName;
              }
            }

            return httpClientRecivedFile;
          }
        }
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return null;
      }

      return null;
    }

    /// <summary>
    /// Reads progress from a separate track request and returns (phase position, task position,
    /// "pos of total" text), or null when any part is missing.
    /// </summary>
    private Tuple<int, int, string> GetProgress()
    {
      var url = string.Format
      (
        @"http://{0}/track/{1}", 
        host_,
        sessionId_
      );

      Task<HttpResponseMessage> responseMessage = null;

      string responseString = null;

      JObject jsonResponse = null;

      JObject taskProgress = null;

      string taskProgressPosString = null;

      JObject phaseProgress = null;

      string phaseProgressPosString = null;

      JObject phase = null;

      // -1 marks a missing key. int.TryParse sets the value to 0 on failure, so a "pos" that is
      // present but not numeric becomes 0, not -1.
      int taskProgressPos = -1;

      int phaseProgressPos = -1;

      string phaseStatus = string.Empty;

      CalculationManagePanel calculationManagePanel = null;

      Exception exception = null;

      try
      {
        responseMessage = httpClient_.GetAsync(url);
        responseString = GetResponseString(responseMessage);

        // An empty body makes Parse throw, and the catch turns that into null.
        jsonResponse = JObject.Parse(responseString);

        if (jsonResponse != null)
        {
          if (jsonResponse.ContainsKey("phase") == true && jsonResponse.ContainsKey("taskProgress") == true && jsonResponse.ContainsKey("phaseProgress") == true)
          {
            taskProgress = jsonResponse.Value<JObject>("taskProgress");

            if (taskProgress != null && taskProgress.ContainsKey("pos") == true)
            {
              taskProgressPosString = taskProgress.Value<string>("pos");

              int.TryParse(taskProgressPosString, out taskProgressPos);
            }

            phaseProgress = jsonResponse.Value<JObject>("phaseProgress");

            if (phaseProgress != null && phaseProgress.ContainsKey("pos") == true)
            {
              phaseProgressPosString = phaseProgress.Value<string>("pos");

              int.TryParse(phaseProgressPosString, out phaseProgressPos);
            }

            phase = jsonResponse.Value<JObject>("phase");

            if (phase != null)
            {
              if (phase.ContainsKey("pos") == true && phase.ContainsKey("total") == true)
              {
                string totalPosString = phase.Value<string>("total");
                string posString = phase.Value<string>("pos");

                // Example: phase {"pos": 2, "total": 5} gives "2 of 5".
                phaseStatus = string.Format(@"{0} of {1}", posString, totalPosString);
              }
            }

            // Example: taskProgress pos 40, phaseProgress pos 75 and the phase above give (75, 40,
            // "2 of 5"). Without a phase "total" the text stays empty and null is returned, which
            // ends polling in RunTask.
            if (phaseProgressPos < 0 || taskProgressPos < 0 || string.IsNullOrEmpty(phaseStatus))
            {
              return null;
            }
            else
            {
              return Tuple.Create
              (
                phaseProgressPos,
                taskProgressPos,
                phaseStatus
              );
            }
          }

          // Reached only when one of the three progress keys is absent; any error text is logged
          // and null is returned.
          if (jsonResponse.ContainsKey("error"))
          {
            if (managePanel_ != null)
            {
              if (managePanel_.GetType() == typeof(CalculationManagePanel))
              {
                calculationManagePanel = managePanel_ as CalculationManagePanel;

                calculationManagePanel.GetLogControlsHolder().Print(jsonResponse.Value<string>("error"));
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        exception = ex;

        Logger logger = Logger.Instance;

        logger.Print(exception.Message);

        return null;
      }

      return null;
    }

    /// <summary>
    /// Sends the stop request with reason 1. The response is read but not examined, so the method
    /// returns true unless the request throws.
    /// </summary>
    private bool CloseSession()
    {
      var url = string.Format(@"http://{0}/stop/{1}?Reason={2}", host_, sessionId_, @"1");

      try
      {
        var httpResponse = httpClient_.GetAsync(url);

        var responseString = GetResponseString(httpResponse);

        return true;
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return false;
      }
    }

    /// <summary>
    /// Starts the uploaded session with Timeout 0; as in CloseSession, only an exception makes it
    /// return false.
    /// </summary>
    private bool StartSession()
    {
      var url = string.Format(@"http://{0}/start/{1}?Timeout={2}", host_, sessionId_, @"0");

      try
      {
        var httpResponse = httpClient_.GetAsync(url);

        var responseString = GetResponseString(httpResponse);

        return true;
      }
      catch (Exception ex)
      {
        Logger logger = Logger.Instance;

        logger.Print(ex.Message);

        return false;
      }
    }
  }
}
