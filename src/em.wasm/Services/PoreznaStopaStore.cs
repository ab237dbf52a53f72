/*
 * Configures BaseStore for PoreznaStopaResponse entities by pointing all six endpoint URLs (list,
 * paging, detail, create, edit and remove) at the same poreznestope API path.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

namespace em.wasm.Services;

public class PoreznaStopaStore : BaseStore<PoreznaStopaResponse>, IPoreznaStopaStore
{
    public PoreznaStopaStore(IMessagingService mservice, BaseEntityService<PoreznaStopaResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        : base(mservice, baseEntityService, storageApiHttpClient)
    {
        _getListlUrl = "api/v1/poreznestope";
        _getPagingListlUrl = _getListlUrl;
        _getDetaillUrl = "api/v1/poreznestope";
        _createDetaillUrl = "api/v1/poreznestope";
        _editDetailUrl = "api/v1/poreznestope";
        _removeDetaillUrl = "api/v1/poreznestope";
    }
}
