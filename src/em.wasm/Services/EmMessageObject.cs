/*
 * User-facing message stamped with Unix seconds and a severity that defaults to Info.
 */
namespace em.wasm.Services;

public class EmMessageObject
{
    public long UnixTime { get; set; }
    public string Message { get; set; }
    public EmMessageType MessageType { get; set; } = EmMessageType.Info;
}
