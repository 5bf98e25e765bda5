// Stand-in for the PinguApps.Blazor.QRCode package (not served here): a QRCode component with the
// Data and Size parameters that PrilaTo.Core.Razor sets, drawn as SVG through QRCoder.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QRCoder;

namespace PinguApps.Blazor.QRCode;

public class QRCode : ComponentBase
{
    [Parameter]
    public string? Data { get; set; }

    [Parameter]
    public string Size { get; set; } = "200px";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        using var generator = new QRCodeGenerator();
        using var data = generator.CreateQrCode(Data ?? string.Empty, QRCodeGenerator.ECCLevel.M);
        var svg = new SvgQRCode(data).GetGraphic(new System.Drawing.Size(256, 256), sizingMode: SvgQRCode.SizingMode.ViewBoxAttribute);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "qrcode");
        builder.AddAttribute(2, "style", $"width:{Size};height:{Size}");
        builder.AddMarkupContent(3, svg);
        builder.CloseElement();
    }
}
