/*
 * Envelopes for service results: a success flag that defaults to true, the payload, status text
 * and errors, plus an error-only failure body.
 */
namespace em.wasm.Services;

public class BaseEntityServiceResponse<T>
{
    public bool IsSuccess { get; set; } = true;
    public T Data { get; set; }
    public string StatusCodeString { get; set; }
    public IEnumerable<string> Errors { get; set; }
}
public class ControllerFailedResponse
{
    public IEnumerable<string> Errors { get; set; }
}
