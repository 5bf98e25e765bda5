/*
 * Lets the user pick an entry from the supplied Users list, type a password and log in through
 * ApiService for the given Application. Pressing Enter and clicking the button take the same path:
 * the form is validated first, and the login call runs only when it is valid. A non-null login
 * result raises OnLogin with the selected user, while a null result or an exception raises
 * OnError. The _isActivating flag is set for the length of the request and disables the password
 * field and login button.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Forms.PasswordWithPreview;

namespace PrilaTo.Core.Razor.Login;


public partial class PrilaToLogin : ComponentBase
{
    [Inject] ApiService ApiService { get; set; } = null!;

    [Parameter, EditorRequired] public string Application { get; set; } = string.Empty;
    [Parameter] public EventCallback<UserDto> OnLogin { get; set; }
    [Parameter] public EventCallback<string> OnError { get; set; }
    [Parameter] public string Class { get; set; } = string.Empty;
    [Parameter] public string Title { get; set; } = "Login";
    [Parameter, EditorRequired] public List<UserDto> Users { get; set; } = null!;

    bool IsValid { get; set; }
    MudForm? _form = null!;
    PasswordWithPreview? _passwordTextField;

    bool _isActivating = false;
    string _password = string.Empty;
    UserDto _selectedUser = null!;
    bool _adPassword;

    /// <summary>
    /// Disabled when no user is chosen, when the chosen user has IdUser 0, or while a login request
    /// is running.
    /// </summary>
    bool _passwordFieldDisabled => _selectedUser == null || _selectedUser.IdUser == 0 || _isActivating;
    bool _loginButtonDisabled => _selectedUser == null || _selectedUser.IdUser == 0 || _isActivating;

    public async Task Refresh()
    {
        StateHasChanged();
    }

    async Task SelectedUserChanged(UserDto user)
    {
        _selectedUser = user;
        // Reads the AdPassword bit from the user's option flags, so picking a different user
        // updates it.
        _adPassword = _selectedUser.UserOptionFlags.HasFlag(UserOptionFlagDto.AdPassword);
        // Moves focus to the password field right after a user is picked, so typing can start at
        // once.
        await _passwordTextField!.FocusAsync();
    }

    async Task EnterPressed()
    {
        // An invalid form only runs Validate to show its messages, and no login is attempted.
        if (!IsValid)
        {
            await _form!.Validate();
            return;
        }

        await LoginClicked();
    }

    async Task LoginClicked()
    {
        if (!IsValid)
        {
            await _form!.Validate();
            return;
        }
        if (_selectedUser == null)
        {
            return;
        }
        try
        {
            // The flag is set and the view re-rendered before the await, so the controls show as
            // disabled while the request runs.
            _isActivating = true;
            StateHasChanged();
            var login = await ApiService.Login(_selectedUser!.IdUser, _password, Application);
            if (login != null)
            {
                await OnLogin.InvokeAsync(_selectedUser);
                return;
            }
            // A null login result raises OnError without a message.
            await OnError.InvokeAsync();
        }
        catch (Exception ex)
        {
            await OnError.InvokeAsync(ex.Message);
        }
        finally
        {
            // Runs on every path, including the early return after success, so the controls are
            // re-enabled.
            _isActivating = false;
            StateHasChanged();
        }
    }
}
