/*
 * Tracks whether the drawer is open and raises OnDrawerOpened or OnDrawerClosed on each change.
 * OpenDrawer and CloseDrawer also disable or re-enable the scanner, and ToggleDrawer goes through
 * them.
 */
namespace PrilaTo.Core.Razor.Services;

public class DrawerService
{
    //is drawer opened or closed
    private bool _isOpen = false;
    private readonly IZebraService _zebraService;

    public DrawerService(IZebraService zebraService)
    {
        _zebraService = zebraService;
    }
    
    public bool IsOpen => _isOpen;

    public event Action? OnDrawerOpened;
    public event Action? OnDrawerClosed;

    //funzione per chiudere cassetto
    public void CloseDrawer()
    {
        _isOpen = false;
        _zebraService.EnableScanner();
        OnDrawerClosed?.Invoke();
    }

    public void OpenDrawer()
    {
        _isOpen = true;
        _zebraService.DisableScanner();
        OnDrawerOpened?.Invoke();
    }

    /// <summary>
    /// Sets the state and raises the matching event without touching the scanner. It fires even
    /// when the state is unchanged.
    /// </summary>
    public void SetDrawerState(bool isOpen)
    {
        _isOpen = isOpen;
        
        if (_isOpen)
        {
            OnDrawerOpened?.Invoke();
        }
        else
        {
            OnDrawerClosed?.Invoke();
        }
    }

    public void ToggleDrawer()
    {
        if (_isOpen)
        {
            CloseDrawer();
        }
        else
        {
            OpenDrawer();
        }
    }
}
