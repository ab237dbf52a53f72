namespace em.wasm.Models
{
    /// <summary>
    /// Metapodaci stranice liste, API ih šalje u zaglavlju X-Pagination.
    /// </summary>
    public class Metadata
    {
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public int PageSize { get; set; }
        public int TotalCount { get; set; }

        public bool HasPrevious => CurrentPage > 1;
        public bool HasNext => CurrentPage < TotalPages;
    }
}
