/*
 * Keeps a shared list of timestamped messages and a loading-indicator flag, and raises an event
 * when either changes. Add appends a message, raises OnMessageChanged and makes sure a timer is
 * running. The timer fires every 500 ms and removes messages older than three seconds. It stops
 * once the list is empty and starts again on the next Add. LoadIndicatorStart and
 * LoadIndicatorStop set ShowLoadingIndicator and then raise OnLoadIndicatorChange from a started
 * task, so listeners are not called inline.
 */
namespace em.wasm.Services;

public class MessagingService : IMessagingService
{
    private List<EmMessageObject> messages = new();
    public List<EmMessageObject> Messages { get => messages; set => messages = value; }

    private bool timerRunning = false;
    private System.Threading.Timer? timer;
    public bool ShowLoadingIndicator { get; set; } = false;

    public event EventHandler<string> OnLoadIndicatorChange;
    private void LoadIndicatorChange(string poruka)
    {
        OnLoadIndicatorChange?.Invoke(this, poruka);
    }
    public void LoadIndicatorStart(string poruka = "")
    {
        ShowLoadingIndicator = true;

        Task.Factory.StartNew(() => this.LoadIndicatorChange(poruka));
    }
    public void LoadIndicatorStop(string poruka = "")
    {
        ShowLoadingIndicator = false;

        Task.Factory.StartNew(() => this.LoadIndicatorChange(poruka));
    }

    public event EventHandler<List<EmMessageObject>> OnMessageChanged;

    public List<EmMessageObject> Get()
    {
        return Messages;
    }

    public async Task Add(string message, EmMessageType messageType = EmMessageType.Info)
    {
        EmMessageObject messObj = new EmMessageObject() { UnixTime = DateTimeOffset.Now.ToUnixTimeSeconds(), Message = message, MessageType = messageType };

        await Task.Factory.StartNew(() =>
        {
            Messages.Add(messObj);
        });

        OnMessageChanged?.Invoke(this, Messages);

        // timerRunning stops a second Add from creating another timer while one is already
        // ticking.
        if (!timerRunning)
        {
            startTimer();
        }
    }
    public async Task Clear()
    {
        await Task.Factory.StartNew(() =>
        {
            Messages.Clear();
        });

        OnMessageChanged?.Invoke(this, Messages);

    }

    private void ClearOldMessage()
    {
        long currentUnixTime = DateTimeOffset.Now.ToUnixTimeSeconds();
        // Age limit in seconds. Example: a message stamped 100 is kept at 103, because 103 - 3 =
        // 100 is not greater than 100, and it is removed at 104, because 101 > 100.
        long messageTime = 3;

        var itemsToRemove = Messages.Where(r => currentUnixTime - messageTime > r.UnixTime);

        Messages.RemoveAll(r => itemsToRemove.Any(a => a == r));

        OnMessageChanged?.Invoke(this, Messages);

        // Keeps the timer running only while messages remain, so an idle service stops ticking.
        if (Messages.Count > 0 && !timerRunning)
        {
            startTimer(); // start if is not running
        }
        else if (Messages.Count <= 0 && timerRunning)
        {
            stopTimer(); // stop if is running
        }

    }
    private void startTimer()
    {
        timer = new System.Threading.Timer(async (stateInfo) =>
        {
            await Task.Factory.StartNew(() =>
            {
                ClearOldMessage();
            });

        }, null, 1, 500);

        timerRunning = true;
    }
    private void stopTimer()
    {
        timer?.Dispose();
        timerRunning = false;
    }
}
