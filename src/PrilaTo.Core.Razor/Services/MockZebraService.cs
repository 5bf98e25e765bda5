/*
 * Implements the Zebra scanner interface without touching any device. Each command method only
 * raises its matching On...Command event and changes no state. Status changes come in from outside
 * through ScannerStatusChanged, which stores the status behind the status flags and then raises
 * OnScannerStatusChanged. BarcodeReceived wraps a raw string in an MsBarcodeDto marked as found
 * and raises OnBarcodeReceived, without parsing it.
 */
using PrilaTo.Core.Razor.Zebra;

using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Razor.Services;

public class MockZebraService : IZebraService
{
    #region Commands
    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does nothing
    /// instead of failing.
    /// </summary>
    public event Action? OnEnableScannerCommand = () => { };
    public event Action? OnDisableScannerCommand = () => { };
    public event Action? OnToggleScannerCommand = () => { };
    public event Action? OnStartScannerCommand = () => { };
    public event Action? OnStopScannerCommand = () => { };
    
    public event Action? OnToggleRfidCommand = () => { };
    public event Action? OnStartRfidCommand = () => { };
    public event Action? OnStopRfidCommand = () => { };
    #endregion

    #region Properties
    /// <summary>
    /// Starts as Disconnected until ScannerStatusChanged is called. The five flags below each
    /// compare this one value, so at most one of them is true.
    /// </summary>
    private ZebraScannerStatus _currentScannerStatus = ZebraScannerStatus.Disconnected;
    public ZebraScannerStatus CurrentScannerStatus => _currentScannerStatus;
    public bool Waiting => _currentScannerStatus == ZebraScannerStatus.Waiting;
    public bool Scanning => _currentScannerStatus == ZebraScannerStatus.Scanning;
    public bool Disabled => _currentScannerStatus == ZebraScannerStatus.Disabled;
    public bool Connected => _currentScannerStatus == ZebraScannerStatus.Connected;
    public bool Disconnected => _currentScannerStatus == ZebraScannerStatus.Disconnected;
    #endregion
    
    #region Events
    public event Action<MsBarcodeDto> OnBarcodeReceived = _ => { };
    public event Action<string>? OnRawReceived;
    public event Action<ZebraScannerStatus> OnScannerStatusChanged = _ => { };
    #endregion


    /// <summary>
    /// Awaits nothing, so it runs synchronously and returns a completed task once the handlers have
    /// returned.
    /// </summary>
    public async Task BarcodeReceived(string barcode)
    {
        var args = new MsBarcodeDto()
        {
            Value = barcode,
            Found = true
        };
        OnBarcodeReceived?.Invoke(args);
    }

    public void ScannerStatusChanged(ZebraScannerStatus status)
    {
        // Stored before the event is raised, so handlers that read CurrentScannerStatus or the
        // flags already see the new value.
        _currentScannerStatus = status;
        OnScannerStatusChanged?.Invoke(status);
    }
    
    public void EnableScanner()
    {
        OnEnableScannerCommand?.Invoke();
    }

    public void DisableScanner()
    {
        OnDisableScannerCommand?.Invoke();
    }

    public void ToggleScanner()
    {
        OnToggleScannerCommand?.Invoke();
    }

    public void StartScanner()
    {
        OnStartScannerCommand?.Invoke();
    }

    public void StopScanner()
    {
        OnStopScannerCommand?.Invoke();
    }

    public void ToggleRfid()
    {
        OnToggleRfidCommand?.Invoke();
    }

    public void StartRfid()
    {
        OnStartRfidCommand?.Invoke();
    }

    public void StopRfid()
    {
        OnStopRfidCommand?.Invoke();
    }
}
