/*
 * Store for products that sets every endpoint to the proizvodi API path. Its own create method
 * posts the entity without the loading indicator. On success it places the result both at the top
 * of the cached list and in detail, and raises both change notifications. On failure it reports
 * the errors.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

namespace em.wasm.Services;

public class ProizvodStore : BaseStore<ProizvodResponse>, IProizvodStore
{
    public ProizvodStore(IMessagingService mservice, BaseEntityService<ProizvodResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        : base(mservice, baseEntityService, storageApiHttpClient)
    {
        _getListlUrl = "api/v1/proizvodi";
        _getPagingListlUrl = _getListlUrl;
        _getDetaillUrl = "api/v1/proizvodi";
        _createDetaillUrl = "api/v1/proizvodi";
        _editDetailUrl = "api/v1/proizvodi";
        _removeDetaillUrl = "api/v1/proizvodi";
    }

    public async Task<ProizvodResponse?> CreateProizvodAsync(ProizvodResponse entitet)
    {
        var urlString = _createDetaillUrl ?? "";

        BaseEntityServiceResponse<ProizvodResponse> clientResponseResult = await _baseEntityService.PostOne(urlString, entitet);

        if (clientResponseResult.IsSuccess)
        {
            // Unlike the base product store, there is no lookup by Id here: the result is always
            // inserted at index 0.
            list.Insert(0, clientResponseResult.Data);
            ListStateChanged();
            detail = clientResponseResult.Data;
            DetailStateChanged();

            return clientResponseResult.Data;
        }

        // Errors are joined with " | " and shown as one error message. No success message is shown
        // on this path.
        await _messageServices.Add(string.Join(" | ", clientResponseResult.Errors), EmMessageType.Error);

        return clientResponseResult.Data;
    }
}
