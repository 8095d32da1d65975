using AntiBrowserSpy.Commons;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace AntiBrowserSpy.Service
{
    public static class HttpClientProvider
    {
        /// <summary>
        /// Makes up to 5 attempts. Between attempts it waits 1.5^(i+1) seconds: 1.5, 2.25, 3.375
        /// and about 5.06 seconds, roughly 12.2 seconds in total, with no wait after the last
        /// attempt. A 400 response or an ArgumentNullException ends the loop at once, and a
        /// cancellation, such as the client's timeout, ends it with its exception. Other exceptions
        /// are swallowed, so after the last attempt the caller gets a response or null rather than
        /// an exception.
        /// </summary>
        private class RetryHandler : DelegatingHandler
        {
            private const int _maxRetries = 5;
            private const double _waitBase = 1.5;

            public RetryHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
            {
            }

            protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                HttpResponseMessage response = null;

                for (int i = 0; i < _maxRetries; i++)
                {
                    try
                    {
                        response = await base.SendAsync(request, cancellationToken);
                        if (response.IsSuccessStatusCode)
                        {
                            return response;
                        }
                        else if (response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            // no retry on BadRequest
                            break;
                        }
                    }
                    catch(ArgumentNullException)
                    {
                        // no retry when argument exception
                        break;
                    }
                    catch (Exception) when (!cancellationToken.IsCancellationRequested)
                    {
                        // eat any exception
                    }

                    // delay
                    if (i < _maxRetries - 1)
                    {
                        // A failed response is disposed before the next attempt replaces it.
                        response?.Dispose();
                        response = null;
                        await Task.Delay(TimeSpan.FromSeconds(Math.Pow(_waitBase, i + 1)), cancellationToken);
                    }
                }

                return response;
            }
        }

        private static HttpClient _httpClient;

        /// <summary>
        /// Created on first call and reused by every caller afterwards, with a 10 second timeout.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            if (_httpClient == null)
            {
                _httpClient = new HttpClient(new RetryHandler(new HttpClientHandler()));
                _httpClient.Timeout = TimeSpan.FromSeconds(10);
            }

            return _httpClient;
        }
    }
}
