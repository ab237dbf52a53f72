using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

namespace em.wasm.Services;

public class StatusProizvodaStore : BaseStore<StatusProizvodaResponse>, IStatusProizvodaStore
{
    public StatusProizvodaStore(IMessagingService mservice, BaseEntityService<StatusProizvodaResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        : base(mservice, baseEntityService, storageApiHttpClient)
    {
        // Every operation, including paging, uses the same resource path, so one path change has
        // to be applied to all six fields.
        _getListlUrl = "api/v1/statusiproizvoda";
        // Paging reuses the plain list path rather than a separate paging endpoint here too.
        _getPagingListlUrl = _getListlUrl;
        _getDetaillUrl = "api/v1/statusiproizvoda";
        _createDetaillUrl = "api/v1/statusiproizvoda";
        _editDetailUrl = "api/v1/statusiproizvoda";
        _removeDetaillUrl = "api/v1/statusiproizvoda";
    }
}
