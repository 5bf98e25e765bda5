/*
 * Shows a dashboard panel for connecting the system to the cloud with an API key, built by hand in
 * BuildRenderTree instead of Razor markup. The main column switches on
 * CloudCustomerService.IsLoggedIn: it shows either a key entry form or a table with the customer
 * name and the current key. On start, OnInitializedAsync reads a stored, encrypted key, decrypts
 * it and tries to log in with it. The form's save button and the Enter key both run SaveClicked.
 * The sidebar's reset button opens a confirmation box, then logs out and clears the navigation
 * history. The shared _isSaving flag locks the form and swaps the button text for a spinner while
 * a login is running.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Pages.Dashboard.Components;

/// <summary>
/// Component for displaying and managing cloud connection information.
/// </summary>
public class CloudInfo : ComponentBase
{
    /// <summary>
    /// Filled in by the reference capture in RenderApiKeyForm, so it is only set once the form
    /// branch has rendered. SaveClicked can only be reached from that form's button or text field,
    /// so it runs after the form exists.
    /// </summary>
    private MudForm Form { get; set; } = null!;
    /// <summary>
    /// Kept in step with the MudForm through the IsValid/IsValidChanged pair. SaveClicked reads it
    /// to decide whether to validate or to log in.
    /// </summary>
    private bool IsValid { get; set; } = false;
    /// <summary>
    /// Recomputed on each render. For example, Key "   " gives true because it is only whitespace,
    /// and any key gives true while _isSaving is set.
    /// </summary>
    private bool _saveButtonDisabled => string.IsNullOrWhiteSpace(Key) || _isSaving;
    private bool _isSaving = false;
    private string Key { get; set; } = string.Empty;
    /// <summary>
    /// Toggled by the eye icon in the customer table to switch between the plain key and the fixed
    /// mask.
    /// </summary>
    private bool _showKey = false;
    private DateTime? _lastCloudUpdate = null;
    /// <summary>
    /// Captured when RenderResetMessageBox renders, which happens on every render outside the grid.
    /// The box therefore exists before the reset button can be clicked.
    /// </summary>
    private MudMessageBox _keyMessageBox = null!;


    [Inject]
    private CryptoService CryptoService { get; set; } = null!;

    [Inject]
    private PropertiesService PropertiesService { get; set; } = null!;

    [Inject]
    private NavigationService NavigationService { get; set; } = null!;

    [Inject]
    private MsSnackbarService SnackbarService { get; set; } = null!;

    [Inject]
    private CloudModuleService CloudModuleService { get; set; } = null!;

    [Inject]
    private CloudCustomerService CloudCustomerService { get; set; } = null!;

    /// <summary>
    /// Sequence numbers are literal constants that stay the same from render to render, so the
    /// diffing can match old and new frames. Each fragment below uses its own range, and a changed
    /// number would make Blazor rebuild that subtree instead of updating it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cloud-info");
        builder.OpenComponent<MudGrid>(2);
        builder.AddComponentParameter(3, "Spacing", 16);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(5);
            grid.AddComponentParameter(6, "xs", 12);
            grid.AddComponentParameter(7, "md", 4);
            grid.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderSidebar);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(40);
            grid.AddComponentParameter(41, "xs", 12);
            grid.AddComponentParameter(42, "md", 8);
            grid.AddComponentParameter(43, "ChildContent", (RenderFragment)RenderMainContent);
            grid.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // The message box sits outside the grid and renders whether or not the user is logged in.
        // This keeps _keyMessageBox set whatever the main column shows.
        RenderResetMessageBox(builder);
    }

    /// <summary>
    /// Wraps a plain string as a ChildContent fragment. Sequence 0 is used because each fragment
    /// has its own sequence space.
    /// </summary>
    private static RenderFragment Text(string text) => builder => builder.AddContent(0, text);

    private void RenderSidebar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(9);
        builder.AddComponentParameter(10, "Spacing", 2);
        builder.AddComponentParameter(11, "AlignItems", AlignItems.Start);
        builder.AddComponentParameter(12, "Class", "left-paper-muditem");
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenElement(14, "div");
            stack.AddAttribute(15, "class", "mb-4");
            stack.OpenComponent<MudText>(16);
            stack.AddComponentParameter(17, "Typo", Typo.h4);
            stack.AddComponentParameter(18, "ChildContent", Text("PrilaTo Cloud"));
            stack.CloseComponent();
            stack.OpenComponent<MudText>(21);
            stack.AddComponentParameter(22, "Typo", Typo.body1);
            stack.AddComponentParameter(23, "Class", "ch-limit-45");
            stack.AddComponentParameter(24, "ChildContent", Text("Lade neuste Customizings, Apps und Co. aus der Cloud auf dein System"));
            stack.CloseComponent();
            stack.CloseElement();

            stack.OpenComponent<MudStack>(27);
            stack.AddComponentParameter(28, "Spacing", 2);
            stack.AddComponentParameter(29, "Class", "mud-width-full");
            stack.AddComponentParameter(30, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MudButton>(31);
                buttons.AddComponentParameter(32, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(33, "Color", Color.Primary);
                buttons.AddComponentParameter(34, "Class", "btn-275");
                // Goes through EventCallback.Factory with this as receiver, so the component
                // re-renders after the reset handler finishes.
                buttons.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetApiKeyAsync));
                // The reset only makes sense with an active login, so the button follows the
                // service state on each render.
                buttons.AddComponentParameter(36, "Disabled", !CloudCustomerService.IsLoggedIn);
                buttons.AddComponentParameter(37, "ChildContent", Text("Api-Key zurücksetzen"));
                buttons.CloseComponent();
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderMainContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(44);
        builder.AddComponentParameter(45, "Spacing", 4);
        builder.AddComponentParameter(46, "ChildContent", (RenderFragment)(stack =>
        {
            // This is the only branch between the entry form and the customer view. Which one
            // shows depends wholly on what the service reports at render time.
            if (!CloudCustomerService.IsLoggedIn)
            {
                RenderApiKeyForm(stack);
            }
            else
            {
                RenderCustomerTable(stack);
            }
        }));
        builder.CloseComponent();
    }

    private void RenderApiKeyForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAlert>(47);
        builder.AddComponentParameter(48, "Severity", Severity.Info);
        builder.AddComponentParameter(49, "Variant", Variant.Text);
        builder.AddComponentParameter(50, "ChildContent", (RenderFragment)(alert =>
        {
            alert.OpenComponent<MudStack>(51);
            alert.AddComponentParameter(52, "Spacing", 8);
            alert.AddComponentParameter(53, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(54);
                stack.AddComponentParameter(55, "Typo", Typo.h6);
                stack.AddComponentParameter(56, "ChildContent", Text("Bitte gib deinen Api-Key ein"));
                stack.CloseComponent();

                stack.OpenComponent<MudText>(59);
                stack.AddComponentParameter(60, "Typo", Typo.body1);
                stack.AddComponentParameter(61, "ChildContent", Text("Um Anpassungen aus der Cloud herunterzuladen, benötigst du einen gültigen API-Key. Falls du noch keinen API-Key hast, kontaktiere uns – wir senden dir gerne einen zu!"));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(64);
                stack.AddComponentParameter(65, "Row", true);
                stack.AddComponentParameter(66, "Spacing", 4);
                stack.AddComponentParameter(67, "AlignItems", AlignItems.Start);
                stack.AddComponentParameter(68, "Justify", Justify.SpaceBetween);
                stack.AddComponentParameter(69, "Class", "mb-4");
                stack.AddComponentParameter(70, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudForm>(71);
                    // Locks the form while a login is running so the key cannot be edited
                    // mid-request.
                    row.AddComponentParameter(72, "Disabled", _isSaving);
                    row.AddComponentParameter(73, "Class", "mud-width-full");
                    row.AddComponentParameter(74, "IsValid", IsValid);
                    // Two-way binding done by hand: the form pushes its validity through this
                    // callback and the value is passed back in on the next render.
                    row.AddComponentParameter(75, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => IsValid = value));
                    row.AddComponentParameter(76, "ChildContent", (RenderFragment)(form =>
                    {
                        form.OpenComponent<MudTextField<string>>(77);
                        form.AddComponentParameter(78, "Label", "Api-Key");
                        form.AddComponentParameter(79, "Required", true);
                        form.AddComponentParameter(80, "Variant", Variant.Outlined);
                        form.AddComponentParameter(81, "Class", "mt-0");
                        form.AddComponentParameter(82, "RequiredError", "Es wird ein gültiger Api-Key benötigt.");
                        // Updates Key on each keystroke rather than on blur. Pressing Enter
                        // therefore sends the text as it is on screen.
                        form.AddComponentParameter(83, "Immediate", true);
                        form.AddComponentParameter(84, "AutoFocus", true);
                        // Enter is handled here instead of by a form submit, and it leads to the
                        // same SaveClicked path as the button.
                        form.AddComponentParameter(85, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPressed));
                        form.AddComponentParameter(86, "Value", Key);
                        form.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Key = value));
                        form.CloseComponent();
                    }));
                    // The capture is added after the parameters and before CloseComponent, where
                    // Blazor expects reference captures for a component frame.
                    row.AddComponentReferenceCapture(88, value => Form = (MudForm)value);
                    row.CloseComponent();

                    row.OpenComponent<MudButton>(90);
                    row.AddComponentParameter(91, "Variant", Variant.Filled);
                    row.AddComponentParameter(92, "Color", Color.Primary);
                    row.AddComponentParameter(93, "Class", "form-button");
                    // Uses the derived flag, so an empty or whitespace key and a running login
                    // both disable the button.
                    row.AddComponentParameter(94, "Disabled", _saveButtonDisabled);
                    row.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveClicked));
                    row.AddComponentParameter(96, "ChildContent", (RenderFragment)(button =>
                    {
                        // While saving, the button shows a spinner and a wait label. The early
                        // return skips the normal label so only one of the two contents renders.
                        if (_isSaving)
                        {
                            button.OpenComponent<MudProgressCircular>(97);
                            button.AddComponentParameter(98, "Class", "ms-n1");
                            button.AddComponentParameter(99, "Size", Size.Small);
                            button.AddComponentParameter(100, "Indeterminate", true);
                            button.CloseComponent();
                            button.OpenComponent<MudText>(102);
                            button.AddComponentParameter(103, "Class", "ms-2");
                            button.AddComponentParameter(104, "ChildContent", Text("Bitte warten"));
                            button.CloseComponent();
                            return;
                        }

                        button.OpenComponent<MudText>(106);
                        button.AddComponentParameter(107, "ChildContent", Text("API-Key testen und speichern"));
                        button.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            alert.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCustomerTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(109);
        builder.AddComponentParameter(110, "Class", "full");
        builder.AddComponentParameter(111, "AlignItems", AlignItems.Start);
        builder.AddComponentParameter(112, "Justify", Justify.Center);
        builder.AddComponentParameter(113, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudSimpleTable>(114);
            stack.AddComponentParameter(115, "Elevation", 0);
            stack.AddComponentParameter(116, "ChildContent", (RenderFragment)(table =>
            {
                table.OpenElement(117, "tbody");

                table.OpenElement(118, "tr");
                table.OpenElement(119, "td");
                table.AddAttribute(120, "style", "width:30px;");
                table.OpenComponent<MudIcon>(121);
                table.AddComponentParameter(122, "Color", Color.Success);
                table.AddComponentParameter(123, "Icon", "material-symbols-outlined/task_alt");
                table.CloseComponent();
                table.CloseElement();
                table.AddMarkupContent(125, "<td><strong>Kunde</strong></td>");
                table.OpenElement(126, "td");
                // A null CloudCustomer makes the null-conditional give null, and the cell then
                // renders empty.
                table.AddContent(127, CloudCustomerService.CloudCustomer?.CustomerName);
                table.CloseElement();
                table.CloseElement();

                table.OpenElement(129, "tr");
                table.OpenElement(130, "td");
                table.AddAttribute(131, "style", "width:30px;");
                table.OpenComponent<MudIcon>(132);
                table.AddComponentParameter(133, "Color", Color.Success);
                table.AddComponentParameter(134, "Icon", "material-symbols-outlined/task_alt");
                table.CloseComponent();
                table.CloseElement();
                table.AddMarkupContent(136, "<td><strong>Api-Key</strong></td>");
                table.OpenElement(137, "td");
                table.OpenComponent<MudStack>(138);
                table.AddComponentParameter(139, "Row", true);
                table.AddComponentParameter(140, "Spacing", 4);
                table.AddComponentParameter(141, "AlignItems", AlignItems.Center);
                table.AddComponentParameter(142, "ChildContent", (RenderFragment)(keyRow =>
                {
                    // Shows the real key only after the toggle. Otherwise a mask of fixed length
                    // is shown, whatever the key's length.
                    if (_showKey)
                    {
                        keyRow.OpenElement(143, "span");
                        keyRow.AddContent(144, CloudCustomerService.CloudCustomer?.ApiKey);
                        keyRow.CloseElement();
                    }
                    else
                    {
                        keyRow.AddMarkupContent(145, "<span>***********************</span>");
                    }

                    keyRow.OpenComponent<MudIconButton>(146);
                    // The icon shows the action the next click will take: the crossed-out eye
                    // hides the key, the plain eye reveals it.
                    keyRow.AddComponentParameter(147, "Icon", _showKey ? "material-symbols-outlined/visibility_off" : "material-symbols-outlined/visibility");
                    keyRow.AddComponentParameter(148, "Size", Size.Small);
                    // The lambda only flips the flag. The event callback then re-renders, which
                    // swaps the span and the icon.
                    keyRow.AddComponentParameter(149, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showKey = !_showKey));
                    keyRow.CloseComponent();
                }));
                table.CloseComponent();
                table.CloseElement();
                table.CloseElement();

                table.CloseElement();
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderResetMessageBox(RenderTreeBuilder builder)
    {
        // The title and body are fixed text. The Cancel and Yes fragments give the box its two
        // buttons, and ShowAsync reports which one was chosen.
        builder.OpenComponent<MudMessageBox>(151);
        builder.AddComponentParameter(152, "Title", "Api-Key Zurücksetzen");
        builder.AddComponentParameter(153, "MessageContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(154);
            content.AddComponentParameter(155, "Class", "ch-limit-45");
            content.AddComponentParameter(156, "ChildContent", Text("Wenn du den API-Key zurücksetzt, ist das Herunterladen von Modulen nicht mehr möglich."));
            content.CloseComponent();
        }));
        builder.AddComponentParameter(158, "CancelButton", (RenderFragment)(cancel =>
        {
            cancel.OpenComponent<MudButton>(159);
            cancel.AddComponentParameter(160, "Variant", Variant.Outlined);
            cancel.AddComponentParameter(161, "Class", "mr-4 mb-2 mt-8");
            cancel.AddComponentParameter(162, "ChildContent", Text("Abbrechen"));
            cancel.CloseComponent();
        }));
        builder.AddComponentParameter(164, "YesButton", (RenderFragment)(yes =>
        {
            yes.OpenComponent<MudButton>(165);
            yes.AddComponentParameter(166, "Variant", Variant.Filled);
            yes.AddComponentParameter(167, "Class", "mr-2 mb-2 mt-8");
            yes.AddComponentParameter(168, "Color", Color.Error);
            yes.AddComponentParameter(169, "StartIcon", "material-symbols-outlined/delete_forever");
            yes.AddComponentParameter(170, "ChildContent", Text("Zurücksetzen"));
            yes.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(172, value => _keyMessageBox = (MudMessageBox)value);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The property may be missing, so its Value is read through a null-conditional. A missing
        // property and an empty value both skip the auto-login.
        var value = (await PropertiesService.GetPropertiesAsync("PrilaTo.SelvaVel.ApiKey"))?.Value;
        if (!string.IsNullOrEmpty(value))
        {
            try
            {
                // The stored value is encrypted, and the second argument is passed as false. The
                // decrypted text becomes both the login key and the field's content.
                var decrypt = CryptoService.Decrypt(value, false);
                // The flag is set and a render is forced before the login is awaited, so the
                // spinner and locked form show during the request, even though initialization is
                // still running.
                _isSaving = true;
                Key = decrypt;
                StateHasChanged();

                // A false result means the service rejected the key and only a snackbar is shown.
                // An exception, from the decrypt or the login, is caught below without any
                // message.
                if (!await CloudCustomerService.LoginAsync(decrypt))
                {
                    SnackbarService.AddError("Prüfung fehlgeschlagen", "Dein Cloud-Key konnte nicht verifiziert werden. Bitte überprüfe den Key und versuche es erneut.");
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Runs on success, rejection and exception alike, so the form never stays locked
                // after startup.
                _isSaving = false;
                StateHasChanged();
            }

        }
        // Only reached after the try/finally, so the base initialization runs after any auto-login
        // attempt has finished.
        await base.OnInitializedAsync();
    }

    private async Task KeyPressed(KeyboardEventArgs e)
    {
        // All other keys are ignored, and only Enter starts the save path.
        if (e.Key == "Enter")
        {
            await SaveClicked();
        }
    }

    private async Task SaveClicked()
    {
        // With an invalid form, Validate is run so the field shows its required-error text, and no
        // login is tried. For example, clicking with an empty field shows the error message and
        // makes no call to the service.
        if (IsValid == false)
        {
            await Form.Validate();
            return;
        }

        try
        {
            // No StateHasChanged is called here. The spinner still appears because the component
            // re-renders when the event handler first yields at the awaited login.
            _isSaving = true;


            // The service decides both the check and the resulting login state. When it reports
            // logged in, the next render replaces the form with the customer table.
            if (await CloudCustomerService.LoginAsync(Key))
            {
                // Clearing Key on success leaves no stale text in the field if the form is shown
                // again after a later reset.
                Key = string.Empty;
                SnackbarService.AddSuccess("Prüfung erfolgreich", "Dein Api-Key wurde erfolgreich verifiziert und gespeichert.");
                return;
            }

            // Reached only when the login returns false. The typed key stays in the field so the
            // user can fix it.
            SnackbarService.AddError("Prüfung fehlgeschlagen", "Dein Api-Key konnte nicht verifiziert werden. Bitte überprüfe den Key und versuche es erneut.");
        }
        catch
        {
        }
        finally
        {
            // The flag is always reset and a render forced, including on the success path's early
            // return and after a swallowed exception. This re-enables the form and restores the
            // button label.
            _isSaving = false;
            StateHasChanged();
        }
    }

    private async Task ResetApiKeyAsync()
    {
        // Waits for the user's choice in the confirmation box captured during render.
        var result = await _keyMessageBox.ShowAsync();

        // Only a null result stops the reset. Any non-null result, true or false, goes on to log
        // out.
        if (!result.HasValue)
            return;

        // Logs out first, then clears the local key and the navigation history. The forced render
        // then shows the entry form, with the reset button disabled when the service reports
        // logged out.
        await CloudCustomerService.LogoutAsync();
        Key = string.Empty;
        NavigationService.ResetHistory();
        StateHasChanged();
    }


}
