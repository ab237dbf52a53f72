/*
 * Ties BaseStore to KatalogResponse records, giving every list, detail and change request the same
 * resource path.
 */
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Services
{
    public class KatalogStore : BaseStore<KatalogResponse>, IKatalogStore
    {
        public KatalogStore(IMessagingService mservice, BaseEntityService<KatalogResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient) : base(mservice, baseEntityService, storageApiHttpClient)
        {
            this._getListlUrl = "api/v1/katalozi";
            // GetList appends "?PageSize=500&SearchString=…", while GetPagingList adds the
            // caller's paging parameters to this same path.
            this._getPagingListlUrl = this._getListlUrl;
            this._getDetaillUrl = "api/v1/katalozi";
            this._createDetaillUrl = "api/v1/katalozi";
            this._editDetailUrl = "api/v1/katalozi";
            this._removeDetaillUrl = "api/v1/katalozi";
        }
    }
}
