/*
 * Renders a filled MudButton inside a wrapper div and passes the caller's icon, disabled flag,
 * child content and click handler through to it. The button's classes are fixed padding, then the
 * caller's Class, then "active" when IsActive is true.
 */
namespace PrilaTo.Core.Razor.Buttons;

using PrilaTo.Core.Razor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

public class AppBarMenuButton : ComponentBase
{
    [Parameter]
    public string StartIcon { get; set; } = string.Empty;

    [Parameter]
    public string Class { get; set; } = string.Empty;

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool IsActive { get; set; }

    /// <summary>
    /// Yields "active" or an empty string. When empty, the class string ends in a space: Class "x"
    /// while inactive gives "px-8 pt-9 pb-6 x ".
    /// </summary>
    private string _isActiveClass
    {
        get
        {
            if (!IsActive)
            {
                return "";
            }
            return "active";
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "b-6dczyo2xht");
        builder.OpenComponent<MudButton>(2);
        builder.AddComponentParameter(3, "Class", "px-8 pt-9 pb-6 " + Class + " " + _isActiveClass);
        builder.AddComponentParameter(4, "Variant", Variant.Filled);
        // Wraps ButtonClicked as a MouseEventArgs callback bound to this component; the mouse
        // arguments are dropped.
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ButtonClicked));
        builder.AddComponentParameter(6, "StartIcon", StartIcon);
        builder.AddComponentParameter(7, "Disabled", Disabled);
        builder.AddAttribute(8, "ChildContent", new RenderFragment(contentBuilder =>
        {
            contentBuilder.AddContent(9, ChildContent);
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private MudBlazor.Color GetColor()
    {
        if (IsActive)
        {
            return Color.Primary;
        }
        return Color.Warning;
    }

    /// <summary>
    /// Forwards the click to the parent's OnClick. The returned task is not awaited, and with no
    /// handler bound the call does nothing.
    /// </summary>
    private void ButtonClicked()
    {
        OnClick.InvokeAsync();
    }

    [Inject]
    private ThemeService ThemeService { get; set; } = null!;

    [Inject]
    private ApplicationService ApplicationService { get; set; } = null!;
}
