// Stand-in for the PrilaTo API (the server that PrilaTo.Core.Razor's services call under "api.ms/").
// A plain in-memory server on 127.0.0.1, seeded from data.json (or the file named by PRILATO_API_DATA):
// sign-in with JWT-shaped tokens carrying "exp", users and groups, properties, user rights, logging,
// workflows, shortcuts and images, identification tags, barcodes, service types, colours and
// web-service information. Everything but "auth/..." and the image files needs a valid bearer token.
using Microsoft.AspNetCore.Mvc;
using PrilaTo.Auth.Dto.Requests;
using PrilaTo.Auth.Dto.Responses;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Logging.Dto;
using PrilaTo.Property.Dto;
using PrilaTo.Property.Dto.Requests;
using PrilaTo.UserRight.Dto;
using PrilaTo.UserRight.Dto.Requests;
using PrilaToApi;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Warning);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5180");
}

var dataFile = Environment.GetEnvironmentVariable("PRILATO_API_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var store = Store.Load(dataFile);
var folder = Path.GetDirectoryName(Path.GetFullPath(dataFile))!;
var sessions = new Sessions
{
    Lifetime = TimeSpan.FromSeconds(int.TryParse(Environment.GetEnvironmentVariable("PRILATO_API_TOKEN_SECONDS"), out var seconds) ? seconds : 120)
};
var gate = new object();

var app = builder.Build();

// Bearer check for everything but sign-in and the image files (CorsSafeImage loads those with a
// plain HttpClient); the signed-in user is kept in HttpContext.Items.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value ?? string.Empty;
    var open = path.StartsWith("/api.ms/auth/", StringComparison.OrdinalIgnoreCase) ||
               System.Text.RegularExpressions.Regex.IsMatch(path, @"^/api\.ms/core/shortcuts/images/\d+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    var header = context.Request.Headers.Authorization.ToString();
    var idUser = sessions.UserOf(header.StartsWith("Bearer ") ? header[7..] : null);
    if (!open && idUser == null)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    context.Items["IdUser"] = idUser;
    await next();
});

var api = app.MapGroup("/api.ms");

// --- auth ---
api.MapGet("/auth/test", () => Results.Ok());
api.MapGet("/auth/users", (string? application) => store.Individuals
    .Where(u => string.IsNullOrEmpty(application) || u.Applications.Contains(application, StringComparer.OrdinalIgnoreCase))
    .Select(u => u.User));
api.MapPost("/auth/authenticate", (AuthenticateRequest request) =>
{
    var user = store.Find(request.IdUser);
    if (user == null || user.IsGroup || user.Password != request.Password ||
        (!string.IsNullOrEmpty(request.Application) && !user.Applications.Contains(request.Application, StringComparer.OrdinalIgnoreCase)))
    {
        return Results.Unauthorized();
    }
    var (access, refresh) = sessions.Issue(user.User.IdUser);
    return Results.Ok(new AuthenticateResponse { AccessToken = access, RefreshToken = refresh });
});
api.MapPost("/auth/RefreshAccessToken", (RefreshAccessTokenRequest request) =>
{
    if (sessions.Spend(request.RefreshToken) is not { } idUser) return Results.Unauthorized();
    var (access, refresh) = sessions.Issue(idUser);
    return Results.Ok(new AuthenticateResponse { AccessToken = access, RefreshToken = refresh });
});
api.MapPost("/auth/logout", (LogoutRequest request) => sessions.Spend(request.RefreshToken) == null ? Results.Unauthorized() : Results.Ok());

// --- users ---
api.MapGet("/core/users", () => store.Individuals.Select(u => u.User));
api.MapGet("/core/users/{idUser:int}", (int idUser) => store.Find(idUser) is { } u ? Results.Ok(u.User) : Results.NotFound());
api.MapGet("/core/users/groups", () => store.Groups.Select(u => u.User));
api.MapGet("/core/users/groups/{idGroup:int}/users", (int idGroup) => store.Find(idGroup) is { IsGroup: true } group
    ? Results.Ok(group.Members.Select(store.Find).OfType<SeedUser>().Select(u => u.User))
    : Results.NotFound());

