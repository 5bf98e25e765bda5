/*
 * Renders a button that shows the customer's initials in an avatar, plus a popover account panel
 * that opens and closes with that button. The click flips the private _open flag, and the popover
 * reads that flag as its Open parameter on the next render. The panel shows the logged-in user's
 * display name, a logout button, the cloud customer's name and its API key. All of these values
 * are read from the injected services while the tree is built, so they reflect service state as of
 * the latest render. The avatar text comes from GetInitials, which falls back to "U" when no
 * customer name is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Layouts.Components.AppBar;
public partial class AppBarAccountButton : ComponentBase
{
    #region Fields
    /// <summary>
    /// Steuert, ob das Konto-Dropdown-Menü geöffnet ist
    /// </summary>
    private bool _open;
    #endregion
    #region Dependency injection
    /// <summary>
    /// Dienst zur Verwaltung der Anmeldeinformationen
    /// </summary>
    [Inject] private LoginService LoginService { get; set; } = default!;
    /// <summary>
    /// Dienst zur Verwaltung der Cloud-Kundendaten
    /// </summary>
    [Inject] private CloudCustomerService CloudCustomerService { get; set; } = default!;
    /// <summary>
    /// Dienst für die Navigation in der Anwendung
    /// </summary>
    [Inject] private NavigationService NavigationService { get; set; } = default!;
    #endregion

    /// <summary>
    /// Baut die Konto-Schaltfläche und das zugehörige Popover auf
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 0 to 66 are unique constants in source order, and Blazor's diffing
        // relies on them staying stable between renders, so new frames should get unused numbers
        // rather than renumbering existing ones.
        builder.OpenComponent<MudButton>(0);
        // Creating the callback with this as receiver makes ComponentBase re-render after the
        // click, which is how the flipped _open value reaches the popover's Open parameter below.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _open = !_open; }));
        builder.AddComponentParameter(2, "Class", "pa-0 pt-2");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(buttonContent =>
        {
            buttonContent.OpenComponent<MudAvatar>(4);
            buttonContent.AddComponentParameter(5, "Color", Color.Secondary);
            buttonContent.AddComponentParameter(6, "Class", "ml-4");
            buttonContent.AddComponentParameter(7, "Size", Size.Small);
            buttonContent.AddAttribute(8, "ChildContent", (RenderFragment)(avatarContent =>
            {
                // Evaluated during each render, so the avatar follows changes to the customer name
                // only when this component renders again.
                avatarContent.AddContent(9, GetInitials());
            }));
            buttonContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(10, "\r\n\r\n");
        builder.OpenComponent<MudPopover>(11);
        // Visibility is just the current _open value, and within this component only the avatar
        // button click changes it, so the panel stays open until that button is clicked again.
        builder.AddComponentParameter(12, "Open", _open);
        // The popover draws no surface of its own, so the MudPaper inside supplies the padding,
        // margins and elevation of the visible panel.
        builder.AddComponentParameter(13, "Paper", false);
        builder.AddComponentParameter(14, "AnchorOrigin", Origin.BottomRight);
        builder.AddComponentParameter(15, "TransformOrigin", Origin.TopRight);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(popoverContent =>
        {
            popoverContent.OpenComponent<MudPaper>(17);
            popoverContent.AddComponentParameter(18, "Class", "pa-8 mr-8 mt-4");
            popoverContent.AddComponentParameter(19, "Elevation", 4);
            popoverContent.AddAttribute(20, "ChildContent", (RenderFragment)(paperContent =>
            {
                paperContent.OpenComponent<MudStack>(21);
                paperContent.AddComponentParameter(22, "Spacing", 8);
                paperContent.AddAttribute(23, "ChildContent", (RenderFragment)(stack =>
                {
                    // Benutzer
                    stack.OpenElement(24, "div");
                    stack.OpenComponent<MudText>(25);
                    stack.AddComponentParameter(26, "Typo", Typo.h6);
                    stack.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, "Benutzer")));
                    stack.CloseComponent();
                    stack.AddMarkupContent(29, "\r\n                ");
                    stack.OpenComponent<MudText>(30);
                    stack.AddComponentParameter(31, "Typo", Typo.body1);
                    // The display name is read from LoginService on each render of the popover
                    // content.
                    stack.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, LoginService.LoggedInUser.DisplayName)));
                    stack.CloseComponent();
                    stack.CloseElement();
                    stack.AddMarkupContent(34, "\r\n            ");

                    // Abmelden
                    stack.OpenElement(35, "div");
                    stack.OpenComponent<MudButton>(36);
                    stack.AddComponentParameter(37, "Variant", Variant.Outlined);
                    stack.AddComponentParameter(38, "FullWidth", true);
                    stack.AddComponentParameter(39, "Color", Color.Secondary);
                    // The logout button's click is routed to Logout with this component as
                    // receiver.
                    stack.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Logout));
                    stack.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, "Logout")));
                    stack.CloseComponent();
                    stack.CloseElement();
                    stack.AddMarkupContent(43, "\r\n            ");
                    stack.OpenComponent<MudDivider>(44);
                    stack.CloseComponent();
                    stack.AddMarkupContent(45, "\r\n            ");

                    // Kunde
                    stack.OpenElement(46, "div");
                    stack.OpenComponent<MudText>(47);
                    stack.AddComponentParameter(48, "Typo", Typo.h6);
                    stack.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, "Kunde")));
                    stack.CloseComponent();
                    stack.AddMarkupContent(51, "\r\n                ");
                    stack.OpenComponent<MudText>(52);
                    stack.AddComponentParameter(53, "Typo", Typo.body1);
                    // With no customer loaded, the null-conditional yields null, and AddContent
                    // then renders no text instead of throwing.
                    stack.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, CloudCustomerService.CloudCustomer?.CustomerName)));
                    stack.CloseComponent();
                    stack.CloseElement();
                    stack.AddMarkupContent(56, "\r\n            ");

                    // Api Key
                    stack.OpenElement(57, "div");
                    stack.OpenComponent<MudText>(58);
                    stack.AddComponentParameter(59, "Typo", Typo.h6);
                    stack.AddAttribute(60, "ChildContent", (RenderFragment)(text => text.AddContent(61, "Api Key")));
                    stack.CloseComponent();
                    stack.AddMarkupContent(62, "\r\n                ");
                    stack.OpenComponent<MudText>(63);
                    stack.AddComponentParameter(64, "Typo", Typo.body1);
                    // The API key uses the same null handling as the customer name above and is
                    // shown as plain body text.
                    stack.AddAttribute(65, "ChildContent", (RenderFragment)(text => text.AddContent(66, CloudCustomerService.CloudCustomer?.ApiKey)));
                    stack.CloseComponent();
                    stack.CloseElement();
                }));
                paperContent.CloseComponent();
            }));
            popoverContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wird beim Klick auf die Logout-Schaltfläche aufgerufen
    /// </summary>
    private void Logout()
    {
    }

    /// <summary>
    /// Erstellt die Initialen aus dem Kundennamen anhand der ersten Buchstaben der ersten beiden Wörter
    /// </summary>
    /// <returns>Zweistellige Initialen des Kundennamens</returns>
    private string GetInitials()
    {
        // Example: "Max Muster Berg" splits into Max, Muster and Berg, takes the first letter of
        // each and keeps two, giving "MM". A single word like "Anna" gives just "A".
        var name = CloudCustomerService.CloudCustomer?.CustomerName;
        // Null, empty or whitespace-only names would produce no initials, so a single "U" is shown
        // instead.
        if (string.IsNullOrWhiteSpace(name))
            return "U"; // Fallback
        // Only the space character separates words, and letter case is kept, so "max muster" gives
        // "mm". RemoveEmptyEntries drops the empty pieces left by repeated spaces, so
        // FirstOrDefault never sees an empty word.
        return new string(name.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(x => x.FirstOrDefault())
            .Take(2)
            .ToArray());
    }
}
