/*
 * Renders single library components with bUnit and checks what they show, and exercises
 * NavigationService and the culture switch directly. Tests that need the API sign in through
 * CoreServices.SignedInAsync and copy the signed-in singletons into the bUnit context, so the
 * components and the test share one ApiService. LibraryContext registers the library as
 * AddPrilaToApplication does, with the Zebra and vibrator services replaced. JS interop is loose
 * throughout, so calls to functions that were not set up return defaults instead of failing.
 */
using System.Globalization;
using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using PinguApps.Blazor.QRCode;
using PrilaTo.Core.Dto.Responses;
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Animations;
using PrilaTo.Core.Razor.Apk;
using PrilaTo.Core.Razor.Buttons.FatFingerAnimatedIconButton;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.Core.Razor.Layouts;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Wizard;
using PrilaTo.Core.Razor.Wizard.Components;
using PrilaTo.Core.Razor.Wizard.Enums;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.CoreRazor;

/// <summary>The app download QR code, the culture switch, navigation history and the wizard.</summary>
public class BrowserAndPartsTests
{
    [Fact]
    public async Task The_download_QR_code_carries_the_web_service_address_and_a_failed_request_is_shown()
    {
        // The handler's lambda captures this variable, so changing it later changes what the web
        // service endpoint answers for the second render.
        var serviceStatus = HttpStatusCode.OK;
        // SignIn answers the sign-in requests and gives null for everything else, which then falls
        // through to this fake.
        var handler = new TestHandler(request => CoreServices.SignIn(request) ?? (request.RequestUri!.AbsolutePath == "/api.ms/core/webservice"
            ? TestHandler.Json(new WebApiInformation { Host = "lager.local", Port = 5180, UseSSL = true }, serviceStatus)
            : TestHandler.Status(HttpStatusCode.NotFound)));
        await using var ctx = new BunitContext();
        var provider = await CoreServices.SignedInAsync(handler, services => services.AddSingleton<IJSRuntime>(ctx.JSInterop.JSRuntime));
        // The components must see the same signed-in instances as the provider, so each one is
        // copied in as a singleton instead of being registered anew.
        foreach (var type in new[] { typeof(ApiService), typeof(MsPropertyService), typeof(ApplicationService), typeof(JsRuntimeService) })
            ctx.Services.AddSingleton(type, provider.GetRequiredService(type));
        ctx.Services.AddMudServices();
        ctx.Services.AddScoped<MsSnackbarService>();
        ctx.Services.AddSingleton<ThemeService>();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // MudBlazor components that open popovers need a MudPopoverProvider rendered in the same
        // context.
        ctx.Render<MudPopoverProvider>();

        // The folder and file name are given padded and in mixed case. The expected address below
        // shows them trimmed and lowered, so " Apps " and "PrilaTo.APK" become apps/prilato.apk.
        var downloader = ctx.Render<ApkDownloader>(p => p.Add(x => x.Folder, " Apps ").Add(x => x.Filename, "PrilaTo.APK"));

        // Only the start of the address is compared, because it ends with a timestamp.
        downloader.WaitForAssertion(() => Assert.StartsWith("https://lager.local:5180/apps/prilato.apk?host=lager.local&port=5180&usessl=True&timestamp=",
            downloader.FindComponent<QRCode>().Instance.Data));

        // From now on the web service request fails, so the second downloader has to report the
        // error through a snackbar.
        serviceStatus = HttpStatusCode.InternalServerError;
        var snackbars = ctx.Render<MudSnackbarProvider>();
        ctx.Render<ApkDownloader>(p => p.Add(x => x.Folder, "apps").Add(x => x.Filename, "prilato.apk"));

        snackbars.WaitForAssertion(() => Assert.Contains("Fehler beim Abrufen der Webservice-Informationen.", snackbars.Markup));
    }

    /// <summary>A context with the library's services as AddPrilaToApplication registers them.</summary>
    private static BunitContext LibraryContext()
    {
        var ctx = new BunitContext();
        ctx.Services.AddPrilaToApplication(o => o.ApplicationName = "Tests");
        // These two are registered after AddPrilaToApplication, and the last registration is the
        // one used when a single instance is resolved.
        ctx.Services.AddSingleton<IZebraService, MockZebraService>();
        ctx.Services.AddSingleton<IVibratorService>(new ComponentJobTests.NoVibrator());
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        return ctx;
    }