// --- properties ---
MsPropertyDto? Property(string name, int? idUser) =>
    store.MsProperties.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && p.IdUser == idUser);
api.MapGet("/msproperties/{name}", (string name) => Property(name, null) is { } p ? Results.Ok(p) : Results.NotFound());
api.MapGet("/msproperties/{name}/{idUser:int}", (string name, int idUser) => Property(name, idUser) is { } p ? Results.Ok(p) : Results.NotFound());
api.MapPost("/msproperties", (SetMsPropertyRequest request) =>
{
    var dto = request.MsPropertyDto;
    if (string.IsNullOrWhiteSpace(dto?.Name)) return Results.BadRequest();
    lock (gate)
    {
        var existing = Property(dto.Name, dto.IdUser);
        if (existing == null)
        {
            dto.IdMsProperty = store.MsProperties.Select(p => p.IdMsProperty).DefaultIfEmpty().Max() + 1;
            store.MsProperties.Add(dto);
            return Results.Ok(dto);
        }
        if (request.Overwrite)
        {
            existing.Value = dto.Value;
            existing.Type = dto.Type ?? existing.Type;
        }
        return Results.Ok(existing);
    }
});
api.MapGet("/ejproperties/{name}", (string name) => store.EjProperties.TryGetValue(name, out var value) ? Results.Ok(value) : Results.NotFound());

// --- user rights ---
api.MapGet("/userrights", (string? type) => store.UserRights.Where(r => string.IsNullOrEmpty(type) || r.Type.Equals(type, StringComparison.OrdinalIgnoreCase)).OrderBy(r => r.Sortorder));
api.MapGet("/userrights/{type}", (string type) => store.UserRights.FirstOrDefault(r => r.Type.Equals(type, StringComparison.OrdinalIgnoreCase)) is { } r ? Results.Ok(r) : Results.NotFound());
api.MapGet("/userrights/{type}/users", (string type) => store.Individuals.Where(u => store.HasRight(type, u.User.IdUser)).Select(u => u.User));
api.MapGet("/userrights/{type}/individuals", (string type) => store.Assigned(type).Where(u => !u.IsGroup).Select(u => u.User));
api.MapGet("/userrights/{type}/groups", (string type) => store.Assigned(type).Where(u => u.IsGroup).Select(u => u.User));
api.MapGet("/userrights/{type}/users/{idUser:int}", (string type, int idUser) => store.HasRight(type, idUser));
api.MapPost("/userrights", (MsUserRightDto right) =>
{
    lock (gate)
    {
        if (string.IsNullOrWhiteSpace(right.Type) || store.UserRights.Any(r => r.Type.Equals(right.Type, StringComparison.OrdinalIgnoreCase))) return Results.Conflict();
        right.IdMsUserRight = store.UserRights.Select(r => r.IdMsUserRight).DefaultIfEmpty().Max() + 1;
        store.UserRights.Add(right);
        return Results.Ok(right);
    }
});
api.MapPost("/userright2user", (AddUserRight2UserRequest request) =>
{
    lock (gate)
    {
        if (store.Find(request.IdUser) == null || !store.UserRights.Any(r => r.Type.Equals(request.Type, StringComparison.OrdinalIgnoreCase))) return Results.NotFound();
        if (!store.UserRight2User.Any(a => a.IdUser == request.IdUser && a.Type.Equals(request.Type, StringComparison.OrdinalIgnoreCase)))
            store.UserRight2User.Add(new UserRightAssignment(request.Type, request.IdUser));
        return Results.Ok();
    }
});
api.MapDelete("/userright2user", ([FromBody] RemoveUserRight2UserRequest request) =>
{
    lock (gate)
    {
        store.UserRight2User.RemoveAll(a => a.IdUser == request.IdUser && a.Type.Equals(request.Type, StringComparison.OrdinalIgnoreCase));
        return Results.Ok();
    }
});

