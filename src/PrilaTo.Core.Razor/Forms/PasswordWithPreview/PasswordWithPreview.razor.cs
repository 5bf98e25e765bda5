/*
 * Password input built on a MudBlazor text field, with an end adornment that switches between
 * hidden and plain display. Password is two-way bindable: each change from the inner field updates
 * Password and raises PasswordChanged. The inner field is captured as a reference during render;
 * after the first render it receives focus, and pressing Enter blurs it and raises
 * EnterKeyPressed. The label and placeholder text come from GetLabel, chosen by the
 * GenericPassword and ADPassword flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PrilaTo.Core.Razor.Forms.PasswordWithPreview
{
    public class PasswordWithPreview : ComponentBase
    {
        #region Fields
        private MudTextField<string> _textField = null!;
        /// <summary>
        /// _showPassword, _passwordVisibilityIcon and _inputType change together in
        /// TogglePasswordVisibility; these starting values describe the hidden state.
        /// </summary>
        private bool _showPassword;

        private string _passwordVisibilityIcon = "material-symbols-outlined/visibility";
        private InputType _inputType = InputType.Password;
        #endregion

        #region Properties
        [Parameter]
        public string Password { get; set; } = null!;
        [Parameter]
        public EventCallback<string> PasswordChanged { get; set; }
        [Parameter]
        public EventCallback EnterKeyPressed { get; set; }
        [Parameter]
        public string Class { get; set; } = null!;
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public bool ADPassword { get; set; }
        [Parameter]
        public bool GenericPassword { get; set; }
        [Parameter]
        public bool FullWidth { get; set; } = true;
        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // With FullWidth false the class becomes "password-with-preview " with a trailing
            // space.
            builder.AddAttribute(1, "class", "password-with-preview " + (FullWidth ? "mud-width-full" : ""));
            builder.AddAttribute(2, "b-vt5yt3t0lc");
            builder.OpenComponent<MudTextField<string>>(3);
            builder.AddComponentParameter(4, "Value", Password);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
            // Key presses from the inner field are routed to SubmitIfEnter.
            builder.AddComponentParameter(6, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, SubmitIfEnter));
            builder.AddComponentParameter(7, "Disabled", Disabled);
            // The same text from GetLabel serves as both label and placeholder.
            builder.AddComponentParameter(8, "Label", GetLabel());
            builder.AddComponentParameter(9, "Placeholder", GetLabel());
            builder.AddComponentParameter(10, "Variant", Variant.Outlined);
            builder.AddComponentParameter(11, "Class", Class);
            builder.AddComponentParameter(12, "Style", "background-color: #ffffff;");
            builder.AddComponentParameter(13, "FullWidth", FullWidth);
            builder.AddComponentParameter(14, "Immediate", true);
            // Reads the current toggle state, so a new input type and icon take effect on the
            // render that follows an adornment click.
            builder.AddComponentParameter(15, "InputType", _inputType);
            builder.AddComponentParameter(16, "Adornment", Adornment.End);
            builder.AddComponentParameter(17, "AdornmentIcon", _passwordVisibilityIcon);
            builder.AddComponentParameter(18, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePasswordVisibility));
            builder.AddComponentParameter(19, "AdornmentAriaLabel", "Passwort anzeigen");
            builder.AddComponentParameter(20, "Typo", Typo.body1);
            builder.AddComponentReferenceCapture(21, value => _textField = (MudTextField<string>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }
        
        /// <summary>
        /// Focus is moved only once, after the first render, when the reference capture has already
        /// set _textField; later renders leave focus alone.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await FocusAsync();
            }
        }

        #region Methods
        /// <summary>
        /// GenericPassword wins: when it is true ADPassword is ignored, otherwise ADPassword picks
        /// between the two specific labels.
        /// </summary>
        private string GetLabel()
        {
            if (GenericPassword)
                return "Passwort";

            return ADPassword ? "Active Directory Passwort" : "Easyjob Passwort";
        }

        /// <summary>
        /// Updates Password so the next render passes the new value back down, then hands it to the
        /// bound parent.
        /// </summary>
        private async Task ValueChanged(string password)
        {
            Password = password;
            await PasswordChanged.InvokeAsync(Password);
        }

        /// <summary>
        /// Flips between the hidden state (visibility icon, Password input type) and the shown
        /// state (visibility_off icon, Text input type). No explicit re-render call is needed
        /// because the click arrives through an EventCallback whose receiver is this component.
        /// </summary>
        private void TogglePasswordVisibility()
        {
            if (_showPassword)
            {
                _showPassword = false;
                _passwordVisibilityIcon = "material-symbols-outlined/visibility";
                _inputType = InputType.Password;
            }
            else
            {
                _showPassword = true;
                _passwordVisibilityIcon = "material-symbols-outlined/visibility_off";
                _inputType = InputType.Text;
            }
        }

        /// <summary>
        /// Does nothing for any key other than Enter; for Enter it blurs the inner field before
        /// raising EnterKeyPressed.
        /// </summary>
        private async void SubmitIfEnter(KeyboardEventArgs args)
        {
            if (args.Key != "Enter") return;

            await _textField.BlurAsync();
            await EnterKeyPressed.InvokeAsync();
        }

        /// <summary>
        /// Public so a parent holding a reference can move focus here; it depends on _textField,
        /// which is set only once this component has rendered.
        /// </summary>
        public async Task FocusAsync()
        {
            await _textField.FocusAsync();
        }
        #endregion
    }
}
