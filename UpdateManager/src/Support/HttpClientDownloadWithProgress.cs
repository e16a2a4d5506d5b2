using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UpdateManager.Support {
    /// <summary>
    /// Downloads one file, telling its progress as the bytes arrive
    /// </summary>
    public class HttpClientDownloadWithProgress : IDisposable {
        /// <summary>
        /// Progress: the file's size (0 where the server does not say), the bytes downloaded so far
        /// and their percentage.
        /// </summary>
        public delegate void ProgressChangedHandler(long totalFileSize, long totalBytesDownloaded, double progressPercentage);

        public event ProgressChangedHandler ProgressChanged;

        private readonly HttpClient _httpClient = new HttpClient();
        private readonly string _downloadUrl;
        private readonly string _destinationFilePath;

        public HttpClientDownloadWithProgress(string downloadUrl, string destinationFilePath) {
            _downloadUrl = downloadUrl;
            _destinationFilePath = destinationFilePath;
        }

        /// <summary>
        /// Streams the response into the file. A failed request leaves the file empty. Once the file
        /// is closed, Global.IS_DOWN_COMPLETED tells the form to put it in place.
        /// </summary>
        public async Task StartDownloadAsync() {
            using (FileStream file = new FileStream(_destinationFilePath, FileMode.Create, FileAccess.Write)) {
                try {
                    using (HttpResponseMessage response = await _httpClient.GetAsync(_downloadUrl, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false)) {
                        response.EnsureSuccessStatusCode();
                        long totalFileSize = response.Content.Headers.ContentLength ?? 0;
                        using (Stream content = await response.Content.ReadAsStreamAsync().ConfigureAwait(false)) {
                            byte[] buffer = new byte[8192];
                            long totalBytesDownloaded = 0;
                            int read;
                            while ((read = await content.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0) {
                                file.Write(buffer, 0, read);
                                totalBytesDownloaded += read;
                                ProgressChanged?.Invoke(totalFileSize, totalBytesDownloaded,
                                    totalFileSize > 0 ? totalBytesDownloaded * 100d / totalFileSize : 0);
                            }
                        }
                    }
                } catch (Exception) {
                    file.SetLength(0);
                }
            }
            Global.IS_DOWN_COMPLETED = true;
        }

        public void Dispose() {
            _httpClient.Dispose();
        }
    }
}
