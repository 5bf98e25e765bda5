/*
 * Drives a module installation wizard that moves through a small set of states and renders one
 * panel per state. `StartInstallation`, triggered by the install button, switches to the download
 * panel and runs one of two async workflows. One installs only the defaults. The other installs
 * the defaults and then the newest version of the chosen module. Each workflow writes its outcome
 * into `_installState` and calls `StateHasChanged` so the matching panel replaces the progress
 * view. The parent learns of the end through `OnCancel` (cancel or close after an error) or
 * `OnClose` (finish after success).
 */
namespace PrilaTo.SelvaVel.Razor.Installer;

using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Animations;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using MudBlazor;
using System;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Renders a single wrapper div whose content depends entirely on `_installState`. The parent
/// supplies the module via `ModuleListItem`, receives the two callbacks and can add CSS classes
/// through `Class`.
/// </summary>
public class Installer : ComponentBase
{
    /// <summary>
    /// Builds the markup directly on the render tree. Every `Open`/`Add` call carries a fixed
    /// sequence number, and Blazor's diffing matches nodes by these numbers between renders. Each
    /// number must therefore stay tied to the same source position, and each state branch uses its
    /// own range. Renumbering or reusing a number in another branch makes the differ treat
    /// unrelated nodes as the same.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // The base classes are always present and `Class` is appended after a space. With the
        // default empty `Class` this yields a trailing space. A null `Class` also concatenates as
        // empty, so no exception occurs.
        __builder.AddAttribute(1, "class", "installer mud-height-full " + Class);
        // Exactly one case matches per render, so only the panel for the current state exists in
        // the tree. A state without a case would render the bare div.
        switch (_installState)
        {
            // Initial panel, since `_installState` starts as `Readme`. It shows a heading, a
            // backup warning and the cancel/install buttons. Nothing has been installed yet at
            // this point.
            case InstallState.Readme:
                __builder.OpenComponent<MudBlazor.MudStack>(2);
                __builder.AddComponentParameter(3, "Spacing", 8);
                __builder.AddComponentParameter(4, "Justify", new Justify?(Justify.SpaceBetween));
                __builder.AddComponentParameter(5, "AlignItems", new AlignItems?(AlignItems.Center));
                __builder.AddComponentParameter(6, "Class", "pt-12");
                // Child content is passed as nested `RenderFragment` lambdas. Each nesting level
                // gets its own builder parameter, and the sequence numbering stays continuous
                // across all levels.
                __builder.AddAttribute(7, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudBlazor.MudText>(8);
                    __builder2.AddComponentParameter(9, "Typo", Typo.h4);
                    __builder2.AddComponentParameter(10, "Align", MudBlazor.Align.Center);
                    __builder2.AddAttribute(11, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(12, "\r\n                    Wichtige Hinweise\r\n                ");
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(13, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(14);
                    __builder2.AddComponentParameter(15, "Spacing", 2);
                    __builder2.AddComponentParameter(16, "Class", "mb-16 px-8");
                    __builder2.AddAttribute(17, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudAlert>(18);
                        __builder3.AddComponentParameter(19, "Variant", Variant.Text);
                        __builder3.AddComponentParameter(20, "Severity", Severity.Info);
                        __builder3.AddAttribute(21, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.OpenComponent<MudBlazor.MudText>(22);
                            __builder4.AddComponentParameter(23, "Color", Color.Dark);
                            __builder4.AddAttribute(24, "ChildContent", (RenderFragment)((__builder5) =>
                            {
                                __builder5.AddMarkupContent(25, "Erstelle bitte ein Datenbank-Backup über den Servermanager um Datenverlust zu vermeiden.");
                            }
                        ));
                            __builder4.CloseComponent();
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(26, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(27);
                    __builder2.AddComponentParameter(28, "Row", true);
                    __builder2.AddComponentParameter(29, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddComponentParameter(30, "Justify", new Justify?(Justify.FlexEnd));
                    __builder2.AddComponentParameter(31, "Spacing", 4);
                    __builder2.AddComponentParameter(32, "Class", "mud-width-full");
                    __builder2.AddAttribute(33, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudButton>(34);
                        __builder3.AddComponentParameter(35, "Variant", Variant.Outlined);
                        __builder3.AddComponentParameter(36, "Color", Color.Default);
                        // Cancel here only notifies the parent. No install work has started, so
                        // there is nothing to undo.
                        __builder3.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ((() =>
                        {
                            return OnCancel.InvokeAsync();
                        }
                   ))));
                        __builder3.AddAttribute(38, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(39, "Abbrechen");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(40, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudButton>(41);
                        __builder3.AddComponentParameter(42, "Variant", Variant.Filled);
                        __builder3.AddComponentParameter(43, "Color", Color.Primary);
                        // The callback is created with this component as receiver, so Blazor
                        // re-renders after the handler returns. Because `StartInstallation` is
                        // `async void`, it returns at its first await, right after setting
                        // `Download`. That re-render is what makes the download panel appear while
                        // the work continues.
                        __builder3.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(StartInstallation)));
                        __builder3.AddAttribute(45, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(46, "Installieren");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                break;
            // Shown from the click until one of the install workflows writes a final state. The
            // shown code reports no progress, so the bar below is indeterminate.
            case InstallState.Download:
                __builder.OpenComponent<MudBlazor.MudStack>(47);
                __builder.AddComponentParameter(48, "Spacing", 8);
                __builder.AddComponentParameter(49, "Justify", new Justify?(Justify.SpaceBetween));
                __builder.AddComponentParameter(50, "AlignItems", new AlignItems?(AlignItems.Center));
                __builder.AddComponentParameter(51, "Style", "min-width:900px;");
                __builder.AddAttribute(52, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<AnimatedIcon>(53);
                    __builder2.AddComponentParameter(54, "Config", AnimatedIconService.CloudDownload);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(55, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(56);
                    __builder2.AddComponentParameter(57, "Spacing", 2);
                    __builder2.AddComponentParameter(58, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddAttribute(59, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudText>(60);
                        __builder3.AddComponentParameter(61, "Typo", Typo.h4);
                        __builder3.AddAttribute(62, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddMarkupContent(63, "Download wird durchgeführt");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(64, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudText>(65);
                        __builder3.AddComponentParameter(66, "Color", Color.Dark);
                        __builder3.AddAttribute(67, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(68, "Wir laden die zu installierenden Daten herunter");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(69, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudProgressLinear>(70);
                    // Indeterminate mode animates continuously without a value, matching the lack
                    // of any progress figure from `InstallService`.
                    __builder2.AddComponentParameter(71, "Indeterminate", true);
                    __builder2.AddComponentParameter(72, "Size", MudBlazor.Size.Large);
                    __builder2.AddComponentParameter(73, "Style", "max-width: 500px;");
                    __builder2.AddComponentParameter(74, "Class", "mb-4");
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                break;
            // Uses the same layout as the download panel and differs only in icon and texts.
            case InstallState.Unzip:
                __builder.OpenComponent<MudBlazor.MudStack>(75);
                __builder.AddComponentParameter(76, "Spacing", 8);
                __builder.AddComponentParameter(77, "Justify", new Justify?(Justify.SpaceBetween));
                __builder.AddComponentParameter(78, "AlignItems", new AlignItems?(AlignItems.Center));
                __builder.AddComponentParameter(79, "Style", "min-width:900px;");
                __builder.AddAttribute(80, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<AnimatedIcon>(81);
                    __builder2.AddComponentParameter(82, "Config", AnimatedIconService.GearsSettingsDouble);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(83, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(84);
                    __builder2.AddComponentParameter(85, "Spacing", 2);
                    __builder2.AddComponentParameter(86, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddAttribute(87, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudText>(88);
                        __builder3.AddComponentParameter(89, "Typo", Typo.h4);
                        __builder3.AddAttribute(90, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(91, "Modul wird installiert");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(92, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudText>(93);
                        __builder3.AddComponentParameter(94, "Color", Color.Dark);
                        __builder3.AddAttribute(95, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(96, "Das Modul wird fertig eingerichtet");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(97, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudProgressLinear>(98);
                    __builder2.AddComponentParameter(99, "Size", MudBlazor.Size.Large);
                    __builder2.AddComponentParameter(100, "Indeterminate", true);
                    __builder2.AddComponentParameter(101, "Style", "max-width: 500px;");
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                break;
            // Uses the same layout again, with the error icon and texts about cleaning up after a
            // failure.
            case InstallState.Clean:
                __builder.OpenComponent<MudBlazor.MudStack>(102);
                __builder.AddComponentParameter(103, "Spacing", 8);
                __builder.AddComponentParameter(104, "Justify", new Justify?(Justify.SpaceBetween));
                __builder.AddComponentParameter(105, "AlignItems", new AlignItems?(AlignItems.Center));
                __builder.AddComponentParameter(106, "Style", "min-width:900px;");
                __builder.AddAttribute(107, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<AnimatedIcon>(108);
                    __builder2.AddComponentParameter(109, "Config", AnimatedIconService.ErrorCrossHoverPinch);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(110, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(111);
                    __builder2.AddComponentParameter(112, "Spacing", 2);
                    __builder2.AddComponentParameter(113, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddAttribute(114, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudText>(115);
                        __builder3.AddComponentParameter(116, "Typo", Typo.h4);
                        __builder3.AddAttribute(117, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(118, "Installation wird bereinigt");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(119, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudText>(120);
                        __builder3.AddComponentParameter(121, "Color", Color.Dark);
                        __builder3.AddAttribute(122, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(123, "Es ist ein Fehler aufgetreten und wir bereinigen das System");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(124, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudProgressLinear>(125);
                    __builder2.AddComponentParameter(126, "Size", MudBlazor.Size.Large);
                    __builder2.AddComponentParameter(127, "Indeterminate", true);
                    __builder2.AddComponentParameter(128, "Style", "max-width: 500px;");
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                break;
            // Reached when a workflow returns false, throws or finds no usable module version. The
            // panel gives no detail about which step failed.
            case InstallState.Error:
                __builder.OpenComponent<MudBlazor.MudStack>(129);
                __builder.AddComponentParameter(130, "Spacing", 8);
                __builder.AddComponentParameter(131, "Justify", new Justify?(Justify.SpaceBetween));
                __builder.AddComponentParameter(132, "AlignItems", new AlignItems?(AlignItems.Center));
                __builder.AddComponentParameter(133, "Style", "min-width:900px;");
                __builder.AddAttribute(134, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<AnimatedIcon>(135);
                    __builder2.AddComponentParameter(136, "Config", AnimatedIconService.ErrorCrossHoverPinch);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(137, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(138);
                    __builder2.AddComponentParameter(139, "Spacing", 2);
                    __builder2.AddComponentParameter(140, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddAttribute(141, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudText>(142);
                        __builder3.AddComponentParameter(143, "Typo", Typo.h4);
                        __builder3.AddAttribute(144, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(145, "Installation fehlgeschlagen");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(146, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudText>(147);
                        __builder3.AddComponentParameter(148, "Color", Color.Dark);
                        __builder3.AddAttribute(149, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(150, "Es ist ein Fehler aufgetreten. Die Installation konnte nicht abgeschlossen werden");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(151, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(152);
                    __builder2.AddComponentParameter(153, "Row", true);
                    __builder2.AddComponentParameter(154, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddComponentParameter(155, "Justify", new Justify?(Justify.FlexEnd));
                    __builder2.AddComponentParameter(156, "Spacing", 4);
                    __builder2.AddComponentParameter(157, "Class", "mud-width-full");
                    __builder2.AddAttribute(158, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudButton>(159);
                        __builder3.AddComponentParameter(160, "Variant", Variant.Outlined);
                        __builder3.AddComponentParameter(161, "Color", Color.Default);
                        // Cancel is permanently disabled here. The only active action is the close
                        // button.
                        __builder3.AddComponentParameter(162, "Disabled", true);
                        __builder3.AddAttribute(163, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(164, "Abbrechen");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(165, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudButton>(166);
                        __builder3.AddComponentParameter(167, "Variant", Variant.Filled);
                        __builder3.AddComponentParameter(168, "Color", Color.Primary);
                        // Close on the error panel raises `OnCancel`, not `OnClose`. The parent
                        // therefore handles a failed install the same way as cancelling from the
                        // readme panel.
                        __builder3.AddComponentParameter(169, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ((() =>
                        {
                            return OnCancel.InvokeAsync();
                        }
                   ))));
                        __builder3.AddAttribute(170, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddMarkupContent(171, "Schließen");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                break;
            // Reached after either workflow succeeds. The module path also wrote the restart flag
            // before this panel could be rendered.
            case InstallState.Success:
                __builder.OpenComponent<MudBlazor.MudStack>(172);
                __builder.AddComponentParameter(173, "Spacing", 8);
                __builder.AddComponentParameter(174, "Justify", new Justify?(Justify.SpaceBetween));
                __builder.AddComponentParameter(175, "AlignItems", new AlignItems?(AlignItems.Center));
                __builder.AddComponentParameter(176, "Style", "min-width:900px;");
                __builder.AddAttribute(177, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<AnimatedIcon>(178);
                    __builder2.AddComponentParameter(179, "Config", AnimatedIconService.ApprovedChecked);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(180, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(181);
                    __builder2.AddComponentParameter(182, "Spacing", 2);
                    __builder2.AddComponentParameter(183, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddAttribute(184, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudText>(185);
                        __builder3.AddComponentParameter(186, "Typo", Typo.h4);
                        __builder3.AddAttribute(187, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(188, "Modul erfolgreich installiert");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(189, "\r\n                    ");
                        // The restart notice appears after both workflows. The `ApiNeedsRestart`
                        // property, however, is only written by `InstallModule`, not by
                        // `InstallDefaults`.
                        __builder3.OpenComponent<MudBlazor.MudAlert>(190);
                        __builder3.AddComponentParameter(191, "Variant", Variant.Text);
                        __builder3.AddComponentParameter(192, "Severity", Severity.Info);
                        __builder3.AddAttribute(193, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.OpenComponent<MudBlazor.MudText>(194);
                            __builder4.AddComponentParameter(195, "Color", Color.Dark);
                            __builder4.AddAttribute(196, "ChildContent", (RenderFragment)((__builder5) =>
                            {
                                __builder5.AddMarkupContent(197, "Der Easyjob Webzugriff muss jetzt über den Servermanager neu gestartet werden.");
                            }
                        ));
                            __builder4.CloseComponent();
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(198, "\r\n                ");
                    __builder2.OpenComponent<MudBlazor.MudStack>(199);
                    __builder2.AddComponentParameter(200, "Row", true);
                    __builder2.AddComponentParameter(201, "AlignItems", new AlignItems?(AlignItems.Center));
                    __builder2.AddComponentParameter(202, "Justify", new Justify?(Justify.FlexEnd));
                    __builder2.AddComponentParameter(203, "Spacing", 4);
                    __builder2.AddComponentParameter(204, "Class", "mud-width-full");
                    __builder2.AddAttribute(205, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudButton>(206);
                        __builder3.AddComponentParameter(207, "Variant", Variant.Outlined);
                        __builder3.AddComponentParameter(208, "Color", Color.Default);
                        // Cancel is disabled because the installation is already complete.
                        __builder3.AddComponentParameter(209, "Disabled", true);
                        __builder3.AddAttribute(210, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(211, "Abbrechen");
                        }
                    ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(212, "\r\n                    ");
                        __builder3.OpenComponent<MudBlazor.MudButton>(213);
                        __builder3.AddComponentParameter(214, "Variant", Variant.Filled);
                        __builder3.AddComponentParameter(215, "Color", Color.Primary);
                        // The only place `OnClose` is raised, so the parent receives it solely
                        // after a successful installation.
                        __builder3.AddComponentParameter(216, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ((() =>
                        {
                            return OnClose.InvokeAsync();
                        }
                   ))));
                        __builder3.AddAttribute(217, "ChildContent", (RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(218, "Fertigstellen");
                        }
                    ));
                        __builder3.CloseComponent();
                    }
                ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                break;
        }
        // Closes the wrapper div opened at the start. Each case closes its own top-level stack
        // before breaking, so the element nesting stays balanced for every state.
        __builder.CloseElement();
    }

    /// <summary>
    /// Raised by the readme cancel button and by the close button on the error panel.
    /// </summary>
    [Parameter]
    public EventCallback OnCancel { get; set; }

    [Parameter]
    public EventCallback OnClose { get; set; }

    /// <summary>
    /// The services are supplied by dependency injection before first render. `PropertiesService`
    /// stores the restart flag, and `InstallService` performs both install steps.
    /// </summary>
    [Inject]
    private PropertiesService PropertiesService { get; set; }

    [Inject]
    private CloudModuleService CloudModuleService { get; set; }

    [Inject]
    private InstallService InstallService { get; set; }

    [Inject]
    private AnimatedIconService AnimatedIconService { get; set; }

    /// <summary>
    /// The single piece of state shared by the rendering and the workflows. The workflows only
    /// change it and then call `StateHasChanged`; rendering reads it in the switch.
    /// </summary>
    private InstallState _installState = InstallState.Readme;

    /// <summary>
    /// When null, the install button installs only the defaults. Otherwise the newest version
    /// listed in `ModuleVersions` is installed.
    /// </summary>
    [Parameter]
    public ModuleListItemDto ModuleListItem { get; set; }

    /// <summary>
    /// Extra CSS classes appended to the wrapper div. Defaults to empty so the class attribute
    /// needs no null check.
    /// </summary>
    [Parameter]
    public string Class { get; set; } = string.Empty;

    /// <summary>
    /// Installs only the defaults and maps the outcome to a final state. True leads to `Success`;
    /// false or any exception leads to `Error`.
    /// </summary>
    private async Task InstallDefaults()
    {
        try
        {
            bool installDefaultsSucceeded = await InstallService.InstallDefaults();
            // The service's boolean result decides the panel directly. There is no retry, and no
            // other state is possible here.
            _installState = installDefaultsSucceeded ? InstallState.Success : InstallState.Error;
        }
        catch (Exception)
        {
            _installState = InstallState.Error;
        }
        finally
        {
            // Runs on every path, including after an exception, so the progress panel is always
            // replaced by the result panel.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Installs the defaults, then the newest module version, and stops at the first failure. Any
    /// early return or exception ends in `Error`, and the finally block always triggers a
    /// re-render.
    /// </summary>
    private async Task InstallModule()
    {
        try
        {
            // Guards against direct use without a module. The return still passes through the
            // finally block, so the error panel is rendered.
            if (ModuleListItem == null)
            {
                _installState = InstallState.Error;
                return;
            }

            // Newest Version determination
            var newestModuleVersion = ModuleListItem.ModuleVersions
                .OrderByDescending(x => new Version(x.VersionMajor, x.VersionMinor, x.VersionPatch))
                .FirstOrDefault();

            // Null only when `ModuleVersions` is empty. Versions are compared numerically as
            // `System.Version`, so with 1.2.10 and 1.10.0 the latter is chosen, because minor 10 >
            // 2. Equal versions keep list order, since `OrderByDescending` is stable. A negative
            // component makes the `Version` constructor throw, and a null list makes LINQ throw;
            // both are caught as `Error`.
            if (newestModuleVersion == null)
            {
                _installState = InstallState.Error;
                return;
            }

            // Ensure defaults are installed before
            bool installDefaultsSucceeded = await InstallService.InstallDefaults();
            // Defaults must succeed first. The module version is never installed when this step
            // returns false.
            if (installDefaultsSucceeded == false)
            {
                _installState = InstallState.Error;
                return;
            }

            // Install new Module Version
            bool installModuleSucceeded = await InstallService.InstallModuleVersion(ModuleListItem, newestModuleVersion);
            // Only reached after defaults succeeded. A false result here leaves the defaults
            // installed but still shows the error panel.
            if (installModuleSucceeded == false)
            {
                _installState = InstallState.Error;
                return;
            }

            // Restart needed
            _installState = InstallState.Success;
            // `Success` is set before the property write. If `SetPropertiesAsync` throws, the
            // catch overwrites it with `Error`, so success is only shown when the flag was stored
            // too. The flag value is the string "1".
            await PropertiesService.SetPropertiesAsync("PrilaTo.SelvaVel.ApiNeedsRestart", "1");
        }
        catch (Exception)
        {
            // Every exception from the steps above ends here without being rethrown or logged. It
            // only selects the error panel.
            _installState = InstallState.Error;
        }
        finally
        {
            StateHasChanged();
        }
    }

    /// <summary>
    /// Entry point of the install button. It is `async void` so it fits the `Action` the button
    /// callback wraps. Both workflows catch their own exceptions and re-render themselves, so
    /// nothing needs to flow back to the caller.
    /// </summary>
    private async void StartInstallation()
    {
        // Set synchronously before the first await, so the re-render that follows the click
        // already shows the download panel.
        _installState = InstallState.Download;

        // The presence of a module selects the workflow. Without one, only the defaults are
        // installed.
        if (ModuleListItem == null)
        {
            await InstallDefaults();
        }
        else
        {
            await InstallModule();
        }
    }


    /// <summary>
    /// The states of the wizard. `Readme` is the initial value of `_installState`, and `Error` and
    /// `Success` are the final states the workflows write. Each member must have a matching case in
    /// the render switch to display anything.
    /// </summary>
    private enum InstallState
    {
        Readme,
        Download,
        Unzip,
        Clean,
        Error,
        Success
    }
}