// --- logging ---
api.MapPost("/logging", (MsLogDto log, HttpContext context) =>
{
    lock (gate) store.StoredLogs.Add(new StoredLog(log, (int)context.Items["IdUser"]!));
    return Results.Ok();
});
api.MapGet("/logging", (int? logLevel, DateTime? startDate, DateTime? endDate, int? idClient, string? source, string? message, string? exception, string? stackTrace, int? take, int? skip) =>
{
    static bool Has(string? text, string? part) => string.IsNullOrEmpty(part) || (text?.Contains(part, StringComparison.OrdinalIgnoreCase) ?? false);
    lock (gate)
    {
        return store.StoredLogs
            .Where(s => logLevel == null || s.Log.LogLevel >= logLevel)
            .Where(s => idClient == null || s.IdClient == idClient)
            .Where(s => startDate == null || s.Log.Timestamp >= startDate)
            .Where(s => endDate == null || s.Log.Timestamp <= endDate)
            .Where(s => Has(s.Log.Source, source) && Has(s.Log.Message, message) && Has(s.Log.Exception, exception) && Has(s.Log.StackTrace, stackTrace))
            .Select(s => s.Log).OrderByDescending(l => l.Timestamp)
            .Skip(skip ?? 0).Take(take ?? 100).ToList();
    }
});

// --- workflows ---
api.MapGet("/workflows", (int table) => store.Workflows.Where(w => w.Table == table)
    .Select(w => new PrilaTo.Workflow.Dto.WorkflowDefinitionDto { IdWorkflowDefinition = w.IdWorkflowDefinition, Caption = w.Caption }));

// --- shortcuts: idTable is the shortcut's object type; an image is a shortcut whose file is one ---
string[] imageTypes = [".png", ".jpg", ".jpeg", ".gif", ".svg", ".webp"];
bool IsImage(ShortCutDto s) => imageTypes.Contains(Path.GetExtension(s.Filename ?? string.Empty).ToLowerInvariant());
IEnumerable<ShortCutDto> ShortCuts(int idTable, int idObject, string? idsShortcutMetaType)
{
    var metaTypes = (idsShortcutMetaType ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    return store.ShortCuts.Where(s => s.IdShortCutObjectType == idTable && s.IdObject == idObject &&
                                      (metaTypes.Count == 0 || s.ShortcutMetaTypes.Any(m => metaTypes.Contains(m.IdShortcutMetaType))));
}
IResult ShortCutFile(int idShortCut, bool download)
{
    var shortCut = store.ShortCuts.FirstOrDefault(s => s.IdShortCut == idShortCut);
    if (shortCut == null || (!download && !IsImage(shortCut))) return Results.NotFound();
    var path = Path.Combine(folder, shortCut.FilePath ?? string.Empty, shortCut.Filename ?? string.Empty);
    if (!System.IO.File.Exists(path)) return Results.NotFound();
    var contentType = new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider().TryGetContentType(path, out var type) ? type : "application/octet-stream";
    return Results.File(System.IO.File.ReadAllBytes(path), contentType, download ? shortCut.Filename : null);
}
api.MapGet("/core/shortcuts", (int idTable, int idObject, string? idsShortcutMetaType) => ShortCuts(idTable, idObject, idsShortcutMetaType));
api.MapGet("/core/shortcuts/images", (int idTable, int idObject, string? idsShortcutMetaType) => ShortCuts(idTable, idObject, idsShortcutMetaType).Where(IsImage));
api.MapGet("/core/shortcuts/images/{idShortCut:int}", (int idShortCut) => ShortCutFile(idShortCut, false));
api.MapGet("/core/shortcuts/download/{idShortCut:int}", (int idShortCut) => ShortCutFile(idShortCut, true));

Endpoints.MapStock(api, store, gate);

app.Run();
