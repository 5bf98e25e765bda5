// Module that JsRuntimeService.GetTimeZoneAsync imports: the browser's IANA time zone.
// Blazor resolves its "./js/timezone.js" against the page's base address, so a page that calls
// it serves this file at js/timezone.js beside itself.
export function GetTimeZone() {
    return Intl.DateTimeFormat().resolvedOptions().timeZone;
}
