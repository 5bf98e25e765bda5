/*
 * Entity Framework Core context that exposes Properties and User entity sets and takes all its
 * configuration from the injected options.
 */
using PrilaTo.SelvaVel.Razor.Models;
using Microsoft.EntityFrameworkCore;

namespace PrilaTo.SelvaVel.Razor.DataAccess;

public class EasyjobContext : DbContext
{
    public DbSet<Properties> Propertieses { get; set; }
    public DbSet<User> Users { get; set; }
    public EasyjobContext(DbContextOptions<EasyjobContext> options) : base(options)
    {
    }
}
