/*
 * Registers a component at the /Error route, and the class adds no logic or fields of its own.
 */
using Microsoft.AspNetCore.Components;

namespace PrilaTo.Core.Razor.Pages.Error;

[Route("/Error")]
public class Error : ComponentBase
{
}
