/*
 * Store for base products built on BaseStore. Every endpoint (list, paging, detail, create, edit
 * and remove) points to one API path. CreateOsnovniProizvodAsync posts the entity and shows the
 * loading indicator for the length of the request. On success it merges the returned entity into
 * the cached list, notifies list listeners and shows a confirmation. On failure it shows the
 * joined errors.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using System.Net.Http.Json;

namespace em.wasm.Services;

public class OsnovniProizvodStore : BaseStore<OsnovniProizvodResponse>, IOsnovniProizvodStore
{
    public OsnovniProizvodStore(IMessagingService mservice, BaseEntityService<OsnovniProizvodResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        : base(mservice, baseEntityService, storageApiHttpClient)
    {
        _getListlUrl = "api/v1/osnovniproizvodi";
        _getPagingListlUrl = _getListlUrl;
        _getDetaillUrl = "api/v1/osnovniproizvodi";
        _createDetaillUrl = "api/v1/osnovniproizvodi";
        _editDetailUrl = "api/v1/osnovniproizvodi";
        _removeDetaillUrl = "api/v1/osnovniproizvodi";
    }

    public async Task<OsnovniProizvodResponse?> CreateOsnovniProizvodAsync(OsnovniProizvodResponse entitet)
    {
        // A null create URL falls back to an empty string, so the post goes to the client's base
        // address.
        var urlString = _createDetaillUrl ?? "";

        _messageServices.LoadIndicatorStart("");

        BaseEntityServiceResponse<OsnovniProizvodResponse> clientResponseResult = await _baseEntityService.PostOne(urlString, entitet);

        _messageServices.LoadIndicatorStop("");

        if (clientResponseResult.IsSuccess)
        {
            // Matches by Id. A new Id is inserted at the top of the list, and an Id already in the
            // list replaces its entry in place, so a repeated save does not add a duplicate.
            var index = list.FindIndex(ind => ind.Id.Equals(clientResponseResult.Data.Id));

            if (index == -1)
            {
                list.Insert(0, clientResponseResult.Data);
            }
            else
            {
                list[index] = clientResponseResult.Data;
            }
            ListStateChanged();

            await _messageServices.Add("Podatak je spremljen.", EmMessageType.Info);
            return clientResponseResult.Data;
        }

        // Errors are comma-joined into one error message. The response's Data is still returned to
        // the caller.
        await _messageServices.Add(string.Join(",", clientResponseResult.Errors), EmMessageType.Error);

        return clientResponseResult.Data;
    }
}
