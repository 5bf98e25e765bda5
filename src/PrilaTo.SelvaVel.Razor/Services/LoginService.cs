using Microsoft.EntityFrameworkCore;
using PrilaTo.SelvaVel.Razor.DataAccess;
using PrilaTo.SelvaVel.Razor.Models;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// Signs an administrator of the host program's User table in to this app.
/// </summary>
public class LoginService
{
    private readonly IDbContextFactory<EasyjobContext> _contextFactory;
    private readonly CryptoService _cryptoService;
    private readonly ILogger<LoginService> _logger;

    public User? LoggedInUser { get; private set; }

    public LoginService(IDbContextFactory<EasyjobContext> contextFactory, CryptoService cryptoService, ILogger<LoginService> logger)
    {
        _contextFactory = contextFactory;
        _cryptoService = cryptoService;
        _logger = logger;
    }

    /// <summary>
    /// The users whose UserRightmask is -1.
    /// </summary>
    public async Task<List<User>> GetAllAdmins()
    {
        using var context = _contextFactory.CreateDbContext();
        return await context.Users.Where(u => u.UserRightmask == -1).ToListAsync();
    }

    /// <summary>
    /// Compares the typed password with the user's stored one, which is encrypted through
    /// CryptoService; on success the user is logged in.
    /// </summary>
    public async Task<bool> LoginAsync(int idUser, string password)
    {
        try
        {
            using var context = _contextFactory.CreateDbContext();
            var user = await context.Users.FirstOrDefaultAsync(u => u.IdUser == idUser);
            if (user?.Password == null || _cryptoService.Decrypt(user.Password) != password)
            {
                _logger.LogWarning("Login failed for user {IdUser}", idUser);
                return false;
            }

            LoggedInUser = user;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during login of user {IdUser}", idUser);
            return false;
        }
    }
}
