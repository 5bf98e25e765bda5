/*
 * Wraps a MudBlazor string text field in a styled div, passes this component's parameters down to
 * it and keeps Text in step with it. Typed changes and the clear button both set Text and raise
 * TextChanged, so a parent can two-way bind Text. The inner field is captured as a reference
 * during render, and the Enter and clear handlers use that reference to blur the field before they
 * notify the parent. Success and Error only affect the CSS classes built for the inner field.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PrilaTo.Core.Razor.Forms.FixedTextField
{
    public class FixedTextField : ComponentBase
    {
        #region Fields
        /// <summary>
        /// Backing fields for the Success and Error parameters; only GetTextFieldClass reads them,
        /// so each render picks up their current values.
        /// </summary>
        private bool _success;
        private bool _error;
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is only usable once the
        /// component has rendered.
        /// </summary>
        private MudTextField<string> _textField = null!;
        #endregion

        #region Properties
        [Parameter]
        public string Text { get; set; } = null!;
        [Parameter]
        public string Label { get; set; } = null!;
        [Parameter]
        public string Class { get; set; } = null!;
        [Parameter]
        public bool FullWidth { get; set; } = true;
        [Parameter]
        public bool Required { get; set; }
        [Parameter]
        public string RequiredError { get; set; } = "This field is required";
        [Parameter]
        public EventCallback OnPressedEnter { get; set; }
        [Parameter]
        public Variant Variant { get; set; } = Variant.Outlined;
        [Parameter]
        public Adornment Adornment { get; set; }
        [Parameter]
        public string AdornmentText { get; set; } = null!;
        [Parameter]
        public string AdornmentIcon { get; set; } = null!;
        [Parameter]
        public int Lines { get; set; } = 1;
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public bool Success
        {
            get => _success;
            set => _success = value;
        }

        [Parameter]
        public bool Error
        {
            get => _error;
            set => _error = value;
        }
        [Parameter]
        public EventCallback<string> TextChanged { get; set; }
        #endregion

        /// <summary>
        /// Sequence numbers 0 to 23 are fixed per call site so Blazor's diffing can match each
        /// frame across renders; reusing or reordering them breaks that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "fixed-text-field");
            builder.AddAttribute(2, "b-7s73p88o88");
            builder.OpenComponent<MudTextField<string>>(3);
            builder.AddComponentParameter(4, "Text", Text);
            // The clear button, switched on by Clearable below, is routed to ClearText.
            builder.AddComponentParameter(5, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearText));
            builder.AddComponentParameter(6, "FullWidth", FullWidth);
            builder.AddComponentParameter(7, "Disabled", Disabled);
            builder.AddComponentParameter(8, "Required", Required);
            builder.AddComponentParameter(9, "RequiredError", RequiredError);
            builder.AddComponentParameter(10, "Lines", Lines);
            builder.AddComponentParameter(11, "Clearable", true);
            builder.AddComponentParameter(12, "Class", GetTextFieldClass());
            builder.AddComponentParameter(13, "Style", "background-color: #fff;");
            // With Immediate set the inner field reacts to each input, and the 333 ms debounce
            // limits how often ValueChanged reaches OnTextChanged while the user types.
            builder.AddComponentParameter(14, "DebounceInterval", 333d);
            builder.AddComponentParameter(15, "Immediate", true);
            builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, OnTextChanged));
            builder.AddComponentParameter(17, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, EnterKeyPressed));
            builder.AddComponentParameter(18, "Label", Label);
            builder.AddComponentParameter(19, "Variant", Variant);
            builder.AddComponentParameter(20, "Adornment", Adornment);
            builder.AddComponentParameter(21, "AdornmentText", AdornmentText);
            builder.AddComponentParameter(22, "AdornmentIcon", AdornmentIcon);
            builder.AddComponentReferenceCapture(23, value => _textField = (MudTextField<string>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        #region Events
        /// <summary>
        /// Ignores every key except Enter; for Enter it blurs the inner field first and then raises
        /// OnPressedEnter.
        /// </summary>
        private async void EnterKeyPressed(KeyboardEventArgs args)
        {
            if (args.Key != "Enter") return;

            await _textField.BlurAsync();
            await OnPressedEnter.InvokeAsync();
        }

        /// <summary>
        /// Empties Text, blurs the inner field and passes the empty string to TextChanged, so a
        /// bound parent value is cleared too.
        /// </summary>
        private async Task ClearText()
        {
            Text = "";
            await _textField.BlurAsync();
            await TextChanged.InvokeAsync(Text);
        }

        /// <summary>
        /// Stores the value from the inner field in Text, so the next render passes it back down
        /// unchanged, and forwards the same value to TextChanged.
        /// </summary>
        private Task OnTextChanged(string text)
        {
            Text = text;
            return TextChanged.InvokeAsync(text);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Joins the caller's Class, the idle border class and the success and error classes when
        /// their flags are set; both can be set together. For example Class "w" with only Error
        /// true gives "w animated-border-idle  animated-border-error", with a double space where
        /// the success part is empty.
        /// </summary>
        private string GetTextFieldClass()
            => $"{Class} animated-border-idle {(Success ? "animated-border-success" : "")} {(Error ? "animated-border-error" : "")}";

        #endregion
    }
}
