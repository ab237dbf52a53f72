/*
 * Wraps one HTTP client in generic read, create, update and delete calls for an entity type T, and
 * turns the outcomes it handles into a BaseEntityServiceResponse rather than letting them escape.
 * Each method sends a request through the injected client's Client property and checks 401 and 404
 * first. On a success status it deserializes the JSON body. Deserialization failures and other
 * caught exceptions are mapped to their own StatusCodeString values, with fixed messages or the
 * exception message. GetPagingList also reads paging metadata from the X-Pagination response
 * header, and any status not handled explicitly ends at a closing "UnknowError" result.
 */
using System.Net;
using System.Text.Json;
using em.wasm.Models;

namespace em.wasm.Services
{
    /// <summary>
    /// T is the shape sent as the JSON body of POST and PUT and read back from single-item response
    /// bodies, while GetList and GetPagingList read a JSON array of T.
    /// </summary>
    public class BaseEntityService<T>
    {
        /// <summary>
        /// The only field and the only state; since every call goes through its Client, any
        /// configuration on that client applies to all requests made here.
        /// </summary>
        private readonly SifrarniciApiHttpClient _httpClient;

        /// <summary>
        /// Stores the given client as is, for use by every method below.
        /// </summary>
        public BaseEntityService(SifrarniciApiHttpClient httpSifarniciClient)
        {
            _httpClient = httpSifarniciClient;
        }

        /// <summary>
        /// Returns one page of items plus its paging metadata; the uri must already carry any page
        /// parameters, since nothing here adds them.
        /// </summary>
        public async Task<BaseEntityServiceResponse<PagingResponse<T>>> GetPagingList(string uri)
        {
            // Created before the try, so a uri string the request constructor rejects throws to
            // the caller instead of becoming an error result; the using disposes the request when
            // the method returns.
            using var request = new HttpRequestMessage(HttpMethod.Get, uri);

            try
            {

                // With ResponseHeadersRead, SendAsync returns once headers arrive and the body is
                // streamed afterwards, so all reading must happen before this using block disposes
                // the response.
                using (var response = await _httpClient.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {

                    // nameof gives the plain strings "Unauthorized" and "NotFound" here, which is
                    // what callers see in StatusCodeString.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = null, StatusCodeString = nameof(HttpStatusCode.Unauthorized), IsSuccess = false, Errors = new string[] { "Niste prijavljeni u aplikaciju." } };
                    }

                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {

                        return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = null, StatusCodeString = nameof(HttpStatusCode.NotFound), IsSuccess = false, Errors = new string[] { "Podatci nisu pronađeni" } };
                    }

                    // Any other non-success status, e.g. 400 or 500, skips this block, leaves the
                    // using and reaches the closing "UnknowError" result with nothing taken from
                    // the body.
                    if (response.IsSuccessStatusCode)
                    {

                        try
                        {
                            // The body is read before the header. A missing X-Pagination header
                            // makes GetValues throw InvalidOperationException, which only the
                            // outer catch handles ("Exception"), while malformed header JSON hits
                            // the JsonException catch below; only the first header value is used,
                            // and JsonSerializer's default options are case-sensitive, unlike the
                            // web defaults ReadFromJsonAsync uses, so header property names must
                            // match Metadata's members exactly.
                            var pagingResponse = new PagingResponse<T>
                            {
                                Items = await response.Content.ReadFromJsonAsync<List<T>>(),
                                MetaData = System.Text.Json.JsonSerializer.Deserialize<Metadata>(response.Headers.GetValues("X-Pagination").First())
                            };


                            // On success Errors is a one-element array holding an empty string,
                            // not an empty array, so callers must branch on IsSuccess;
                            // StatusCodeString is "OK" for any 2xx code, e.g. 200 or 206.
                            return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = pagingResponse, StatusCodeString = nameof(HttpStatusCode.OK), IsSuccess = true, Errors = new string[] { "" } };
                        }
                        catch (System.NotSupportedException) // When content type is not valid
                        {

                            return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = null, StatusCodeString = nameof(System.NotSupportedException), IsSuccess = false, Errors = new string[] { "Sadržaj nije podržan" } };

                        }
                        catch (JsonException) // Invalid JSON
                        {

                            return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = null, StatusCodeString = nameof(JsonException), IsSuccess = false, Errors = new string[] { "JSON nije ispravan" } };
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                // Catches transport failures from SendAsync and anything the inner catches let
                // through, returning the exception's Message as the single error.
                return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = null, StatusCodeString = nameof(Exception), IsSuccess = false, Errors = new string[] { ex.Message } };

            }

