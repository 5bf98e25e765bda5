/*
 * Lays out a settings section as a horizontal MudStack: an icon on the left and, beside it, a
 * full-width vertical stack with the title, an optional subtitle and the caller's content. The
 * subtitle MudText is emitted only when GroupSubTitle is non-empty, and its negative top margin
 * class pulls it up toward the title. ChildContent is added last, so it always appears below the
 * title and any subtitle.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Settings
{
    public class SettingsGroup : ComponentBase
    {
        [Parameter]
        public string Icon { get; set; } = null!;
        [Parameter]
        public string GroupTitle { get; set; } = string.Empty;
        [Parameter]
        public string GroupSubTitle { get; set; } = string.Empty;
        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        /// <summary>
        /// The nested render fragments share one sequence range (0 to 19); each number stays unique
        /// across the whole method so diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                rowBuilder.OpenComponent<MudIcon>(3);
                rowBuilder.AddComponentParameter(4, "Icon", Icon);
                rowBuilder.CloseComponent();
                // Whitespace markup placed between the icon and the inner stack.
                rowBuilder.AddMarkupContent(5, "\r\n    ");
                rowBuilder.OpenComponent<MudStack>(6);
                rowBuilder.AddComponentParameter(7, "Spacing", 4);
                rowBuilder.AddComponentParameter(8, "Class", "mud-width-full");
                rowBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudText>(10);
                    stackBuilder.AddComponentParameter(11, "Typo", Typo.h6);
                    stackBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(13, GroupTitle)));
                    stackBuilder.CloseComponent();
                    // A null or empty subtitle skips sequences 14 to 18 entirely, so the title is
                    // followed directly by ChildContent.
                    if (!string.IsNullOrEmpty(GroupSubTitle))
                    {
                        stackBuilder.OpenComponent<MudText>(14);
                        stackBuilder.AddComponentParameter(15, "Typo", Typo.body2);
                        stackBuilder.AddComponentParameter(16, "Class", "mt-n4");
                        stackBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(18, GroupSubTitle)));
                        stackBuilder.CloseComponent();
                    }
                    stackBuilder.AddContent(19, ChildContent);
                }));
                rowBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
