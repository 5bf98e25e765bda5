using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace PrilaTo.Core.Razor.Lists
{
    /// <summary>
    /// Clickable row with a check-box style icon and caller content. Clicking toggles Selected
    /// unless the item is disabled.
    /// </summary>
    public class SelectionListItem : ComponentBase
    {
        /// <summary>
        /// Content of the item
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        /// <summary>
        /// If true, item can't be selected, and is grayed out
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Icon to display when item is not selected
        /// </summary>
        [Parameter]
        public string Icon { get; set; } = "material-symbols-outlined/check_box_outline_blank";

        /// <summary>
        /// Icon to display when item is selected
        /// </summary>
        [Parameter]
        public string SelectedIcon { get; set; } = "material-symbols-outlined/select_check_box";

        /// <summary>
        /// Color of the icon when item is selected
        /// </summary>
        [Parameter]
        public Color SelectedIconColor { get; set; } = Color.Success;

        /// <summary>
        /// Color of the icon when item is not selected
        /// </summary>
        [Parameter]
        public Color IconColor { get; set; }

        /// <summary>
        /// Whether or not the item is selected
        /// </summary>
        [Parameter]
        public bool Selected { get; set; }

        /// <summary>
        /// Callback triggered when item selection changes
        /// </summary>
        [Parameter]
        public EventCallback<bool> SelectedChanged { get; set; }

        /// <summary>
        /// Icon to display when item is neither selected nor unselected
        /// </summary>
        [Parameter]
        public string IndeterminateIcon { get; set; } = "material-symbols-outlined/indeterminate_check_box";

        /// <summary>
        /// Color of the icon when item is neither selected nor unselected
        /// </summary>
        [Parameter]
        public Color IndeterminateIconColor { get; set; } = Color.Success;

        /// <summary>
        /// Whether or not the item is neither selected nor unselected
        /// </summary>
        [Parameter]
        public bool Indeterminate { get; set; }

        /// <summary>
        /// Vertical alignment of the icon against the content, for content taller than one line.
        /// </summary>
        [Parameter]
        public AlignItems AlignItems { get; set; } = AlignItems.Center;

        /// <summary>
        /// Switches the row between the clickable and the disabled MudBlazor list styling, so a
        /// disabled row also looks inert.
        /// </summary>
        private string _clickableClass
        {
            get
            {
                if (!Disabled)
                {
                    return "mud-list-item-clickable";
                }

                return "mud-list-item-disabled";
            }
        }

        /// <summary>
        /// The local Selected is flipped before the callback runs, so the icon changes even when no
        /// parent binds SelectedChanged. A bound parent that passes a different value back
        /// overrides it on the next render.
        /// </summary>
        private void ItemClicked()
        {
            // Disabled rows still receive clicks, because only the CSS class changes. This guard
            // keeps them from toggling.
            if (Disabled)
            {
                return;
            }

            Selected = !Selected;
            // The returned task is not awaited, so an exception thrown in the parent's handler
            // does not surface here.
            SelectedChanged.InvokeAsync(Selected);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "selection-list-item mud-list-item mud-ripple flex-none px-4 py-3 " + _clickableClass);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ItemClicked));

            builder.OpenComponent<MudStack>(3);
            builder.AddComponentParameter(4, "Row", true);
            builder.AddComponentParameter(5, "Spacing", 4);
            builder.AddComponentParameter(6, "AlignItems", AlignItems);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                // Selected wins over Indeterminate. An item with both flags set shows the selected
                // icon.
                if (Selected)
                {
                    content.OpenComponent<MudIcon>(8);
                    content.AddComponentParameter(9, "Icon", SelectedIcon);
                    content.AddComponentParameter(10, "Color", SelectedIconColor);
                    content.CloseComponent();
                }
                else if (Indeterminate)
                {
                    // Each icon branch uses its own sequence numbers so the renderer treats the
                    // three icons as distinct frames.
                    content.OpenComponent<MudIcon>(11);
                    content.AddComponentParameter(12, "Icon", IndeterminateIcon);
                    content.AddComponentParameter(13, "Color", IndeterminateIconColor);
                    content.CloseComponent();
                }
                else
                {
                    content.OpenComponent<MudIcon>(14);
                    content.AddComponentParameter(15, "Icon", Icon);
                    content.AddComponentParameter(16, "Color", IconColor);
                    content.CloseComponent();
                }

                content.AddContent(17, ChildContent);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
