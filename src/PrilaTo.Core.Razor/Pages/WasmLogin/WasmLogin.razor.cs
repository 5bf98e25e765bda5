/*
 * A login page at /WasmLogin that fetches the users of an application from the API and passes them
 * to a PrilaToLogin component. Rendering picks one of three states: a spinner while loading, an
 * error alert with a retry button, or the login component. OnInitializedAsync fills in Application
 * from ApplicationService when it is empty, then runs LoadUsers. LoadUsers switches the _loading
 * and _loadError flags around the API call and re-renders. A successful login navigates to
 * ReturnUri or to the root, and login errors appear in a snackbar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Login;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Pages.WasmLogin;

[Route("/WasmLogin")]
[Layout(typeof(Layouts.SinglePageLayout))]
public class WasmLogin : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private MsLoggingService<WasmLogin> MsLoggingService { get; set; } = null!;
    [Inject] private MsSnackbarService MsSnackbarService { get; set; } = null!;
    [Inject] private ApiService ApiService { get; set; } = null!;
    [Inject] private ApplicationService ApplicationService { get; set; } = null!;
    /// <summary>
    /// An empty or whitespace value makes OnLogin go to "/" instead.
    /// </summary>
    [Parameter] public string ReturnUri { get; set; } = string.Empty;
    /// <summary>
    /// EditorRequired only raises a design-time warning. An empty value is still accepted and
    /// replaced in OnInitializedAsync.
    /// </summary>
    [Parameter, EditorRequired] public string Application { get; set; } = string.Empty;

    /// <summary>
    /// Null before the first load finishes and after the API returns null.
    /// </summary>
    private List<UserDto>? _users;
    private PrilaToLogin? _prilaToLogin;
    /// <summary>
    /// Set when the API returns null or throws, and cleared at the start of every load.
    /// </summary>
    private bool _loadError;
    private bool _loading;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "wasm-login");
        builder.AddAttribute(2, "style", "width: 100%");
        builder.OpenComponent<MudContainer>(3);
        builder.AddComponentParameter(4, "MaxWidth", MaxWidth.Small);
        builder.AddComponentParameter(5, "Class", "mud-height-full align-content-center justify-items-center");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudPaper>(7);
            container.AddComponentParameter(8, "Class", "pa-8 fade-in-and-scale ");
            container.AddComponentParameter(9, "Elevation", 2);
            container.AddAttribute(10, "ChildContent", (RenderFragment)RenderPaperContent);
            container.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders only one branch per pass, so exactly one of spinner, error alert or login component
    /// is on screen.
    /// </summary>
    private void RenderPaperContent(RenderTreeBuilder builder)
    {
        // Checked before the error flag so that a retry shows only the spinner.
        if (_loading)
        {
            builder.OpenComponent<CenterCenter.CenterCenter>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(center =>
            {
                center.OpenComponent<MudProgressCircular>(13);
                center.AddComponentParameter(14, "Color", Color.Primary);
                center.AddComponentParameter(15, "Size", Size.Large);
                center.AddComponentParameter(16, "Indeterminate", true);
                center.AddComponentParameter(17, "Class", "my-12");
                center.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        if (_loadError)
        {
            builder.OpenComponent<MudStack>(18);
            builder.AddComponentParameter(19, "Spacing", 8);
            builder.AddComponentParameter(20, "AlignItems", AlignItems.Center);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudAlert>(22);
                stack.AddComponentParameter(23, "NoIcon", true);
                stack.AddComponentParameter(24, "Severity", Severity.Error);
                stack.AddComponentParameter(25, "ContentAlignment", HorizontalAlignment.Center);
                stack.AddComponentParameter(26, "Variant", Variant.Text);
                stack.AddAttribute(27, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.OpenComponent<MudStack>(28);
                    alert.AddComponentParameter(29, "Spacing", 8);
                    alert.AddComponentParameter(30, "AlignItems", AlignItems.Center);
                    alert.AddAttribute(31, "ChildContent", (RenderFragment)(texts =>
                    {
                        texts.OpenComponent<MudText>(32);
                        texts.AddComponentParameter(33, "Typo", Typo.h2);
                        texts.AddComponentParameter(34, "Align", Align.Center);
                        texts.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(36, "Hoppla,")));
                        texts.CloseComponent();
                        texts.OpenComponent<MudText>(38);
                        texts.AddComponentParameter(39, "Typo", Typo.body1);
                        texts.AddComponentParameter(40, "Align", Align.Center);
                        texts.AddComponentParameter(41, "Class", "ch-limit-60");
                        texts.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(43,
                            "Es tut uns leid, aber der Login steht für dieses Modul zur Zeit nicht zur Verfügung.")));
                        texts.CloseComponent();
                    }));
                    alert.CloseComponent();
                }));
                stack.CloseComponent();
                stack.OpenComponent<MudStack>(45);
                stack.AddComponentParameter(46, "Row", true);
                stack.AddComponentParameter(47, "AlignItems", AlignItems.Center);
                stack.AddComponentParameter(48, "Justify", Justify.Center);
                stack.AddComponentParameter(49, "Class", "wfull");
                stack.AddComponentParameter(50, "Style", "overflow: visible;");
                stack.AddAttribute(51, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudButton>(52);
                    row.AddComponentParameter(53, "EndIcon", "material-symbols-outlined/refresh");
                    row.AddComponentParameter(54, "Variant", Variant.Filled);
                    row.AddComponentParameter(55, "Color", Color.Primary);
                    // The retry button calls LoadUsers directly. Because it is an EventCallback,
                    // the component re-renders again after the task completes.
                    row.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadUsers));
                    row.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(58, "Erneut versuchen")));
                    row.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // Reached only when not loading and no error is set. After a load, _users is therefore the
        // non-null result of a successful call, since a null result sets _loadError.
        builder.OpenComponent<PrilaToLogin>(59);
        builder.AddComponentParameter(60, "Application", Application);
        builder.AddComponentParameter(61, "OnLogin", EventCallback.Factory.Create<UserDto>(this, OnLogin));
        builder.AddComponentParameter(62, "OnError", EventCallback.Factory.Create<string>(this, OnError));
        builder.AddComponentParameter(63, "Users", _users);
        builder.SetKey(_prilaToLogin);
        builder.CloseComponent();
    }

    /// <summary>
    /// The Application parameter is already set when this runs, so the fallback applies only when
    /// the caller passed nothing or an empty string.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // With no application given, the one the caller configured is used.
        if (string.IsNullOrEmpty(Application))
        {
            Application = ApplicationService.ApplicationName;
        }

        await LoadUsers();
    }

    private async Task LoadUsers()
    {
        try
        {
            // The flags change and a render is requested before the await, so the spinner replaces
            // any earlier error alert while the request runs.
            _loading = true;
            _loadError = false;
            StateHasChanged();
            _users = await ApiService.GetUsers(Application, true);
            // A null result counts as a failure. It shows the same snackbar text as the exception
            // path, but nothing is logged.
            if (_users == null)
            {
                MsSnackbarService.AddError("Die Benutzer für den Login konnten nicht abgerufen werden.");
                _loadError = true;
            }

            // Refresh is called only when a login component reference is held.
            if (_prilaToLogin != null)
            {
                await _prilaToLogin.Refresh();
            }
        }
        catch (Exception e)
        {
            // Logs the exception together with the message, then puts the page into the same error
            // state as a null result.
            await MsLoggingService.ErrorAsync("Die Benutzer für den Login konnten nicht abgerufen werden.", e);
            MsSnackbarService.AddError("Die Benutzer für den Login konnten nicht abgerufen werden.");
            _loadError = true;
        }
        finally
        {
            // Runs in every outcome, so the spinner always disappears and the final state is
            // rendered.
            _loading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The user argument is not read, and the target depends only on ReturnUri. Passing false for
    /// forceLoad keeps navigation client-side instead of reloading the page.
    /// </summary>
    private void OnLogin(UserDto user)
    {
        if (!string.IsNullOrWhiteSpace(ReturnUri))
        {
            NavigationManager.NavigateTo(ReturnUri, false);
        }
        else
        {
            NavigationManager.NavigateTo("/", false);
        }
    }

    /// <summary>
    /// The message from the login component is appended after a fixed "login failed" prefix.
    /// </summary>
    private void OnError(string message)
    {
        MsSnackbarService.AddError("Login fehlgeschlagen. " + message);
    }
}
