// Seeds a new SQLite stand-in of the host program's database from a JSON file:
//   EasyjobDatabase <seed.json> <database file>
// The JSON holds the rows of the tables as EasyjobContext maps them: { "Users": [...], "Properties": [...] }.
using System.Text.Json;
using Microsoft.Data.Sqlite;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.Stubs.EasyjobDatabase;

var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(args[0]))!;
File.Delete(args[1]);
using var context = SqliteEasyjobContextFactory.Open(args[1], SqliteOpenMode.ReadWriteCreate);
context.Database.EnsureCreated();
context.Users.AddRange(seed.Users);
context.Propertieses.AddRange(seed.Properties);
context.SaveChanges();
Console.WriteLine($"{args[1]}: {seed.Users.Count} users, {seed.Properties.Count} properties");

record Seed(List<User> Users, List<Properties> Properties);
