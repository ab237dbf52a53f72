/*
 * Contract for user messages and the loading indicator; MainLayout re-renders on both events and
 * reads Messages and ShowLoadingIndicator while rendering.
 */
namespace em.wasm.Services;

/// <summary>
/// MainLayout turns Error, Warning and Success into matching alerts; Info and any other value
/// become an info alert.
/// </summary>
public enum EmMessageType { Info, Success, Warning, Error }

/// <summary>
/// Poruke korisniku i indikator učitavanja koje prikazuje layout.
/// </summary>
public interface IMessagingService
{
    List<EmMessageObject> Messages { get; set; }
    bool ShowLoadingIndicator { get; set; }
    event EventHandler<string> OnLoadIndicatorChange;
    event EventHandler<List<EmMessageObject>> OnMessageChanged;
    void LoadIndicatorStart(string poruka = "");
    void LoadIndicatorStop(string poruka = "");
    List<EmMessageObject> Get();
    Task Add(string message, EmMessageType messageType = EmMessageType.Info);
    Task Clear();
}
