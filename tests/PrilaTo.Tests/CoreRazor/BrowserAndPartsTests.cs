using System.Globalization;
using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using PinguApps.Blazor.QRCode;
using PrilaTo.Core.Dto.Responses;
using PrilaTo.Core.Razor.Apk;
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
    public async Task The_download_QR_code_carries_the_web_service_address()
    {
        var handler = new TestHandler(request => CoreServices.SignIn(request) ?? (request.RequestUri!.AbsolutePath == "/api.ms/core/webservice"
            ? TestHandler.Json(new WebApiInformation { Host = "lager.local", Port = 5180, UseSSL = true })
            : TestHandler.Status(HttpStatusCode.NotFound)));
        await using var ctx = new BunitContext();
        var provider = await CoreServices.SignedInAsync(handler, services => services.AddSingleton<IJSRuntime>(ctx.JSInterop.JSRuntime));
        foreach (var type in new[] { typeof(ApiService), typeof(MsPropertyService), typeof(ApplicationService), typeof(JsRuntimeService) })
            ctx.Services.AddSingleton(type, provider.GetRequiredService(type));
        ctx.Services.AddMudServices();
        ctx.Services.AddScoped<MsSnackbarService>();
        ctx.Services.AddSingleton<ThemeService>();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.Render<MudPopoverProvider>();

        var downloader = ctx.Render<ApkDownloader>(p => p.Add(x => x.Folder, " Apps ").Add(x => x.Filename, "PrilaTo.APK"));

        downloader.WaitForAssertion(() => Assert.StartsWith("https://lager.local:5180/apps/prilato.apk?host=lager.local&port=5180&usessl=True&timestamp=",
            downloader.FindComponent<QRCode>().Instance.Data));
    }

    [Fact]
    public async Task A_culture_switch_sets_the_cultures_and_is_kept_in_storage()
    {
        await using var ctx = new BunitContext();
        using var provider = CoreServices.Build(new TestHandler(_ => TestHandler.Status(HttpStatusCode.NotFound)),
            services => services.AddSingleton<IJSRuntime>(ctx.JSInterop.JSRuntime));
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        var (culture, uiCulture) = (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
        try
        {
            await provider.CreateScope().ServiceProvider.GetRequiredService<LocalizationService>().SetCulture("fr");

            Assert.Equal("fr", CultureInfo.DefaultThreadCurrentUICulture!.Name);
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
        var wizard = ctx.Render<Wizard>(p => p.AddChildContent<WizardStep>(s => s.Add(x => x.Heading, "Check"))
            .AddChildContent<WizardStep>(s => s.Add(x => x.Heading, "Optional").Add(x => x.Optional, true))
            .AddChildContent<WizardStep>(s => s.Add(x => x.Heading, "End")));
        var steps = wizard.Instance.Steps;

        Assert.False(wizard.Instance.CanGoNext());
        await wizard.InvokeAsync(() => steps[0].TestState = TestState.Passed);
        Assert.True(wizard.Instance.CanGoNext());
        await wizard.InvokeAsync(wizard.Instance.GoNext);
        Assert.Equal(TestState.Running, steps[1].TestState);
        Assert.True(wizard.Instance.CanGoNext());
        await wizard.InvokeAsync(wizard.Instance.GoNext);
        Assert.False(wizard.Instance.CanGoNext());
    }
}
