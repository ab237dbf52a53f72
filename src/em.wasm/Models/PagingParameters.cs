namespace em.wasm.Models
{
    /// <summary>
    /// Parametri stranice i pretrage liste.
    /// </summary>
    public class PagingParameters
    {
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 25;
        public string SearchString { get; set; } = string.Empty;
        public Guid? ParentId { get; set; }
    }
}
