// Module that JsRuntimeService.GetTimeZoneAsync imports: the browser's IANA time zone.
export function GetTimeZone() {
    return Intl.DateTimeFormat().resolvedOptions().timeZone;
}
