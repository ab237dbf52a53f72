/*
 * One link of a pagination control: the constructor sets page, enabled state and text, while
 * Active stays false until set.
 */
namespace em.wasm.Models
{
    /// <summary>
    /// Jedan link u komponenti Pagination.
    /// </summary>
    public class PagingLink
    {
        public string Text { get; set; }
        public int Page { get; set; }
        public bool Enabled { get; set; }
        public bool Active { get; set; }

        public PagingLink(int page, bool enabled, string text)
        {
            Page = page;
            Enabled = enabled;
            Text = text;
        }
    }
}
