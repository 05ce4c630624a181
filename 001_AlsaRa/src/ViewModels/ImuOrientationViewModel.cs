/*
 * Exposes four commands that each send one fixed message through the injected ICommunicator, plus
 * two bindable properties. Each command is created on first read and then reused from its field. A
 * command runs its handler, which awaits a private send method. That method passes a StringTable
 * entry to SendAsync. The communicator given to the constructor is the only state the commands
 * share.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using System.Threading.Tasks;

public sealed class ImuOrientationViewModel : ObservableObject
{
    private readonly ICommunicator communicator;

    private RelayCommand horizontalCmd;

    private string imuZero;

    private RelayCommand imuZeroCmd;

    private RelayCommand resetImuCmd;

    private RelayCommand verticalCmd;

    /// <summary>
    /// Starts true, so bindings see the horizontal state until something sets it.
    /// </summary>
    private bool isHorizontalOrientation = true;

    public RelayCommand HorizontalCmd => horizontalCmd ?? (horizontalCmd = new RelayCommand(OnHorizontal));

    public string IMUZero
    {
        get
        {
            return imuZero;
        }
        set
        {
            // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
            // from the current one.
            Set(StringTable.Get(-126130472), ref imuZero, value);
        }
    }

    public RelayCommand IMUZeroCmd => imuZeroCmd ?? (imuZeroCmd = new RelayCommand(OnImuZero));

    public bool IsHorizontalOrientation
    {
        get
        {
            return isHorizontalOrientation;
        }
        set
        {
            Set(StringTable.Get(-126130474), ref isHorizontalOrientation, value);
        }
    }

    public RelayCommand ResetIMUCmd => resetImuCmd ?? (resetImuCmd = new RelayCommand(OnResetImu));

    public RelayCommand VerticalCmd => verticalCmd ?? (verticalCmd = new RelayCommand(OnVertical));

    public ImuOrientationViewModel(ICommunicator communicator)
    {
        this.communicator = communicator;
    }

    /// <summary>
    /// The handler is async void, so the command returns at the first await while the send
    /// continues.
    /// </summary>
    internal async void OnHorizontal()
    {
        await SendHorizontalAsync();
    }

    internal async void OnImuZero()
    {
        await SendImuZeroAsync();
    }

    internal async void OnResetImu()
    {
        await SendResetImuAsync();
    }

    internal async void OnVertical()
    {
        await SendVerticalAsync();
    }

    private async Task SendHorizontalAsync()
    {
        await communicator.SendAsync(StringTable.Get(-126150338));
    }

    private async Task SendVerticalAsync()
    {
        await communicator.SendAsync(StringTable.Get(-126150286));
    }

    private async Task SendResetImuAsync()
    {
        await communicator.SendAsync(StringTable.Get(-126150370));
    }

    private async Task SendImuZeroAsync()
    {
        await communicator.SendAsync(StringTable.Get(-126150385));
    }
}
