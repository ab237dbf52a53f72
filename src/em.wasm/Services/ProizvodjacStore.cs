using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

namespace em.wasm.Services;

/// <summary>
/// Configures BaseStore for ProizvodjacResponse entities by setting all six endpoint URLs (list,
/// paging, detail, create, edit and remove) to the proizvodjaci API path.
/// </summary>
public class ProizvodjacStore : BaseStore<ProizvodjacResponse>, IProizvodjacStore
{
    public ProizvodjacStore(IMessagingService mservice, BaseEntityService<ProizvodjacResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        : base(mservice, baseEntityService, storageApiHttpClient)
    {
        _getListlUrl = "api/v1/proizvodjaci";
        _getPagingListlUrl = _getListlUrl;
        _getDetaillUrl = "api/v1/proizvodjaci";
        _createDetaillUrl = "api/v1/proizvodjaci";
        _editDetailUrl = "api/v1/proizvodjaci";
        _removeDetaillUrl = "api/v1/proizvodjaci";
    }
}
