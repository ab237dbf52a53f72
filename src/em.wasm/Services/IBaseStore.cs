/*
 * Common contract for entity stores: each holds the current list, detail and paging metadata,
 * loads and changes entities asynchronously, and raises events when list, detail or loading state
 * changes.
 */
using em.wasm.Models;

namespace em.wasm.Services
{
    public interface IBaseStore<T> where T : IBaseEntity
    {
        event Action OnListStateChanged;
        event Action OnDetailStateChanged;
        event EventHandler<LoadingStoreIndicatorData> OnStoreLoadingIndicatorChanged;
        List<T> list { get; set; }
        T detail { get; set; }
        Metadata metaData { get; set; }
        Task<List<T>> GetList(string searchString);
        Task GetPagingList(PagingParameters pagingParameters);
        Task<T> GetDetailById(Guid id);
        Task<T> EditDetailAsync(T entitet);
        Task<T> CreateDetailAsync(T entitet);
        Task<bool> RemoveDetailAsync(T entitet);
        bool CleanStoreVariables();
    }
}