            //ako je došlo do ove linije onda je neka fatalna nepredivdena greška
            return new BaseEntityServiceResponse<PagingResponse<T>>() { Data = null, StatusCodeString = "UnknowError", IsSuccess = false, Errors = new string[] { "Nepoznata greška." } };
        }



        /// <summary>
        /// Same flow as GetPagingList without the header step: a success body must be a JSON array
        /// of T, and a body that is the literal null gives IsSuccess true with Data null.
        /// </summary>
        public async Task<BaseEntityServiceResponse<List<T>>> GetList(string uri)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, uri);

            try
            {

                using (var response = await _httpClient.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        return new BaseEntityServiceResponse<List<T>>() { Data = null, StatusCodeString = nameof(HttpStatusCode.Unauthorized), IsSuccess = false, Errors = new string[] { "Niste prijavljeni u aplikaciju." } };
                    }

                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {

                        return new BaseEntityServiceResponse<List<T>>() { Data = null, StatusCodeString = nameof(HttpStatusCode.NotFound), IsSuccess = false, Errors = new string[] { "Podatci nisu pronađeni" } };
                    }

                    if (response.IsSuccessStatusCode)
                    {

                        try
                        {
                            // Only NotSupportedException and JsonException from reading are mapped
                            // here; e.g. an HTML page served with status 200 and a text/html
                            // content type ends as "NotSupportedException".
                            return new BaseEntityServiceResponse<List<T>>() { Data = await response.Content.ReadFromJsonAsync<List<T>>(), StatusCodeString = nameof(HttpStatusCode.OK), IsSuccess = true, Errors = new string[] { "" } };
                        }
                        catch (System.NotSupportedException) // When content type is not valid
                        {

                            return new BaseEntityServiceResponse<List<T>>() { Data = null, StatusCodeString = nameof(System.NotSupportedException), IsSuccess = false, Errors = new string[] { "Sadržaj nije podržan" } };

                        }
                        catch (JsonException) // Invalid JSON
                        {

                            return new BaseEntityServiceResponse<List<T>>() { Data = null, StatusCodeString = nameof(JsonException), IsSuccess = false, Errors = new string[] { "JSON nije ispravan" } };
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                return new BaseEntityServiceResponse<List<T>>() { Data = null, StatusCodeString = nameof(Exception), IsSuccess = false, Errors = new string[] { ex.Message } };

            }

            //ako je došlo do ove linije onda je neka fatalna nepredivdena greška
            return new BaseEntityServiceResponse<List<T>>() { Data = null, StatusCodeString = "UnknowError", IsSuccess = false, Errors = new string[] { "Nepoznata greška." } };
        }



        /// <summary>
        /// Reads a single T by the same steps as GetList; failure results carry default(T) in Data,
        /// which is null for a reference type but e.g. 0 for an int, so Data alone cannot show
        /// failure.
        /// </summary>
        public async Task<BaseEntityServiceResponse<T>> GetOne(string uri)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, uri);

            try
            {
                using (var response = await _httpClient.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(HttpStatusCode.Unauthorized), IsSuccess = false, Errors = new string[] { "Niste prijavljeni u aplikaciju." } };

                    }

                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {

                        return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(HttpStatusCode.NotFound), IsSuccess = false, Errors = new string[] { "Podatci nisu pronađeni" } };

                    }

                    if (response.IsSuccessStatusCode)
                    {

                        try
                        {
                            // For a reference type T, a 2xx body that is JSON null yields
                            // IsSuccess true with Data null.
                            return new BaseEntityServiceResponse<T>() { Data = await response.Content.ReadFromJsonAsync<T>(), StatusCodeString = nameof(HttpStatusCode.OK), IsSuccess = true, Errors = new string[] { "" } };
                        }
                        catch (System.NotSupportedException) // When content type is not valid
                        {

                            return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(System.NotSupportedException), IsSuccess = false, Errors = new string[] { "Sadržaj nije podržan" } };

                        }
                        catch (JsonException) // Invalid JSON
                        {

                            return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(JsonException), IsSuccess = false, Errors = new string[] { "JSON nije ispravan" } };
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(Exception), IsSuccess = false, Errors = new string[] { ex.Message } };

            }

            //ako je došlo do ove linije onda je neka fatalna nepredivdena greška
            return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = "UnknowError", IsSuccess = false, Errors = new string[] { "Nepoznata greška." } };
        }


        /// <summary>
        /// Sends model as a JSON POST body and returns the body the server answers with, read as T;
        /// unlike the GET methods, the switch also handles 400 by reading the server's error list.
        /// </summary>
        public async Task<BaseEntityServiceResponse<T>> PostOne(string uri, T model)
        {
            // The request and its JSON content are built before the try, so an exception from the
            // request constructor reaches the caller directly.
            var request = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = JsonContent.Create(model)
            };

            try
            {
                // Called without ResponseHeadersRead, so the whole body is buffered before the
                // switch and any branch can still read it.
                using var postResponse = await _httpClient.Client.SendAsync(request);
                switch (postResponse.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        {
                            return new BaseEntityServiceResponse<T>()
                            {
                                Data = default,
                                StatusCodeString = nameof(HttpStatusCode.NotFound),
                                IsSuccess = false,
                                Errors = new string[] { "Podatci nisu pronađeni" }
                            };
                        }

                    case HttpStatusCode.Unauthorized:
                        {
                            return new BaseEntityServiceResponse<T>()
                            {
                                Data = default,
                                StatusCodeString = nameof(HttpStatusCode.Unauthorized),
                                IsSuccess = false,
                                Errors = new string[] { "Niste prijavljeni u aplikaciju." }
                            };
                        }

                    // Only 400 gets its body parsed: the payload is read as
                    // ControllerFailedResponse and its Errors array is handed to the caller
                    // unchanged.
                    case HttpStatusCode.BadRequest:
                        {
                            try
                            {
                                // Content-type and JSON failures in this read get the same
                                // StatusCodeString values as in the GET methods but different
                                // message text.
                                var failedResponse = await postResponse.Content.ReadFromJsonAsync<ControllerFailedResponse>();

                                // If the payload parses but has no Errors, e.g. a JSON object
                                // lacking that property, the generic BadRequest message below is
                                // used; an empty array [] is not null and is passed through as an
                                // empty Errors.
                                if (failedResponse.Errors != null)
                                {
                                    return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(HttpStatusCode.BadRequest), IsSuccess = false, Errors = failedResponse.Errors };
                                }

                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(HttpStatusCode.BadRequest),
                                    IsSuccess = false,
                                    Errors = new string[] { "BadRequest s nepoznatom detaljnijom greškom." }
                                };

                            }
                            catch (System.NotSupportedException) //When content type is not valid
                            {
                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(System.NotSupportedException),
                                    IsSuccess = false,
                                    Errors = new string[] { "The content type is not supported." }
                                };

                            }
                            catch (JsonException) // Invalid JSON
                            {
                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(JsonException),
                                    IsSuccess = false,
                                    Errors = new string[] { "Invalid JSON." }
                                };
                            }
                            catch (Exception) //client RESPONSE Exception koji nemamo pojma kako se može riješiti
                            {
                                // Catches anything else thrown in this block, e.g. when the body
                                // is JSON null so failedResponse is null; StatusCodeString stays
                                // "BadRequest" and the exception text is dropped.
                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(HttpStatusCode.BadRequest),
                                    IsSuccess = false,
                                    Errors = new string[] { "BadRequest pa Exception ex" }
                                };

                            }

                        }

                    default:
                        {
                            // Every status other than 404, 401 and 400 comes here; a 2xx status
                            // reads the body as T, anything else falls to break.
                            if (postResponse.IsSuccessStatusCode)
                            {
                                // This read sits outside any inner try, so a non-JSON content type
                                // or malformed body on success reaches the outer catch and is
                                // reported as "Exception" with the serializer's message, not as
                                // "NotSupportedException" or "JsonException" as in GetOne.
                                var result = await postResponse.Content.ReadFromJsonAsync<T>();

                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = result,
                                    StatusCodeString = nameof(HttpStatusCode.OK),
                                    IsSuccess = true,
                                    Errors = new string[] { "" }
                                };
                            }

                            // Leaving the switch here, e.g. on 409 or 500, ends at the closing
                            // "UnknowError" result after the try.
                            break;
                        }

                }



            }

            catch (Exception ex)
            {
                return new BaseEntityServiceResponse<T>()
                {
                    Data = default,
                    StatusCodeString = nameof(Exception),
                    IsSuccess = false,
                    Errors = new string[] { ex.Message }
                };
            }

            //ako je došlo do ove linije onda je neka fatalna nepredivdena greška
            return new BaseEntityServiceResponse<T>()
            {
                Data = default,
                StatusCodeString = "UnknowError",
                IsSuccess = false,
                Errors = new string[] { "Nepoznata greška." }
            };
        }

        /// <summary>
        /// Same flow as PostOne with a PUT request: the server's returned entity is read as T on a
        /// 2xx status, and 400 payloads are unpacked the same way.
        /// </summary>
        public async Task<BaseEntityServiceResponse<T>> PutOne(string uri, T model)
        {
            var request = new HttpRequestMessage(HttpMethod.Put, uri)
            {
                Content = JsonContent.Create(model)
            };

            try
            {
                // Buffered as in PostOne, so the BadRequest branch can still read the error
                // payload after the status check.
                using var postResponse = await _httpClient.Client.SendAsync(request);
                switch (postResponse.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        {
                            return new BaseEntityServiceResponse<T>()
                            {
                                Data = default,
                                StatusCodeString = nameof(HttpStatusCode.NotFound),
                                IsSuccess = false,
                                Errors = new string[] { "Podatci nisu pronađeni" }
                            };
                        }

                    case HttpStatusCode.Unauthorized:
                        {
                            return new BaseEntityServiceResponse<T>()
                            {
                                Data = default,
                                StatusCodeString = nameof(HttpStatusCode.Unauthorized),
                                IsSuccess = false,
                                Errors = new string[] { "Niste prijavljeni u aplikaciju." }
                            };
                        }

                    // Handled exactly as in PostOne, including the "BadRequest" tag for unexpected
                    // exceptions while reading the payload.
                    case HttpStatusCode.BadRequest:
                        {
                            try
                            {
                                var failedResponse = await postResponse.Content.ReadFromJsonAsync<ControllerFailedResponse>();

                                if (failedResponse.Errors != null)
                                {
                                    return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(HttpStatusCode.BadRequest), IsSuccess = false, Errors = failedResponse.Errors };
                                }

                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(HttpStatusCode.BadRequest),
                                    IsSuccess = false,
                                    Errors = new string[] { "BadRequest s nepoznatom detaljnijom greškom." }
                                };

                            }
                            catch (System.NotSupportedException) //When content type is not valid
                            {
                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(System.NotSupportedException),
                                    IsSuccess = false,
                                    Errors = new string[] { "The content type is not supported." }
                                };

                            }
                            catch (JsonException) // Invalid JSON
                            {
                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(JsonException),
                                    IsSuccess = false,
                                    Errors = new string[] { "Invalid JSON." }
                                };
                            }
                            catch (Exception) //client RESPONSE Exception koji nemamo pojma kako se može riješiti
                            {
                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = default,
                                    StatusCodeString = nameof(HttpStatusCode.BadRequest),
                                    IsSuccess = false,
                                    Errors = new string[] { "BadRequest pa Exception ex" }
                                };

                            }

                        }

                    default:
                        {
                            // As in PostOne, a failure reading the success body bypasses the
                            // 400-branch catches and ends in the outer catch below.
                            if (postResponse.IsSuccessStatusCode)
                            {
                                var result = await postResponse.Content.ReadFromJsonAsync<T>();

                                return new BaseEntityServiceResponse<T>()
                                {
                                    Data = result,
                                    StatusCodeString = nameof(HttpStatusCode.OK),
                                    IsSuccess = true,
                                    Errors = new string[] { "" }
                                };
                            }

                            // Non-2xx statuses other than 400, 401 and 404 end here and produce
                            // "UnknowError".
                            break;
                        }

                }



            }

            catch (Exception ex)
            {
                // Transport failures and success-body read failures both end here, with the
                // exception message as the only error.
                return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = nameof(Exception), IsSuccess = false, Errors = new string[] { ex.Message } };
            }

            //ako je došlo do ove linije onda je neka fatalna nepredivdena greška
            return new BaseEntityServiceResponse<T>() { Data = default, StatusCodeString = "UnknowError", IsSuccess = false, Errors = new string[] { "Nepoznata greška." } };
        }

        /// <summary>
        /// Sends a DELETE to uri and reports the outcome as a bool in Data: true only on a 2xx
        /// status, false on every other path; no response body is read, including for 400.
        /// </summary>
        public async Task<BaseEntityServiceResponse<bool>> DeleteOne(string uri, T model)
        {

            try
            {
                // DeleteAsync builds the request from the uri string itself, inside the try, so an
                // exception it raises is reported as "Exception" rather than thrown to the caller.
                using var postResponse = await _httpClient.Client.DeleteAsync($"{uri}");
                switch (postResponse.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        {
                            return new BaseEntityServiceResponse<bool>() { Data = false, StatusCodeString = nameof(HttpStatusCode.NotFound), IsSuccess = false, Errors = new string[] { "Podatci nisu pronađeni" } };
                        }

                    case HttpStatusCode.Unauthorized:
                        {
                            return new BaseEntityServiceResponse<bool>() { Data = false, StatusCodeString = nameof(HttpStatusCode.Unauthorized), IsSuccess = false, Errors = new string[] { "Niste prijavljeni u aplikaciju." } };
                        }

                    default:
                        {
                            // Any 2xx, e.g. 200 or 204 No Content, counts as success with
                            // StatusCodeString "OK".
                            if (postResponse.IsSuccessStatusCode)
                            {
                                return new BaseEntityServiceResponse<bool>() { Data = true, StatusCodeString = nameof(HttpStatusCode.OK), IsSuccess = true, Errors = new string[] { "" } };
                            }

                            // Statuses such as 400, 409 or 500 have no case of their own and end
                            // at the closing "UnknowError" result with Data false.
                            break;
                        }

                }



            }

            catch (Exception ex)
            {
                // Data is false here as on every other failure path, so Data true appears only
                // together with IsSuccess true.
                return new BaseEntityServiceResponse<bool>() { Data = false, StatusCodeString = nameof(Exception), IsSuccess = false, Errors = new string[] { ex.Message } };
            }

            //ako je došlo do ove linije onda je neka fatalna nepredivdena greška
            return new BaseEntityServiceResponse<bool>() { Data = false, StatusCodeString = "UnknowError", IsSuccess = false, Errors = new string[] { "Nepoznata greška." } };
        }


    }
}
