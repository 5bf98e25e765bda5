/*
 * Code-behind for a login form. The user picks an entry from the supplied Users list, focus moves
 * to the password field, and a login attempt goes through the injected LoginService with the
 * selected user's IdUser and the typed password. Pressing Enter and clicking the login button take
 * the same path, and a form that is not valid is only validated. A successful login raises OnLogin
 * and a failed one raises OnError. The password field and login button stay disabled while no user
 * is selected, the selected user has IdUser 0, or Disabled is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Forms.PasswordWithPreview;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrilaTo.SelvaVel.Razor.Components.Login
{
    public partial class EasyjobLoginForm
    {

        [Inject]
        LoginService LoginService { get; set; } = default!;

        [Parameter]
        public string Class { get; set; } = string.Empty;

        [Parameter]
        [EditorRequired]
        public List<UserDto> Users { get; set; } = new();

        [Parameter]
        public EventCallback OnLogin { get; set; }

        [Parameter]
        public EventCallback OnError { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        private MudForm _form = default!;
        private PasswordWithPreview _passwordTextField = default!;

        private bool IsValid { get; set; }

        private bool _isActivating = false;
        private string _password = string.Empty;
        private UserDto _selectedUser = default!;
        private bool _passwordFieldDisabled => _selectedUser == null || _selectedUser.IdUser == 0 || Disabled;
        private bool _loginButtonDisabled => _selectedUser == null || _selectedUser.IdUser == 0 || Disabled;

        private async Task SelectedUserChanged(UserDto user)
        {
            _selectedUser = user;
            await _passwordTextField.FocusAsync();
        }

        private async Task EnterPressed()
        {
            if (!IsValid)
            {
                // Validation shows the field errors, and no login is attempted until the user
                // corrects them and tries again.
                await _form.Validate();
                return;
            }
            // LoginClicked checks IsValid again, so the Enter key and the button behave the same.
            await LoginClicked();
        }

        private async Task LoginClicked()
        {
            if (!IsValid)
            {
                await _form.Validate();
                return;
            }

            // Early return if no user is selected
            if (_selectedUser == null)
            {
                return;
            }

            // A true result means the login succeeded.
            var result = await LoginService.LoginAsync(_selectedUser.IdUser, _password);

            if (result)
            {
                await OnLogin.InvokeAsync();
            }
            else
            {
                await OnError.InvokeAsync();
            }
        }
    }
}
