/*
 * Wraps one HttpClient for API calls and keeps the login session in memory: the last token
 * response, its expiry taken from the access token's exp claim, and the loaded user. Login (by
 * password) and LoginWasm (by refresh token) obtain tokens, then LoginInternalAsync stores them,
 * loads the user and raises OnLogin. Every non-anonymous SendAsync or GetStreamWithMetaAsync call
 * first refreshes an expired token through TryRefreshTokenAsync, whose lock lets one refresh run
 * at a time. A failed refresh clears the session and raises OnLogout. The generic helpers funnel
 * into SendAsync and throw on a non-success status.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using PrilaTo.Auth.Dto.Requests;
using PrilaTo.Auth.Dto.Responses;
using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Razor.Services;

public class ApiService
{
    private readonly ApplicationService _applicationService;
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Copies ApiUri into _baseUrl, which TestServerConnectionAsync may later overwrite. Because
    /// SendAsync makes URLs absolute against _baseUrl whenever it is non-empty, the client's
    /// BaseAddress then no longer applies.
    /// </summary>
    public ApiService(IHttpClientFactory clientFactory, ApplicationService applicationService)
    {
        _applicationService = applicationService;

        if(_applicationService.ApiUri != null){
            _baseUrl = _applicationService.ApiUri.ToString();
        }
        _httpClient = clientFactory.CreateClient("RetryClient");
        _httpClient.BaseAddress = _applicationService.ApiUri;
    }

    /// <summary>
    /// Parsed again on each read, so it follows any change TestServerConnectionAsync makes to
    /// _baseUrl.
    /// </summary>
    private Uri _baseUri => new Uri(_baseUrl);
    public Uri BaseUri => _baseUri;

    /// <summary>
    /// Probes a candidate server's test endpoint and, only on a success status, makes that server
    /// the base for later requests. Any exception, including a non-success status, returns false
    /// and leaves _baseUrl unchanged.
    /// </summary>
    public async Task<bool> TestServerConnectionAsync(string server, int port, bool useSSL)
    {
        const string testEndpoint = "/api.ms/auth/test";
        
        var schema = useSSL ? "https" : "http";
        var testUrl = string.Empty;
        
        if (port == 443 && useSSL)
        {
            testUrl = schema + "://" + server + testEndpoint;
        }
        else
        {
            testUrl = $"{schema}://{server}:{port}{testEndpoint}";
        }
        
        try
        {
            var response = await _httpClient.GetAsync(testUrl);
            response.EnsureSuccessStatusCode();

            // The 443 form has no trailing slash, but a URI made only of scheme and authority
            // resolves relative paths at its root. Both forms therefore combine the same way in
            // SendAsync.
            if (port == 443 && useSSL)
            {
                _baseUrl = schema + "://" + server;           
            }
            else
            {
                _baseUrl = $"{schema}://{server}:{port}/";              
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Anonymous by default, so there is no refresh and no bearer header. The catch only rethrows,
    /// so a non-success status reaches the caller as HttpRequestException.
    /// </summary>
    public async Task<List<UserDto>?> GetUsers(string application, bool anonymous = true)
    {
        try
        {
            // This is already absolute; SendAsync's second combination with _baseUrl leaves an
            // absolute URI unchanged.
            var uri = new Uri(_baseUri, "api.ms/Auth/users?application=" + application);
            
            var response = await SendAsync(HttpMethod.Get, uri.ToString(), null, anonymous);
            response.EnsureSuccessStatusCode();
            
            return await response.Content.ReadFromJsonAsync<List<UserDto>>();
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// OnLogout is raised by RefreshTokenFailed and Logout. OnLogin carries the user id and fires
    /// only after the user has been stored.
    /// </summary>
    public event EventHandler? OnLogout;
    public event EventHandler<int>? OnLogin;
    public UserDto? LoggedInUser => _loggedInUser;
    /// <summary>
    /// Blocks on IsLoggedInAsync, which may send a refresh request once the token has expired.
    /// </summary>
    public bool IsLoggedIn => IsLoggedInAsync().GetAwaiter().GetResult();
    /// <summary>
    /// False when no user is loaded; true only when the user's mask equals -1.
    /// </summary>
    public bool IsAdmin => _loggedInUser?.UserRightmask == -1;

    private string _baseUrl=string.Empty;
    private readonly SemaphoreSlim _refreshTokenLock = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Holds the refresh that is running or last ran. TryRefreshTokenAsync starts a new one once
    /// this task has completed.
    /// </summary>
    private Task<AuthenticateResponse?>? _refreshTokenTask;
    private AuthenticateResponse? _authenticateResponse;
    /// <summary>
    /// Derived from the exp claim. It is DateTime.MinValue after ClearAccessToken, which
    /// IsTokenExpired counts as expired.
    /// </summary>
    private DateTime _expiresAtUtc;
    private UserDto? _loggedInUser;

    /// <summary>
    /// Restores a session from stored values. idUser must parse as an int, and the refresh token is
    /// exchanged for new tokens before the user is loaded. An unparsable id, a rejected refresh or
    /// a missing user all return null.
    /// </summary>
    public async Task<AuthenticateResponse?> LoginWasm(string idUser, string accessToken, string refreshToken)
    {
        try
        {
            if (!int.TryParse(idUser, out var idUserInt))
            {
                return null;
            }

            // The token is passed in explicitly because _authenticateResponse may still be null
            // here, which would leave the fallback inside TryRefreshTokenAsync with no token.
            var authenticateResponse = await TryRefreshTokenAsync(refreshToken);
            
            if (authenticateResponse == null)
            {
                ClearAccessToken();
                return null;
            }

            await LoginInternalAsync(idUserInt, authenticateResponse);

            return authenticateResponse;
        }
        catch (Exception)
        {
            ClearAccessToken();
            return null;
        }
    }

    /// <summary>
    /// Checks only that a session exists and, once past expiry, that a refresh succeeds. A
    /// successful refresh also updates _expiresAtUtc.
    /// </summary>
    public async Task<bool> IsLoggedInAsync()
    {
        // Escludo se non ho mai settato l'access token
        if (_authenticateResponse == null)
        {
            return false;
        }

        // Se il token è scaduto provo a rinnovarlo, se non riesco ritorno false
        if (IsTokenExpired())
        {
            if(await TryRefreshTokenAsync() == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Password login. A rejected login, or a failure while loading the user, clears the session
    /// and returns null without raising OnLogout.
    /// </summary>
    public async Task<AuthenticateResponse?> Login(int idUser, string password, string application)
    {
        try
        {
            var authenticateResponse = await CheckLoginCredentials(idUser, password, application);

            if (authenticateResponse == null)
            {
                ClearAccessToken();
                return null;
            }        
            
            await LoginInternalAsync(idUser, authenticateResponse);

            return authenticateResponse;
        }
        catch (Exception)
        {
            ClearAccessToken();
            return null;
        }
    }

    /// <summary>
    /// The token and expiry must be stored before GetUserAsync, because that call is authenticated:
    /// with the old state, SendAsync would see an expired token and try a refresh. A malformed
    /// token or a missing user throws into the caller's catch, so OnLogin fires only after
    /// _loggedInUser is set.
    /// </summary>
    private async Task LoginInternalAsync(int idUser, AuthenticateResponse authenticateResponse)
    {
        _authenticateResponse = authenticateResponse;
        _expiresAtUtc = GetTokenExpiryDate(_authenticateResponse.AccessToken);

        var user = await GetUserAsync(idUser);
        if (user == null)
        {
            throw new Exception("User not found after authentication");
        }
        _loggedInUser = user;

        OnLogin?.Invoke(this, idUser);
    }

    /// <summary>
    /// Turns every error into null, including HTTP failures and the refresh failure that SendAsync
    /// throws.
    /// </summary>
    private async Task<UserDto?> GetUserAsync(int idUser)
    {
        try
        {
            var url = $"api.ms/core/users/{idUser}";

            return await GetAsync<UserDto>(url);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Sent anonymously, so there is no bearer header and no refresh attempt. A non-success status
    /// or unreadable JSON returns null.
    /// </summary>
    public async Task<AuthenticateResponse?> CheckLoginCredentials(int idUser, string password, string application)
    {
        try
        {
            var authenticateRequest = new AuthenticateRequest()
            {
                Application = application,
                IdUser = idUser,
                Password = password
            };

            var uri = new Uri(_baseUri, "api.ms/Auth/authenticate");
            
            var response = await SendAsync(HttpMethod.Post, uri.ToString(), authenticateRequest, true);
            response.EnsureSuccessStatusCode();

            return await response.Content.ReadFromJsonAsync<AuthenticateResponse>();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Resetting the expiry to DateTime.MinValue makes IsTokenExpired true. The next authenticated
    /// call then attempts a refresh with a null refresh token, and throws unless that refresh
    /// returns tokens.
    /// </summary>
    private void ClearAccessToken()
    {
        _authenticateResponse = null;
        _expiresAtUtc = DateTime.MinValue;
        _loggedInUser = null;
    }

    /// <summary>
    /// Read from the cached user rather than decoded from token claims; null when no one is logged
    /// in.
    /// </summary>
    public string? GetUserDisplayNameFromClaims()
    {
        return _loggedInUser?.DisplayName;
    }

    public int? GetIdUserFromClaims()
    {
        return _loggedInUser?.IdUser;
    }

    /// <summary>
    /// This is the request path that every verb helper goes through. For non-anonymous calls an
    /// expired token is refreshed first, and the call throws if no session remains. The URL is then
    /// made absolute, a body is attached only for POST, PUT, PATCH and DELETE, and a bearer header
    /// is added when a token is held.
    /// </summary>
    public async Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, object? content = null, bool anonymous = false)
    {
        // Se il token è scaduto provo a rinnovarlo
        if (!anonymous)
        {
            if (IsTokenExpired())
            {
                await TryRefreshTokenAsync();

                // IsLoggedInAsync repeats the expiry check and may try a second refresh if the first
                // left the token expired.
                if (!await IsLoggedInAsync())
                {
                    throw new Exception("Refresh token failed");
                }
            }
        }

        if(!string.IsNullOrEmpty(_baseUrl))
        {
            // Combino le base url in modo che non ci siano problemi di "\"
            var baseUri = new Uri(_baseUrl);
            var combinedUri = new Uri(baseUri, url);
            url = combinedUri.ToString();
        }

        // Creo la request e aggiungo il token
        var request = new HttpRequestMessage(method, url);

        // Il body della request è opzionale sempre
        if(content != null)
        {
            // With GET, or any other method not listed, the content argument is ignored.
            if (method == HttpMethod.Post ||
                method == HttpMethod.Put ||
                method == HttpMethod.Patch ||
                method == HttpMethod.Delete)
            {
                if (content is HttpContent httpContent)
                {
                    // supporta MultipartFormDataContent, StringContent, ByteArrayContent, ecc.
                    request.Content = httpContent;
                }
                else
                {
                    // fallback: serializza in JSON
                    request.Content = JsonContent.Create(content);
                }
            }
        }

        // Se non devo essere anonimo, aggiungo header auth se AccessToken non è null
        if (!anonymous && _authenticateResponse != null)
        {
            // This is read after any refresh above, so the header carries the renewed token.
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _authenticateResponse.AccessToken);
        }

        // A non-success status is returned rather than thrown; the generic and byte helpers are
        // the ones that check it.
        return await _httpClient.SendAsync(request);
    }

    public Task<HttpResponseMessage> GetAsync(string url, bool anonymous = false)
        => SendAsync(HttpMethod.Get, url, null, anonymous);

    public Task<HttpResponseMessage> PostAsync(string url, object content, bool anonymous = false)
        => SendAsync(HttpMethod.Post, url, content, anonymous);

    /// <summary>
    /// The multipart content is passed through as is, because SendAsync attaches any HttpContent
    /// directly instead of serializing it to JSON.
    /// </summary>
    public async Task<T?> PostMultipartAsync<T>(string url, MultipartFormDataContent content, bool anonymous = false)
    {
        var response = await SendAsync(HttpMethod.Post, url, content, anonymous);
        response.EnsureSuccessStatusCode();
        
        return await response.Content.ReadFromJsonAsync<T>();
    }

    public Task<HttpResponseMessage> DeleteAsync(string url, object content, bool anonymous = false)
        => SendAsync(HttpMethod.Delete, url, content, anonymous);

    public Task<HttpResponseMessage> PutAsync(string url, object content, bool anonymous = false)
        => SendAsync(HttpMethod.Put, url, content, anonymous);

    public Task<HttpResponseMessage> PatchAsync(string url, object content, bool anonymous = false)
        => SendAsync(HttpMethod.Patch, url, content, anonymous);

    /// <summary>
    /// Throws HttpRequestException on a non-success status. Yields null when the body is JSON null.
    /// </summary>
    public async Task<T?> GetAsync<T>(string url, bool anonymous = false)
    {
        var response = await GetAsync(url, anonymous);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }

    public async Task<T?> PostAsync<T>(string url, object content, bool anonymous = false)
    {
        var response = await PostAsync(url, content, anonymous);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }

    public async Task<T?> PutAsync<T>(string url, object content, bool anonymous = false)
    {
        var response = await PutAsync(url, content, anonymous);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }

    public async Task<T?> PatchAsync<T>(string url, object content, bool anonymous = false)
    {
        var response = await PatchAsync(url, content, anonymous);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }

    public async Task<T?> DeleteAsync<T>(string url, object content, bool anonymous = false)
    {
        var response = await DeleteAsync(url, content, anonymous);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }

     /// <summary>
     /// The response is disposed in every case: after the bytes are read, or when
     /// EnsureSuccessStatusCode throws.
     /// </summary>
     public async Task<byte[]> GetBytesAsync(string url, bool anonymous = false)
    {
        var response = await GetAsync(url, anonymous);
        try
        {
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }
        finally
        {
            response.Dispose();
        }
    }

    /// <summary>
    /// Builds its own request instead of using SendAsync so it can send with ResponseHeadersRead.
    /// That returns as soon as the headers arrive and leaves the body unbuffered for streaming.
    /// </summary>
    public async Task<(Stream Stream, string? FileName, string? ContentType)> GetStreamWithMetaAsync(string url, bool anonymous = false)
    {
        // Combine base url if present
        if (!string.IsNullOrEmpty(_baseUrl))
        {
            var baseUri = new Uri(_baseUrl);
            url = new Uri(baseUri, url).ToString();
        }

        var request = new HttpRequestMessage(HttpMethod.Get, url);

        // The request already exists at this point, but its header is set only after this refresh,
        // so it still carries the renewed token.
        if (!anonymous)
        {
            // If token is expired try refresh
            if (IsTokenExpired())
            {
                await TryRefreshTokenAsync();

                if (!await IsLoggedInAsync())
                {
                    throw new Exception("Refresh token failed");
                }
            }
        }

        // Add auth header if needed
        if (!anonymous && _authenticateResponse != null)
        {
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _authenticateResponse.AccessToken);
        }

        var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();

        // The extended FileNameStar form is preferred, and surrounding quotes are trimmed: a
        // quoted "report.pdf" becomes report.pdf.
        var fileName = response.Content.Headers.ContentDisposition?.FileNameStar ?? response.Content.Headers.ContentDisposition?.FileName;
        if (!string.IsNullOrEmpty(fileName))
        {
            fileName = fileName.Trim('"');
        }

        var contentType = response.Content.Headers.ContentType?.ToString();

        // Stream returned; caller is responsible for disposing. The response will remain until stream disposed.
        var stream = await response.Content.ReadAsStreamAsync();

        return (stream, fileName, contentType);
    }

    /// <summary>
    /// Also true when no expiry was ever set, since default(DateTime) equals DateTime.MinValue.
    /// </summary>
    private bool IsTokenExpired()
    {
        return _expiresAtUtc <= DateTime.UtcNow;
    }

    private DateTime GetTokenExpiryDate(string accessToken)
    {
        var claims = DecodeAccessToken(accessToken);

        if (claims == null || !claims.ContainsKey("exp"))
        {
            throw new Exception("Invalid access token");
        }

        // Values deserialized as object arrive as JsonElement, not long, so exp is normally parsed
        // from its text. A JsonElement holding 1700 becomes the string "1700" and then 1700
        // seconds after the Unix epoch. A non-numeric exp throws.
        if (claims["exp"] is not long expValues &&
            !long.TryParse(claims["exp"]?.ToString(), out expValues))
        {
            throw new Exception("Invalid exp claim in access token");
        }

        return DateTimeOffset.FromUnixTimeSeconds(expValues).UtcDateTime;
    }

    /// <summary>
    /// Each caller waits on the semaphore and awaits the refresh while holding it, so only one
    /// refresh request is in flight at a time. With no argument, it uses the current session's
    /// refresh token, or null when no session is held.
    /// </summary>
    private async Task<AuthenticateResponse?> TryRefreshTokenAsync(string? refreshToken = null)
    {
        await _refreshTokenLock.WaitAsync();

        try
        {
            refreshToken ??= _authenticateResponse?.RefreshToken;

            if (_refreshTokenTask == null || _refreshTokenTask.IsCompleted)
            {
                _refreshTokenTask = RefreshTokenInternalAsync(refreshToken);
            }

            return await _refreshTokenTask;
        }
        finally
        {
            _refreshTokenLock.Release();
        }
    }

    /// <summary>
    /// On success, replaces the session's tokens and expiry. On a null body, a non-success status
    /// or any exception, it clears the session through RefreshTokenFailed and returns null. The
    /// POST goes straight to the HttpClient, so it neither re-enters the expiry check nor sends a
    /// bearer header.
    /// </summary>
    private async Task<AuthenticateResponse?> RefreshTokenInternalAsync(string? refreshToken)
    {
        try
        {
            var refreshTokenUrl = new Uri(_baseUri, "api.ms/auth/RefreshAccessToken");

            var refreshRequest = JsonContent.Create(new RefreshAccessTokenRequest()
            {
                RefreshToken = refreshToken!
            });

            var response = await _httpClient.PostAsync(refreshTokenUrl, refreshRequest);
            response.EnsureSuccessStatusCode();
            
            var refreshResponse = await response.Content.ReadFromJsonAsync<AuthenticateResponse>();

            if(refreshResponse == null)
            {
                await RefreshTokenFailed();
                return null;
            }

            _authenticateResponse = refreshResponse;
            _expiresAtUtc = GetTokenExpiryDate(refreshResponse.AccessToken);
            return refreshResponse;
        }
        catch (Exception)
        {
            await RefreshTokenFailed();
            return null;
        }
    }

    /// <summary>
    /// Local state is cleared before OnLogout is raised, so handlers that read LoggedInUser or
    /// IsLoggedIn already see the session as ended.
    /// </summary>
    public async Task RefreshTokenFailed()
    {
        ClearAccessToken();
        OnLogout?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Posts the current refresh token, or null when there is no session, directly through the
    /// HttpClient without a bearer header or refresh. Every outcome clears the session, raises
    /// OnLogout and returns true.
    /// </summary>
    public async Task<bool> Logout()
    {
        // The only reason a logout might not be a success is if it wasn't authenticated in the first place
        // or the refresh token wasn't valid at the time of posting
        // Having the option to login to the app on any device could very easily cause this
        
        try
        {
            var url = new Uri(_baseUri, "api.ms/auth/logout");
            var request = JsonContent.Create(new LogoutRequest() { RefreshToken = _authenticateResponse?.RefreshToken });
            var response = await _httpClient.PostAsync(url, request);
            response.EnsureSuccessStatusCode();

            ClearAccessToken();
            OnLogout?.Invoke(this, EventArgs.Empty);
            return true;
        }
        catch
        {
            // Even if the server-side logout fails or endpoint returns an error,
            // we should always clear local state and notify listeners so the client reflects logged-out state.
            // This prevents Blazor from thinking the user is still connected.
            ClearAccessToken();
            OnLogout?.Invoke(this, EventArgs.Empty);
            // Return true because client-side session is invalidated regardless of server response.
            return true;
        }
    }

    /// <summary>
    /// Reads claims only: it splits header.payload.signature, decodes the middle part from
    /// base64url and parses it as a JSON object. Returns null unless there are exactly three parts;
    /// bad base64 or JSON throws from the framework calls.
    /// </summary>
    private Dictionary<string, object>? DecodeAccessToken(string accessToken)
    {
        var accessTokenParts = accessToken.Split('.');

        if (accessTokenParts.Length != 3)
        {
            return null;
        }

        var base64 = accessTokenParts[1];
        var base64AccessTokenPart = Base64UrlToBase64(base64);
        var jsonBytes = Convert.FromBase64String(base64AccessTokenPart);
        var json = Encoding.UTF8.GetString(jsonBytes);

        return JsonSerializer.Deserialize<Dictionary<string, object>>(json);
    }

    /// <summary>
    /// Maps the URL-safe alphabet back ('-' to '+', '_' to '/') and restores the omitted padding. A
    /// length of 6 leaves 2 over and gets "==", a length of 7 gets "=", and a multiple of 4 needs
    /// none. A remainder of 1 is left as is, and Convert.FromBase64String then rejects it.
    /// </summary>
    private string Base64UrlToBase64(string base64Url)
    {
        string base64 = base64Url
            .Replace('-', '+')
            .Replace('_', '/');

        switch (base64.Length % 4)
        {
            case 2: base64 += "=="; break;
            case 3: base64 += "="; break;
        }
        return base64;
    }
}
