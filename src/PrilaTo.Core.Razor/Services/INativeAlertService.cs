/*
 * Declares an awaitable alert with a title, message and cancel text.
 */
namespace PrilaTo.Core.Razor.Services;

public interface INativeAlertService
{
    Task ShowAlertAsync(string title, string message, string cancel);
}
