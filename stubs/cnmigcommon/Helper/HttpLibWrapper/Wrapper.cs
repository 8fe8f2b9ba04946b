// Stand-in for the host's HTTP library: downloads over the framework's HTTP classes.
using System;
using System.IO;
using System.Net;

namespace Selnevel.VeinApp.Helper.HttpLibWrapper
{
    /// <summary>
    /// Results of the HTTP library.
    /// </summary>
    public enum EppHttpErrorCD
    {
        Success,
        Cancel,
        HttpError,
        ConnectError,
        Timeout,
    }

    /// <summary>
    /// HTTP methods.
    /// </summary>
    public enum HttpLibMethod
    {
        Invalid,
        Get,
    }

    /// <summary>
    /// The status of a finished request.
    /// </summary>
    public class EppHttpStatus
    {
        /// <summary>
        /// The HTTP status code; 0 when no answer came.
        /// </summary>
        public int StatusCode { get; set; }
    }

    /// <summary>
    /// Timeouts in milliseconds; 0 means none.
    /// </summary>
    public class EppHttpTimeout
    {
        /// <summary>
        /// The timeouts.
        /// </summary>
        public EppHttpTimeout(uint connectTimeout, uint receiveTimeout, uint sendTimeout)
        {
            this.ConnectTimeout = connectTimeout;
            this.ReceiveTimeout = receiveTimeout;
            this.SendTimeout = sendTimeout;
        }

        /// <summary>
        /// Until the answer starts.
        /// </summary>
        public uint ConnectTimeout { get; private set; }

        /// <summary>
        /// For each read of the answer.
        /// </summary>
        public uint ReceiveTimeout { get; private set; }

        /// <summary>
        /// For sending the request.
        /// </summary>
        public uint SendTimeout { get; private set; }
    }

    /// <summary>
    /// Downloads one resource at a time; HttpCancelDownload may come from another thread.
    /// </summary>
    public class Wrapper : IDisposable
    {
        /// <summary>
        /// The user agent.
        /// </summary>
        private readonly string userAgent;

        /// <summary>
        /// The timeouts.
        /// </summary>
        private readonly EppHttpTimeout timeout;

        /// <summary>
        /// Guards request and canceled.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// The request under way.
        /// </summary>
        private HttpWebRequest request;

        /// <summary>
        /// True after a cancel.
        /// </summary>
        private bool canceled;

        /// <summary>
        /// A wrapper with a user agent and timeouts.
        /// </summary>
        public Wrapper(string userAgent, EppHttpTimeout timeout)
        {
            this.userAgent = userAgent;
            this.timeout = timeout;
        }

        /// <summary>
        /// Downloads a URL with GET into a memory stream.
        /// </summary>
        public EppHttpErrorCD HttpDownload(string url, ref EppHttpStatus status, out MemoryStream body, out HttpLibMethod method)
        {
            body = null;
            method = HttpLibMethod.Get;
            status = new EppHttpStatus();
            HttpWebRequest current;
            lock (this.sync)
            {
                if (this.canceled)
                {
                    return EppHttpErrorCD.Cancel;
                }
                this.request = (HttpWebRequest)WebRequest.Create(url);
                this.request.UserAgent = this.userAgent;
                this.request.Timeout = ToTimeout(this.timeout.ConnectTimeout);
                this.request.ReadWriteTimeout = ToTimeout(this.timeout.ReceiveTimeout);
                current = this.request;
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)current.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    status.StatusCode = (int)response.StatusCode;
                    MemoryStream memory = new MemoryStream();
                    stream.CopyTo(memory);
                    memory.Position = 0;
                    body = memory;
                    return EppHttpErrorCD.Success;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                status.StatusCode = response == null ? 0 : (int)response.StatusCode;
                lock (this.sync)
                {
                    if (this.canceled)
                    {
                        return EppHttpErrorCD.Cancel;
                    }
                }
                return response != null ? EppHttpErrorCD.HttpError : ex.Status == WebExceptionStatus.Timeout ? EppHttpErrorCD.Timeout : EppHttpErrorCD.ConnectError;
            }
            catch (IOException)
            {
                lock (this.sync)
                {
                    return this.canceled ? EppHttpErrorCD.Cancel : EppHttpErrorCD.ConnectError;
                }
            }
            finally
            {
                lock (this.sync)
                {
                    this.request = null;
                }
            }
        }

        /// <summary>
        /// Stops the download under way, or the next one.
        /// </summary>
        public void HttpCancelDownload()
        {
            lock (this.sync)
            {
                this.canceled = true;
                if (this.request != null)
                {
                    this.request.Abort();
                }
            }
        }

        /// <summary>
        /// Stops any download.
        /// </summary>
        public void Dispose()
        {
            this.HttpCancelDownload();
        }

        /// <summary>
        /// A timeout in ms for the framework; 0 means none.
        /// </summary>
        private static int ToTimeout(uint milliseconds)
        {
            return milliseconds == 0 ? System.Threading.Timeout.Infinite : (int)Math.Min(milliseconds, int.MaxValue);
        }
    }
}