    [Fact]
    public async Task An_animated_button_shows_the_callers_colours_and_trigger()
    {
        await using var ctx = LibraryContext();

        var button = ctx.Render<FatFingerAnimatedIconButton>(p => p.Add(x => x.Source, "scan")
            .Add(x => x.PrimaryColor, "#112233").Add(x => x.SecondaryColor, "#445566").Add(x => x.Trigger, AnimationTrigger.LoopOnHover));

        var icon = button.Find("lord-icon");
        // Both colours go into one colors attribute as primary: and secondary: pairs, and the
        // LoopOnHover trigger becomes loop-on-hover.
        Assert.Equal("primary:#112233,secondary:#445566", icon.GetAttribute("colors"));
        Assert.Equal("loop-on-hover", icon.GetAttribute("trigger"));
    }

    [Fact]
    public async Task A_layout_that_was_left_is_no_longer_called_by_the_drawer()
    {
        await using var ctx = LibraryContext();
        ctx.Render<TopAppBarWithClippedDrawerLayout>(p => p.Add(x => x.Body, (RenderFragment)(b => b.AddContent(0, "Seite"))));

        // Disposing every rendered component ends the layout's life. After that, neither of the
        // singleton drawer's two events may keep a handler.
        await ctx.DisposeComponentsAsync();

        var drawer = ctx.Services.GetRequiredService<DrawerService>();
        foreach (var name in new[] { nameof(DrawerService.OnDrawerOpened), nameof(DrawerService.OnDrawerClosed) })
            Assert.Null(SelvaVel.NavigationTests.Handlers(drawer, name));
    }

    [Fact]
    public async Task A_culture_switch_sets_the_cultures_and_is_kept_in_storage()
    {
        await using var ctx = new BunitContext();
        using var provider = CoreServices.Build(new TestHandler(_ => TestHandler.Status(HttpStatusCode.NotFound)),
            services => services.AddSingleton<IJSRuntime>(ctx.JSInterop.JSRuntime));
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // The default cultures are process-wide, so they are saved here and restored in finally to
        // leave other tests unaffected.
        var (culture, uiCulture) = (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
        try
        {
            await provider.CreateScope().ServiceProvider.GetRequiredService<LocalizationService>().SetCulture("fr");

            Assert.Equal("fr", CultureInfo.DefaultThreadCurrentUICulture!.Name);
            // The choice must be written to localStorage under BlazorCulture through the context's
            // JS runtime.
            Assert.Equal(["BlazorCulture", "fr"], ctx.JSInterop.VerifyInvoke("localStorage.setItem").Arguments);
        }
        finally
        {
            (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = (culture, uiCulture);
        }
    }

    [Fact]
    public void Navigation_history_goes_back_and_forward_and_a_new_page_drops_the_forward_part()
    {
        // Trace: /a and /b are shown; going back shows /a; going back again from the start shows
        // nothing; going forward shows /b; /c is appended after /b; going forward at the end shows
        // nothing.
        var navigation = new NavigationService();
        var shown = new List<string>();
        navigation.OnNavigationChanged += shown.Add;

        navigation.NavigateTo("/a");
        navigation.NavigateTo("/b");
        navigation.GoBack();
        navigation.GoBack();
        navigation.GoForward();
        navigation.NavigateTo("/c");
        navigation.GoForward();

        Assert.Equal(["/a", "/b", "/a", "/b", "/c"], shown);
        Assert.Equal(["/a", "/b", "/c"], navigation.GetNavigationHistory());
    }

    [Fact]
    public async Task The_wizard_goes_on_only_from_a_passed_or_optional_step()
    {
        await using var ctx = new BunitContext();
        ctx.Services.AddMudServices();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // There are three steps: the first has to pass before the wizard can go on, the second is
        // Optional, and the third is the last.
        var wizard = ctx.Render<Wizard>(p => p.AddChildContent<WizardStep>(s => s.Add(x => x.Heading, "Check"))
            .AddChildContent<WizardStep>(s => s.Add(x => x.Heading, "Optional").Add(x => x.Optional, true))
            .AddChildContent<WizardStep>(s => s.Add(x => x.Heading, "End")));
        var steps = wizard.Instance.Steps;

        // The first step has not passed yet, so going on is refused.
        Assert.False(wizard.Instance.CanGoNext());
        await wizard.InvokeAsync(() => steps[0].TestState = TestState.Passed);
        Assert.True(wizard.Instance.CanGoNext());
        await wizard.InvokeAsync(wizard.Instance.GoNext);
        // Going on puts the next step into Running.
        Assert.Equal(TestState.Running, steps[1].TestState);
        // An Optional step lets the wizard go on while it is still Running.
        Assert.True(wizard.Instance.CanGoNext());
        await wizard.InvokeAsync(wizard.Instance.GoNext);
        // From the last step there is nowhere to go.
        Assert.False(wizard.Instance.CanGoNext());
    }
}
