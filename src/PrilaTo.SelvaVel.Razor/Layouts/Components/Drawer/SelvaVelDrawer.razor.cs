/*
 * Renders a side drawer whose vertical stack puts a navigation menu at the top and a footer line
 * at the bottom, with the render tree built by hand rather than from markup. BuildRenderTree lays
 * out the stack, BuildNavLinks supplies the menu's links, and the static helpers AddNavLink and
 * AddText emit each link and its text lines. Whether the Apps and Customizings links are enabled
 * depends on CloudCustomerService.IsLoggedIn. The component therefore subscribes to that service's
 * change event when it initializes, re-renders whenever the event fires, and unsubscribes when
 * disposed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;
using System;
using System.Reflection;

namespace PrilaTo.SelvaVel.Razor.Layouts.Components.Drawer
{
    public class SelvaVelDrawer : ComponentBase, IDisposable
    {
        [Inject]
        private CloudCustomerService CloudCustomerService { get; set; }
        [Inject]
        private InstallService InstallService { get; set; }
        /// <summary>
        /// Read on every render of the footer. It prefers the entry assembly's informational
        /// version, falls back to its assembly version, and finally falls back to "unknown".
        /// </summary>
        private string AppVersion
        {
            get
            {
                var infoVersion = Assembly.GetEntryAssembly()?
                      .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?
                      .InformationalVersion;

                // Only the text before the first plus sign is kept, so any build metadata appended
                // after a plus is dropped. A value without a plus passes through unchanged.
                return (infoVersion ?? Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "unknown")
                 .Split('+')[0];
            }
        }
        protected override void OnInitialized()
        {
            // Detached again in Dispose.
            CloudCustomerService.OnCloudCustomerChanged += OnCloudCustomerChanged;
        }

        public void Dispose()
        {
            CloudCustomerService.OnCloudCustomerChanged -= OnCloudCustomerChanged;
        }
        /// <summary>
        /// The event may be raised off the renderer's thread, so StateHasChanged is marshalled
        /// through InvokeAsync. A fresh render then re-reads IsLoggedIn for the link flags.
        /// </summary>
        private async void OnCloudCustomerChanged(object? s, object? e)
        {
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// SpaceBetween on the outer stack pushes the nav menu to the top and the footer to the
        /// bottom of the full-height div.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "selvavel-drawer mud-height-full");
            builder.OpenComponent<MudStack>(2);
            builder.AddComponentParameter(3, "Spacing", 4);
            builder.AddComponentParameter(4, "Justify", (Justify?)Justify.SpaceBetween);
            builder.AddComponentParameter(5, "Class", "mud-height-full");
            // Sequence numbers restart at 0 inside each RenderFragment lambda because every
            // fragment builds its own frame list.
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudNavMenu>(0);
                content.AddComponentParameter(1, "Rounded", true);
                content.AddComponentParameter(2, "Color", Color.Primary);
                content.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildNavLinks);
                content.CloseComponent();

                content.OpenComponent<MudStack>(4);
                content.AddComponentParameter(5, "Spacing", 4);
                content.AddComponentParameter(6, "AlignItems", (AlignItems?)AlignItems.Center);
                content.AddComponentParameter(7, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<MudText>(0);
                    footer.AddComponentParameter(1, "Typo", Typo.body2);
                    footer.AddComponentParameter(2, "Style", "color:var(--mud-palette-action-disabled)");
                    footer.AddComponentParameter(3, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(0, $"© {DateTime.Now.Year} - PrilaTo GmbH v{AppVersion}")));
                    footer.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildNavLinks(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 2);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(links =>
            {
                // Passing null for disabled leaves the Disabled parameter unset, so MudNavLink's
                // own default applies to Dashboard.
                AddNavLink(links, 0, "/dashboard", "material-symbols-outlined/lists", "Dashboard", null, false);

                links.OpenComponent<MudDivider>(1);
                links.CloseComponent();

                // These two links are enabled only while a cloud customer is logged in.
                AddNavLink(links, 2, "/apps", "material-symbols-outlined/phone_android", "Apps", !CloudCustomerService.IsLoggedIn, false);
                AddNavLink(links, 3, "/customizings", "material-symbols-outlined/extension", "Customizings", !CloudCustomerService.IsLoggedIn, false);
                // These links are always disabled and carry the extra "Coming soon ..." line.
                AddNavLink(links, 4, "/workflows", "material-symbols-outlined/rebase", "Workflows", true, true);
                AddNavLink(links, 5, "/reports", "material-symbols-outlined/receipt_long", "Reports", true, true);
                AddNavLink(links, 6, "/navigators", "material-symbols-outlined/navigation", "Navigator", true, true);
                AddNavLink(links, 7, "/odf", "material-symbols-outlined/contextual_token_add", "On-Demand", true, true);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each call is wrapped in its own region, so the fixed sequence numbers inside the helper
        /// can repeat across calls. The caller's sequence argument keeps the links apart when the
        /// tree is diffed.
        /// </summary>
        private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string icon, string title, bool? disabled, bool comingSoon)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudNavLink>(0);
            builder.AddComponentParameter(1, "Href", href);
            builder.AddComponentParameter(2, "Class", "ml-n3");
            // Disabled is added only when a value is given. Its sequence number stays 3 either
            // way, which keeps diffing stable when the parameter is absent.
            if (disabled.HasValue)
            {
                builder.AddComponentParameter(3, "Disabled", disabled.Value);
            }
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<MudStack>(0);
                link.AddComponentParameter(1, "Row", true);
                link.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
                link.AddComponentParameter(3, "Class", "mud-height-full py-2");
                link.AddComponentParameter(4, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudIcon>(0);
                    row.AddComponentParameter(1, "Icon", icon);
                    row.CloseComponent();

                    row.OpenComponent<MudStack>(2);
                    // Zero spacing keeps the title and the "Coming soon ..." line tight together.
                    // Links without that line use the stack's default spacing.
                    if (comingSoon)
                    {
                        row.AddComponentParameter(3, "Spacing", 0);
                    }
                    row.AddComponentParameter(4, "Justify", (Justify?)Justify.Center);
                    row.AddComponentParameter(5, "Class", "mud-height-full");
                    row.AddComponentParameter(6, "ChildContent", (RenderFragment)(texts =>
                    {
                        AddText(texts, 0, Typo.h6, title);
                        if (comingSoon)
                        {
                            AddText(texts, 1, Typo.body2, "Coming soon ...");
                        }
                    }));
                    row.CloseComponent();
                }));
                link.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses the same region scheme as AddNavLink, so the caller's sequence (0 for the title, 1
        /// for the note) is the only number that must differ between calls.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            builder.AddComponentParameter(2, "Class", "mr-3");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
