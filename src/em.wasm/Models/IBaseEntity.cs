/*
 * Common contract giving each entity a Guid Id, which IBaseStore<T> requires.
 */
namespace em.wasm.Models
{
    public interface IBaseEntity
    {
        Guid Id { get; set; }
    }
}
