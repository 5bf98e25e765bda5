/*
 * Renders a system-check panel inside a wizard step, with one status row each for the installed
 * application, the database server, the network share and the web API, followed by a success or
 * error banner. The component subscribes to SystemCheckService's change event and starts a check
 * after its first render unless one is already running. On each change it copies the overall
 * result onto the cascading wizard step and re-renders. The markup is built by hand with
 * RenderTreeBuilder and MudBlazor components, and a cell shows a skeleton placeholder until its
 * check succeeds. Two private flags, toggled by arrow buttons, expand detail rows filled from the
 * activation-info and connection-settings services.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Wizard.Components;
using PrilaTo.Core.Razor.Wizard.Enums;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Pages.Home.Components;

public class SystemCheckContent : ComponentBase, IDisposable
{
    /// <summary>
    /// Height of every skeleton drawn by BuildSkeleton, so all pending cells have the same height.
    /// </summary>
    private const string SkeletonHeight = "20px";

    /// <summary>
    /// Both flags start false, so detail rows stay hidden until the arrow in the matching status
    /// row is clicked. Nothing resets them when a new check starts, so expanded rows stay in the
    /// table while that row's value shows a skeleton.
    /// </summary>
    private bool _activationInfoVisible;
    private bool _dbInfoVisible;

    /// <summary>
    /// Receives the overall check state in OnSystemCheckChanged, so the surrounding wizard can
    /// react to success or failure.
    /// </summary>
    [CascadingParameter]
    public WizardStep? ParentWizardStep { get; set; }

    [Inject]
    private SystemCheckService SystemCheckService { get; set; } = default!;

    [Inject]
    private ActivationInfoService ActivationInfoService { get; set; } = default!;

    [Inject]
    private ConnectionSettingsService ConnectionSettingsService { get; set; } = default!;

    [Inject]
    private SetupConfigService SetupConfigService { get; set; } = default!;

    [Inject]
    private WebAppService WebAppService { get; set; } = default!;

    [Inject]
    private DataShareService DataShareService { get; set; } = default!;

    [Inject]
    private IFolderOpenerService FolderOpenerService { get; set; } = default!;

    /// <summary>
    /// Wraps the content in a MudGrid with one MudItem spanning all 12 columns at the xs
    /// breakpoint, so the panel fills the fixed-width container.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "easyjob-info fade-in-and-scale");
        builder.AddAttribute(2, "style", "width: 666px;");
        builder.OpenComponent<MudGrid>(3);
        builder.AddComponentParameter(4, "Spacing", 16);
        // Sequence numbers in a child fragment start again at 0 because the child component
        // renders that fragment in its own frame.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(0);
            gridBuilder.AddComponentParameter(1, "xs", 12);
            gridBuilder.AddAttribute(2, "ChildContent", (RenderFragment)BuildContent);
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Subscribing here runs before the first render, and so before OnAfterRenderAsync starts the
    /// check, so even the earliest state changes reach this component.
    /// </summary>
    protected override void OnInitialized()
    {
        // The lambda mirrors the overall result onto the parent wizard step and re-renders. The
        // event may fire for checks that were not started here, such as the re-check button. With
        // no cascading WizardStep, this throws a NullReferenceException at the first change.
        // Dispose removes it again.
        SystemCheckService.SystemCheckChanged += OnSystemCheckChanged;
    }

    /// <summary>
    /// Sender and arguments are ignored; the current state is always read back from the service.
    /// </summary>
    private void OnSystemCheckChanged(object? s, EventArgs args)
    {
        ParentWizardStep!.TestState = SystemCheckService.SystemTestState;

        // Needed because the event comes from the service and not from a UI event on this
        // component, which Blazor would follow with a re-render on its own.
        StateHasChanged();
    }

    /// <summary>
    /// Blazor calls this when the component leaves the page, so the service stops calling back into
    /// a removed component.
    /// </summary>
    public void Dispose()
    {
        SystemCheckService.SystemCheckChanged -= OnSystemCheckChanged;
    }

    /// <summary>
    /// The check starts after the first render, so the table first appears with skeletons. Skipping
    /// it while the state is Active keeps a second check from starting over one that is still
    /// running. A finished Success or Error state does not block it, so showing the component again
    /// runs a fresh check.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && SystemCheckService.SystemTestState != TestState.Active)
        {
            await SystemCheckService.CheckSystemAsync();
        }
    }

    /// <summary>
    /// Stacks the heading, the status table and at most one banner. The state holds a single value,
    /// so the success and error banners never appear together, and None or Active shows neither.
    /// </summary>
    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 8);
        builder.AddComponentParameter(2, "Class", "wfull");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(stackBuilder =>
        {
            stackBuilder.OpenComponent<MudText>(0);
            stackBuilder.AddComponentParameter(1, "Typo", Typo.h6);
            stackBuilder.AddComponentParameter(2, "Align", Align.Center);
            stackBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Easyjob")));
            stackBuilder.CloseComponent();

            stackBuilder.OpenComponent<MudSimpleTable>(4);
            stackBuilder.AddComponentParameter(5, "Elevation", 0);
            stackBuilder.AddComponentParameter(6, "Class", "wfull");
            stackBuilder.AddAttribute(7, "ChildContent", (RenderFragment)BuildTable);
            stackBuilder.CloseComponent();

            if (SystemCheckService.SystemTestState == TestState.Success)
            {
                // A RenderFragment added as content is rendered inline as its own region, so its
                // sequence numbers do not clash with the ones used here.
                stackBuilder.AddContent(8, (RenderFragment)BuildSuccessAlert);
            }

            if (SystemCheckService.SystemTestState == TestState.Error)
            {
                stackBuilder.AddContent(9, (RenderFragment)BuildErrorAlert);
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each detail block is emitted right after its status row, which places the expanded rows
    /// directly under the row whose arrow toggled them.
    /// </summary>
    private void BuildTable(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tbody");
        builder.AddAttribute(1, "class", "wfull");

        // Only this first row sets the icon cell style, which sizes the icon column. The toggle
        // lambda flips the field, and the re-render that follows the click makes the new value
        // take effect.
        BuildStatusRow(builder, SystemCheckService.EasyjobState, "Easyjob", "width:30px;",
            BuildExpandableValue(SystemCheckService.EasyjobState, SetupConfigService.EasyjobVersion, _activationInfoVisible,
                () => _activationInfoVisible = !_activationInfoVisible));

        if (_activationInfoVisible)
        {
            BuildActivationInfoRows(builder);
        }

        // With no connection settings the server name is null, and AddContent renders nothing for
        // it.
        BuildStatusRow(builder, SystemCheckService.DbState, "SQL-Server", null,
            BuildExpandableValue(SystemCheckService.DbState, ConnectionSettingsService.ConnectionSettings?.Server, _dbInfoVisible,
                () => _dbInfoVisible = !_dbInfoVisible));

        if (_dbInfoVisible)
        {
            BuildInfoRow(builder, "SQL-Datenbank", ConnectionSettingsService.ConnectionSettings?.Database);
            // GetDatabaseVersion is called again on every render while this block is expanded.
            BuildInfoRow(builder, "Database - Version", ConnectionSettingsService.GetDatabaseVersion());
            BuildInfoRow(builder, "Database ID", ActivationInfoService.DatabaseId);
        }

        // These two rows cannot be expanded. Their method groups are converted to RenderFragment
        // and read the service state when rendered.
        BuildStatusRow(builder, SystemCheckService.ShareState, "Netzwerkfreigabe", null, BuildShareValue);
        BuildStatusRow(builder, SystemCheckService.WebAppState, "Easyjob Web-Api", null, BuildWebAppValue);

        builder.CloseElement();
    }

    /// <summary>
    /// Builds three cells: an icon coloured by the state, the bold title and the supplied value
    /// fragment. The style attribute is added only when given, so rows passing null get no style at
    /// all.
    /// </summary>
    private void BuildStatusRow(RenderTreeBuilder builder, TestState state, string title, string? iconCellStyle, RenderFragment value)
    {
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        if (iconCellStyle != null)
        {
            builder.AddAttribute(2, "style", iconCellStyle);
        }
        builder.OpenComponent<MudIcon>(3);
        builder.AddComponentParameter(4, "Color", TestState2Color(state));
        builder.AddComponentParameter(5, "Icon", TestState2Icon(state));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(6, "td");
        builder.OpenElement(7, "strong");
        builder.AddContent(8, title);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(9, "td");
        builder.AddContent(10, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Returns a fragment that captures state, text, expanded and toggle at call time and runs only
    /// when rendered. BuildTable calls it on every render, so it always reflects the current flags.
    /// </summary>
    private RenderFragment BuildExpandableValue(TestState state, object? text, bool expanded, Action toggle) => builder =>
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 0);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(stackBuilder =>
        {
            stackBuilder.OpenComponent<MudStack>(0);
            stackBuilder.AddComponentParameter(1, "Row", true);
            stackBuilder.AddComponentParameter(2, "Justify", Justify.SpaceBetween);
            stackBuilder.AddComponentParameter(3, "AlignItems", AlignItems.Center);
            stackBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                // The text and arrow button appear only on Success. Every other state, Error
                // included, shows a skeleton, so details cannot be expanded after a failed check.
                if (state == TestState.Success)
                {
                    rowBuilder.OpenElement(0, "span");
                    rowBuilder.AddContent(1, text);
                    rowBuilder.CloseElement();
                    rowBuilder.OpenComponent<MudIconButton>(2);
                    // The arrow points up while expanded and down while collapsed.
                    rowBuilder.AddComponentParameter(3, "Icon", expanded ? "material-symbols-outlined/arrow_drop_up" : "material-symbols-outlined/arrow_drop_down");
                    rowBuilder.AddComponentParameter(4, "Size", Size.Small);
                    // Creating the callback with this as receiver makes Blazor re-render this
                    // component after the toggle runs.
                    rowBuilder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, toggle));
                    rowBuilder.CloseComponent();
                    return;
                }

                BuildSkeleton(rowBuilder);
            }));
            stackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Each value goes through BuildInfoRow, which renders it with AddContent, so null values give
    /// an empty cell. Only the server key row gets an extra CSS class.
    /// </summary>
    private void BuildActivationInfoRows(RenderTreeBuilder builder)
    {
        BuildInfoRow(builder, "Easyjob - Edition", ActivationInfoService.EasyjobEdition);
        BuildInfoRow(builder, "Major Version", ActivationInfoService.MajorVersion);
        BuildInfoRow(builder, "Valid Version", ActivationInfoService.ValidVersion);
        BuildInfoRow(builder, "Last Day Use", ActivationInfoService.LastDayUse);
        BuildInfoRow(builder, "Language", ActivationInfoService.Language);
        BuildInfoRow(builder, "Server Key", ActivationInfoService.ServerKey, "text-wrap-50");
        BuildInfoRow(builder, "Customer Code", ActivationInfoService.CustomerCode);
        BuildInfoRow(builder, "Company Name", ActivationInfoService.CustomerName);
        BuildInfoRow(builder, "Company Name 2", ActivationInfoService.CustomerName2);
        BuildInfoRow(builder, "Street", ActivationInfoService.CustomerStreet);
        BuildInfoRow(builder, "Street 2", ActivationInfoService.CustomerStreet2);
        BuildInfoRow(builder, "Street 3", ActivationInfoService.CustomerStreet3);
        BuildInfoRow(builder, "ZIP Code", ActivationInfoService.CustomerZipCode);
        BuildInfoRow(builder, "City", ActivationInfoService.CustomerCity);
        BuildInfoRow(builder, "State", ActivationInfoService.CustomerState);
        BuildInfoRow(builder, "Country", ActivationInfoService.CustomerCountry);
        BuildInfoRow(builder, "Email", ActivationInfoService.CustomerEmail);
        BuildInfoRow(builder, "Web", ActivationInfoService.CustomerWeb);
        BuildInfoRow(builder, "Phone", ActivationInfoService.CustomerPhone);
        BuildInfoRow(builder, "Fax", ActivationInfoService.CustomerFax);

        // The work-items row appears only when the list is non-null; an empty list still renders
        // the row with an empty ul.
        if (ActivationInfoService.ActivatedWorkItems != null)
        {
            builder.OpenElement(0, "tr");
            builder.AddMarkupContent(1, "<td></td>");
            builder.OpenElement(2, "td");
            builder.AddContent(3, "WorkItems");
            builder.CloseElement();
            builder.OpenElement(4, "td");
            builder.OpenElement(5, "ul");
            // Reusing sequence numbers 6 and 7 on each pass is the usual pattern for loops in a
            // render tree.
            foreach (int workItem in ActivationInfoService.ActivatedWorkItems)
            {
                builder.OpenElement(6, "li");
                builder.AddContent(7, workItem);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        BuildInfoRow(builder, "Companies", ActivationInfoService.Companies);
        BuildInfoRow(builder, "WebApp", ActivationInfoService.WebApp);
        BuildInfoRow(builder, "Scanner", ActivationInfoService.Scanner);
        BuildInfoRow(builder, "OBU", ActivationInfoService.OBU);
        BuildInfoRow(builder, "RPstock", ActivationInfoService.RPstock);
        BuildInfoRow(builder, "FLCP", ActivationInfoService.FLCP);
        BuildInfoRow(builder, "Multisite", ActivationInfoService.Multisite);
        BuildInfoRow(builder, "TC", ActivationInfoService.TC);
        BuildInfoRow(builder, "MC", ActivationInfoService.MC);
        BuildInfoRow(builder, "VET", ActivationInfoService.VET);
        BuildInfoRow(builder, "QA", ActivationInfoService.QA);
        BuildInfoRow(builder, "CRM", ActivationInfoService.CRM);
        BuildInfoRow(builder, "TP", ActivationInfoService.TP);
        BuildInfoRow(builder, "Batchload", ActivationInfoService.Batchload);
        BuildInfoRow(builder, "ATP", ActivationInfoService.ATP);
        BuildInfoRow(builder, "PAT", ActivationInfoService.PAT);
        BuildInfoRow(builder, "BTP", ActivationInfoService.BTP);
        BuildInfoRow(builder, "DMS", ActivationInfoService.DMS);
        BuildInfoRow(builder, "LPF", ActivationInfoService.LPF);
        BuildInfoRow(builder, "CM", ActivationInfoService.CM);
        BuildInfoRow(builder, "MDB", ActivationInfoService.MDB);
        BuildInfoRow(builder, "WF2", ActivationInfoService.WF2);
        BuildInfoRow(builder, "WS", ActivationInfoService.WS);
        BuildInfoRow(builder, "SLM", ActivationInfoService.SLM);
        BuildInfoRow(builder, "OsTD", ActivationInfoService.OsTD);
        BuildInfoRow(builder, "CC", ActivationInfoService.CC);
        BuildInfoRow(builder, "DF", ActivationInfoService.DF);
        BuildInfoRow(builder, "BIC", ActivationInfoService.BIC);
        BuildInfoRow(builder, "RP", ActivationInfoService.RP);
        BuildInfoRow(builder, "WF", ActivationInfoService.WF);
        BuildInfoRow(builder, "IPA", ActivationInfoService.IPA);
    }

    /// <summary>
    /// The empty first cell lines the label up under the title column of the status rows. The value
    /// goes in the third cell, with the optional class applied only when given.
    /// </summary>
    private static void BuildInfoRow(RenderTreeBuilder builder, string label, object? value, string? valueClass = null)
    {
        builder.OpenElement(0, "tr");
        builder.AddMarkupContent(1, "<td></td>");
        builder.OpenElement(2, "td");
        builder.AddContent(3, label);
        builder.CloseElement();
        builder.OpenElement(4, "td");
        if (valueClass != null)
        {
            builder.AddAttribute(5, "class", valueClass);
        }
        builder.AddContent(6, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Unlike the web-API cell, this one shows no error text: any state other than Success, Error
    /// included, gives a skeleton.
    /// </summary>
    private void BuildShareValue(RenderTreeBuilder builder)
    {
        if (SystemCheckService.ShareState == TestState.Success)
        {
            builder.OpenComponent<MudLink>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body2);
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFolder));
            // The link text is the ShareDirectory object's string form, while a click runs
            // OpenFolder with its FullName.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(0, DataShareService.ShareDirectory)));
            builder.CloseComponent();
            return;
        }

        BuildSkeleton(builder);
    }

    /// <summary>
    /// Three outcomes: a link on Success, red error text on Error, and a skeleton for None or
    /// Active.
    /// </summary>
    private void BuildWebAppValue(RenderTreeBuilder builder)
    {
        if (SystemCheckService.WebAppState == TestState.Success)
        {
            builder.OpenComponent<MudLink>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body2);
            // If WebAppUri is null the href is null and the link has no target; the link text
            // renders the Uri itself.
            builder.AddComponentParameter(2, "Href", WebAppService.WebAppUri?.AbsoluteUri);
            builder.AddComponentParameter(3, "Target", "_blank");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(0, WebAppService.WebAppUri)));
            builder.CloseComponent();
            return;
        }

        if (SystemCheckService.WebAppState == TestState.Error)
        {
            builder.OpenComponent<MudText>(5);
            builder.AddComponentParameter(6, "Typo", Typo.body2);
            builder.AddComponentParameter(7, "Color", MudBlazor.Color.Error);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Es ist ein Fehler aufgetreten")));
            builder.CloseComponent();
            return;
        }

        BuildSkeleton(builder);
    }

    private static void BuildSkeleton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSkeleton>(0);
        builder.AddComponentParameter(1, "SkeletonType", SkeletonType.Text);
        builder.AddComponentParameter(2, "Width", "100%");
        builder.AddComponentParameter(3, "Height", SkeletonHeight);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shown only on Success. Besides the message it holds a button that starts the whole check
    /// again.
    /// </summary>
    private void BuildSuccessAlert(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAlert>(0);
        builder.AddComponentParameter(1, "Severity", Severity.Success);
        builder.AddComponentParameter(2, "Variant", Variant.Text);
        builder.AddComponentParameter(3, "NoIcon", true);
        builder.AddComponentParameter(4, "ContentAlignment", HorizontalAlignment.Center);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(alertBuilder =>
        {
            alertBuilder.OpenComponent<MudStack>(0);
            alertBuilder.AddComponentParameter(1, "Row", true);
            alertBuilder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
            alertBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.AddContent(0, "Deine Easyjob-Umgebung ist vorbildlich konfiguriert!");
                stackBuilder.OpenComponent<MudTooltip>(1);
                stackBuilder.AddComponentParameter(2, "Text", "Systemcheck erneut starten");
                stackBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudIconButton>(0);
                    tooltipBuilder.AddComponentParameter(1, "Icon", "material-symbols-outlined/restart_alt");
                    tooltipBuilder.AddComponentParameter(2, "Variant", Variant.Outlined);
                    tooltipBuilder.AddComponentParameter(3, "Size", Size.Small);
                    tooltipBuilder.AddComponentParameter(4, "Color", MudBlazor.Color.Success);
                    // The re-check reports its progress through SystemCheckChanged, so the rows
                    // fall back to skeletons and the banner is rebuilt from the new state.
                    tooltipBuilder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SystemCheckService.CheckSystemAsync));
                    tooltipBuilder.CloseComponent();
                }));
                stackBuilder.CloseComponent();
            }));
            alertBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildErrorAlert(RenderTreeBuilder builder)
    {
        // Picks a message from the error kind the service recorded. Any value without its own
        // case, including one left at its default, falls back to the generic unknown-error text.
        var message = SystemCheckService.SystemCheckError switch
        {
            SystemCheckError.InstallationPathNotFound => "Der Installationspfad wurde nicht gefunden",
            SystemCheckError.UnsupportedVersion => "Es wurde keine unterstützte Version von Easyjob gefunden",
            SystemCheckError.ConnectionSettingsNotFound => "Die Verbindungseinstellungen wurden nicht gefunden",
            SystemCheckError.DatabaseConnectionError => "Die Datenbankverbindung konnte nicht hergestellt werden",
            SystemCheckError.SharedFolderError => "Die Netzwerkfreigabe konnte nicht gefunden oder beschrieben werden",
            SystemCheckError.WebAppUriError => "Die Easyjob WebApi konnte nicht erreicht werden",
            _ => "Ein unbekannter Fehler ist aufgetreten",
        };

        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(2, "Spacing", 8);
        builder.AddComponentParameter(3, "Class", "mt-4");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(stackBuilder =>
        {
            stackBuilder.OpenComponent<SystemCheckErrorAlert>(0);
            stackBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(alertBuilder =>
            {
                alertBuilder.OpenComponent<MudText>(0);
                // The message is captured by the closure, so the fragment shows the text chosen
                // when BuildErrorAlert ran.
                alertBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, message)));
                alertBuilder.CloseComponent();
            }));
            stackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Does nothing when no share directory is known or its full path is empty or whitespace.
    /// Otherwise it awaits the folder opener with that path.
    /// </summary>
    private async Task OpenFolder()
    {
        if (DataShareService.ShareDirectory == null)
        {
            return;
        }

        if (!string.IsNullOrWhiteSpace(DataShareService.ShareDirectory.FullName))
        {
            await FolderOpenerService.OpenFolderAsync(DataShareService.ShareDirectory.FullName);
        }
    }

    /// <summary>
    /// Maps a state to a Material Symbols icon name, for example Active gives the hourglass.
    /// Unknown values fall back to the same circle used for None.
    /// </summary>
    private string TestState2Icon(TestState testState)
    {
        return testState switch
        {
            TestState.None => "material-symbols-outlined/circle",
            TestState.Active => "material-symbols-outlined/hourglass",
            TestState.Success => "material-symbols-outlined/task_alt",
            TestState.Error => "material-symbols-outlined/cancel",
            _ => "material-symbols-outlined/circle",
        };
    }

    /// <summary>
    /// Pairs with TestState2Icon: Active gives Warning, so a running check shows an hourglass in
    /// the warning colour. Unknown values use the Default colour.
    /// </summary>
    private MudBlazor.Color TestState2Color(TestState testState)
    {
        return testState switch
        {
            TestState.None => MudBlazor.Color.Default,
            TestState.Active => MudBlazor.Color.Warning,
            TestState.Error => MudBlazor.Color.Error,
            TestState.Success => MudBlazor.Color.Success,
            _ => MudBlazor.Color.Default,
        };
    }
}
