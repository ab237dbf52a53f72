/*
 * Ties the shared BaseStore fetching, editing, creating and deleting to CjenikResponse records,
 * pointing every endpoint at one resource path.
 */
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Services
{
    public class CjenikStore : BaseStore<CjenikResponse>, ICjenikStore
    {
        public CjenikStore(IMessagingService mservice, BaseEntityService<CjenikResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient) : base(mservice, baseEntityService, storageApiHttpClient)
        {
            this._getListlUrl = "api/v1/cjenici";
            // Paging reuses the list path, so GetList and GetPagingList differ only in the query
            // string each appends.
            this._getPagingListlUrl = this._getListlUrl;
            this._getDetaillUrl = "api/v1/cjenici";
            this._createDetaillUrl = "api/v1/cjenici";
            this._editDetailUrl = "api/v1/cjenici";
            this._removeDetaillUrl = "api/v1/cjenici";
        }
    }
}
