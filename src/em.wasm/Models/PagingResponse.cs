/*
 * Pairs one page of items with the Metadata that describes that page.
 */
namespace em.wasm.Models
{
    public class PagingResponse<T>
    {
        public List<T> Items { get; set; }
        public Metadata MetaData { get; set; }
    }
}
