/*
 * Configures BaseStore for PorezniRazredResponse entities by pointing all six endpoint URLs (list,
 * paging, detail, create, edit and remove) at the same poreznirazredi API path.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

namespace em.wasm.Services;

public class PorezniRazredStore : BaseStore<PorezniRazredResponse>, IPorezniRazredStore
{
    public PorezniRazredStore(IMessagingService mservice, BaseEntityService<PorezniRazredResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        : base(mservice, baseEntityService, storageApiHttpClient)
    {
        _getListlUrl = "api/v1/poreznirazredi";
        _getPagingListlUrl = _getListlUrl;
        _getDetaillUrl = "api/v1/poreznirazredi";
        _createDetaillUrl = "api/v1/poreznirazredi";
        _editDetailUrl = "api/v1/poreznirazredi";
        _removeDetaillUrl = "api/v1/poreznirazredi";
    }
}
