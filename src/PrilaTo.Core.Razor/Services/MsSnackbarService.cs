/*
 * Shows toast messages through an injected MudBlazor snackbar, whose shared configuration is set
 * once when the service is constructed. Every severity has a title-plus-message overload that
 * HTML-encodes both parts into a small markup block via GetFormattedString, and a plain-string
 * overload that wraps the text as MarkupString unchanged and forwards to the MarkupString
 * overload.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PrilaTo.Core.Razor.Services;

public class MsSnackbarService
{
    private readonly ISnackbar _snackbar;

    public MsSnackbarService(ISnackbar snackbar)
    {
        _snackbar = snackbar;
        // These settings are written to the snackbar's configuration object rather than per
        // message, so they apply to later messages shown through this instance; with the durations
        // in milliseconds a toast takes about 500 + 2750 + 500 = 3750 ms from appearing to gone.
        _snackbar.Configuration.SnackbarVariant = Variant.Filled;
        _snackbar.Configuration.ShowTransitionDuration = 500;
        _snackbar.Configuration.VisibleStateDuration = 2750;
        _snackbar.Configuration.HideTransitionDuration = 500;
        _snackbar.Configuration.PositionClass = "mud-snackbar-location-top-center";
        _snackbar.Configuration.BackgroundBlurred = true;
        _snackbar.Configuration.ShowCloseIcon = true;
        _snackbar.Configuration.PreventDuplicates = true;
        _snackbar.Configuration.RequireInteraction = false;
    }

    public void AddError(string title, string message)
    {
        _snackbar.Add(new MarkupString(GetFormattedString(title, message)), Severity.Error);
    }

    public void AddError(MarkupString message)
    {
        _snackbar.Add(message, Severity.Error);
    }

    /// <summary>
    /// The string is not encoded here, so any tags in it are rendered as markup, unlike the
    /// title-plus-message overloads.
    /// </summary>
    public void AddError(string message)
    {
        AddError(new MarkupString(message));
    }

    public void AddInfo(MarkupString message)
    {
        _snackbar.Add(message, Severity.Info);
    }

    public void AddInfo(string message)
    {
        AddInfo(new MarkupString(message));
    }

    public void AddSuccess(MarkupString message)
    {
        _snackbar.Add(message, Severity.Success);
    }

    public void AddSuccess(string message)
    {
        AddSuccess(new MarkupString(message));
    }

    public void AddWarning(MarkupString message)
    {
        _snackbar.Add(message, Severity.Warning);
    }

    public void AddWarning(string message)
    {
        AddWarning(new MarkupString(message));
    }

    public void AddSuccess(string title, string message)
    {
        _snackbar.Add(new MarkupString(GetFormattedString(title, message)), Severity.Success);
    }

    public void AddInfo(string title, string message)
    {
        _snackbar.Add(new MarkupString(GetFormattedString(title, message)), Severity.Info);
    }

    public void AddWarning(string title, string message)
    {
        _snackbar.Add(new MarkupString(GetFormattedString(title, message)), Severity.Warning);
    }

    /// <summary>
    /// Both parts are HTML-encoded before insertion, so a title "a&lt;b" appears literally as
    /// "a&lt;b" instead of opening a tag.
    /// </summary>
    private string GetFormattedString(string title, string message)
    {
        return $"<div class=\"gap-4 fade-in-and-scale\"><h3>{WebUtility.HtmlEncode(title)}</h3><br/><p>{WebUtility.HtmlEncode(message)}</p></div>";
    }
}
