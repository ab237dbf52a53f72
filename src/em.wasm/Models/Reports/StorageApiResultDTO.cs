/*
 * Wrappers for storage API replies: a generic status-plus-data result, and the URL and key
 * returned for an uploaded file.
 */
namespace em.wasm.Models.Reports
{
    /// <summary>
    /// Odgovor storage API-ja.
    /// </summary>
    public class StorageApiResultDTO<T>
    {
        public bool Status { get; set; }
        public T Data { get; set; }
    }

    public class StorageAPIUploadResultDTO
    {
        public string Url { get; set; }
        public string Key { get; set; }
    }
}
