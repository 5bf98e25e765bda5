/*
 * Holds the chosen language as a plain property with no change notification.
 */
using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Razor.Services;

public class LanguageService
{
    public MsLanguage CurrentLanguage { get; set; }
}
