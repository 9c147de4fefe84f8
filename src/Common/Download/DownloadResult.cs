namespace Common.Download
{
    /// <summary>
    /// The bytes fetched from a url, or the error that stopped the fetch.
    /// </summary>
    public class DownloadResult
    {
        public string Url { get; set; }
        public byte[] Bytes { get; set; }
        public string Error { get; set; }
        public bool IsSuccess { get { return Error == null; } }
    }
}
