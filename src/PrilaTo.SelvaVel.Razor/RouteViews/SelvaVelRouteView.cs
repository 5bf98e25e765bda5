/*
 * Route view that requires a login. A page type without the Anonymous attribute needs a logged-in
 * user unless it is the Home page. If that check fails, it navigates to "/" and skips rendering
 * the requested page. Otherwise it renders normally through RouteView.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Attributes;
using PrilaTo.SelvaVel.Razor.Pages.Home;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.RouteViews;

public class SelvaVelRouteView : RouteView
{
    [Inject] private CloudCustomerService CloudCustomerService { get; set; } = null!;
    [Inject] private LoginService LoginService { get; set; } = null!;
    [Inject] private NavigationService NavigationService { get; set; } = null!;

    protected override void Render(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        var routeData = RouteData;
        // The attribute is looked up on the routed page type itself.
        var anonymous = routeData.PageType.GetCustomAttribute<Anonymous>() != null;

        try
        {
            if (!anonymous && NeedsLogin(routeData))
            {
                NavigationService.NavigateTo("/");
            }
        }
        finally
        {
            // A page that sends the user back to "/" is not rendered on the way.
            if (anonymous || !NeedsLogin(routeData))
                base.Render(builder);
        }
    }

    private bool NeedsLogin(RouteData routeData)
    {
        // Home is exempt, so it renders even when no user is logged in.
        return LoginService.LoggedInUser == null && routeData.PageType != typeof(Home);
    }
}
