/*
 * Lists the scanner states reported through IZebraService's OnScannerStatusChanged event.
 */
namespace PrilaTo.Core.Razor.Zebra;
public enum ZebraScannerStatus
{
     Waiting,
      
     Scanning,
      
     Disabled,
      
     Connected,
      
     Disconnected
      
}
