/*
 * Declares a scanner service contract. Raw strings, MsBarcodeDto barcodes and ZebraScannerStatus
 * changes arrive as events. Scanner and RFID commands exist both as events and as methods. The
 * current status and status flags are readable as properties.
 */
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Zebra;

namespace PrilaTo.Core.Razor.Services;

public interface IZebraService
{
    event Action<string>? OnRawReceived;
    event Action<MsBarcodeDto>? OnBarcodeReceived;

    /// <summary>
    /// Triggered when the scanner changes status
    /// See: <see cref="ZebraScannerStatus"/>.
    /// </summary>
    event Action<ZebraScannerStatus>? OnScannerStatusChanged;
    
    /// <summary>
    /// Command events carry no data; subscribers learn only which command was raised.
    /// </summary>
    event Action? OnEnableScannerCommand;
    event Action? OnDisableScannerCommand;
    event Action? OnToggleScannerCommand;
    event Action? OnStartScannerCommand;
    event Action? OnStopScannerCommand;
    
    event Action? OnToggleRfidCommand;
    event Action? OnStartRfidCommand;
    event Action? OnStopRfidCommand;
    
    /// <summary>
    /// This is the only member returning a Task; every other command and notification method is
    /// synchronous.
    /// </summary>
    Task BarcodeReceived(string barcode);
    void ScannerStatusChanged(ZebraScannerStatus status);
    
    void EnableScanner();
    void DisableScanner();
    void ToggleScanner();
    void StartScanner();
    void StopScanner();
    
    void ToggleRfid();
    void StartRfid();
    void StopRfid();
     
    ZebraScannerStatus CurrentScannerStatus { get; }
     
    bool Waiting { get; }
    
    bool Disabled { get; }
    
    bool Scanning { get; }
    
    bool Connected { get; }
    
    bool Disconnected { get; }
}
