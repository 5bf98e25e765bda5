using System.Linq;
using System.Threading.Tasks;
using PrilaTo.SelvaVel.Razor.DataAccess;
using PrilaTo.SelvaVel.Razor.Models;
using Microsoft.EntityFrameworkCore;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// A new context is created and disposed per call, so the methods hold no state between calls and
/// no tracked entities are shared.
/// </summary>
public class PropertiesService(IDbContextFactory<EasyjobContext> contextFactory)
{
    private readonly IDbContextFactory<EasyjobContext> _contextFactory = contextFactory;

    /// <summary>
    /// Retrieves the properties for a given name.
    /// </summary>
    /// <param name="name">The name of the properties to retrieve.</param>
    /// <returns>The properties with the specified name.</returns>
    public Properties? GetProperties(string name)
    {
        using EasyjobContext context = _contextFactory.CreateDbContext();
        // Returns null when no row has that name; if several do, which one is returned is not
        // defined, since there is no ordering.
        return context.Propertieses.FirstOrDefault(p => p.Name == name);
    }

    /// <summary>
    /// Retrieves the properties asynchronously based on the specified name.
    /// </summary>
    /// <param name="name">The name of the properties to retrieve.</param>
    /// <returns>The properties with the specified name.</returns>
    public async Task<Properties?> GetPropertiesAsync(string name)
    {
        using EasyjobContext context = _contextFactory.CreateDbContext();
        return await context.Propertieses.FirstOrDefaultAsync(p => p.Name == name);
    }

    /// <summary>
    /// Sets the value of a property in the database.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value to set for the property.</param>
    /// <returns>True if the property was successfully set; otherwise, false.</returns>
    public bool SetProperties(string name, string value)
    {
        using EasyjobContext context = _contextFactory.CreateDbContext();
        Properties? properties = context.Propertieses.FirstOrDefault(p => p.Name == name);
        if (properties == null)
        {
            properties = new Properties
            {
                Name = name,
                Value = value
            };
            context.Propertieses.Add(properties);
        }
        else
        {
            properties.Value = value;
        }
        context.SaveChanges();
        return true;
    }

    /// <summary>
    /// Sets the value of a property asynchronously.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="value">The value to set.</param>
    /// <returns>A boolean indicating whether the operation was successful.</returns>
    public async Task<bool> SetPropertiesAsync(string name, string value)
    {
        using EasyjobContext context = _contextFactory.CreateDbContext();
        Properties? properties = await context.Propertieses.FirstOrDefaultAsync(p => p.Name == name);
        if (properties == null)
        {
            properties = new Properties
            {
                Name = name,
                Value = value
            };
            context.Propertieses.Add(properties);
        }
        else
        {
            properties.Value = value;
        }
        await context.SaveChangesAsync();
        return true;
    }
}
