/*
 * Ties the shared BaseStore store logic to GrupaResponse records, with all six endpoint URLs set
 * to the same resource path.
 */
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Services
{
    public class GrupaStore : BaseStore<GrupaResponse>, IGrupaStore
    {
        public GrupaStore(IMessagingService mservice, BaseEntityService<GrupaResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient) : base(mservice, baseEntityService, storageApiHttpClient)
        {
            this._getListlUrl = "api/v1/grupe";
            // Both list fetches hit one endpoint, and GetPagingList adds pageNumber, pageSize,
            // searchString and parentId.
            this._getPagingListlUrl = this._getListlUrl;
            this._getDetaillUrl = "api/v1/grupe";
            this._createDetaillUrl = "api/v1/grupe";
            this._editDetailUrl = "api/v1/grupe";
            this._removeDetaillUrl = "api/v1/grupe";
        }
    }
}
