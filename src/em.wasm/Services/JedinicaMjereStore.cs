/*
 * Ties BaseStore to JedinicaMjereResponse records, setting all its endpoint URLs once the base
 * constructor has prepared the empty list and detail.
 */
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Services
{
    public class JedinicaMjereStore : BaseStore<JedinicaMjereResponse>, IJedinicaMjereStore
    {
        public JedinicaMjereStore(IMessagingService mservice, BaseEntityService<JedinicaMjereResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient) : base(mservice, baseEntityService, storageApiHttpClient)
        {
            this._getListlUrl = "api/v1/jedinicemjera";
            this._getPagingListlUrl = this._getListlUrl;
            // Detail, edit and remove share this path because BaseStore appends "/{id}", e.g.
            // "api/v1/jedinicemjera/{id}"; create posts to the bare path.
            this._getDetaillUrl = "api/v1/jedinicemjera";
            this._createDetaillUrl = "api/v1/jedinicemjera";
            this._editDetailUrl = "api/v1/jedinicemjera";
            this._removeDetaillUrl = "api/v1/jedinicemjera";
        }
    }
}
