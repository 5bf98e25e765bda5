/*
 * Builds SQL Server EasyjobContext instances whose connection string is read from
 * ConnectionSettingsService at each creation call.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.DataAccess
{
    public class EasyjobContextFactory : IDbContextFactory<EasyjobContext>
    {
        private readonly IServiceProvider _serviceProvider;
        public EasyjobContextFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }
        public EasyjobContext CreateDbContext()
        {
            // Resolved on every call, not in the constructor, so a changed connection string
            // applies to contexts created afterwards; throws if the service is not registered.
            var connectionSettingsService = _serviceProvider.GetRequiredService<ConnectionSettingsService>();

            var optionsBuilder = new DbContextOptionsBuilder<EasyjobContext>();
            optionsBuilder.UseSqlServer(connectionSettingsService.ConnectionString);

            // The caller owns and must dispose the returned context.
            return new EasyjobContext(optionsBuilder.Options);
        }
    }
}
