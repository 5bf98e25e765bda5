// Stand-in for the PrilaTo API's stock part (see Program.cs): identification tags, barcodes,
// service types, job and project state colours and the web-service information.
using System.Text.Json;
using PrilaTo.Core.Dto.Models;

namespace PrilaToApi;

public static class Endpoints
{
    public static void MapStock(RouteGroupBuilder api, Store store, object gate)
    {
        // A copy, so that leaving out the objects does not change what is stored.
        static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(value))!;

        StockItemDto? Item(int id) => store.StockTypes.SelectMany(t => t.StockItems).FirstOrDefault(i => i.IdStockItem == id);
        StockTypeDto? Type(int id) => store.StockTypes.FirstOrDefault(t => t.IdStockType == id);

        IdentificationTagDto Shape(IdentificationTagDto tag, bool includeObject)
        {
            var copy = Copy(tag);
            copy.StockType = includeObject ? Copy(Type(tag.IdStockType)) : null;
            copy.StockItem = includeObject ? Copy(Item(tag.IdStockItem)) : null;
            if (copy.StockType != null) copy.StockType.StockItems = [];
            return copy;
        }

        // --- identification tags ---
        api.MapGet("/core/identificationtags", (int? idStockType, int? idStockItem, string? value, bool includeObject, int? take, int skip, string? orderBy, bool descending) =>
        {
            lock (gate)
            {
                var tags = store.IdentificationTags
                    .Where(t => idStockType == null || t.IdStockType == idStockType)
                    .Where(t => idStockItem == null || t.IdStockItem == idStockItem)
                    .Where(t => string.IsNullOrWhiteSpace(value) || t.Value.Contains(value, StringComparison.OrdinalIgnoreCase));
                // Tags carry no creation time; their id grows with it.
                Func<IdentificationTagDto, object> key = orderBy?.ToLowerInvariant() switch
                {
                    "value" => t => t.Value,
                    "idstocktype" => t => t.IdStockType,
                    "idstockitem" => t => t.IdStockItem,
                    _ => t => t.IdIdentificationTag
                };
                tags = descending ? tags.OrderByDescending(key) : tags.OrderBy(key);
                return tags.Skip(skip).Take(take ?? 100).Select(t => Shape(t, includeObject)).ToList();
            }
        });
        api.MapGet("/core/identificationtags/{id:int}", (int id) =>
            store.IdentificationTags.FirstOrDefault(t => t.IdIdentificationTag == id) is { } tag ? Results.Ok(Shape(tag, true)) : Results.NotFound());
        api.MapPost("/core/identificationtags", (IdentificationTagDto tag) =>
        {
            lock (gate)
            {
                if (string.IsNullOrWhiteSpace(tag.Value)) return Results.BadRequest();
                if (store.IdentificationTags.Any(t => t.Value.Equals(tag.Value, StringComparison.OrdinalIgnoreCase))) return Results.Conflict();
                if ((tag.IdStockItem > 0 ? Item(tag.IdStockItem) is null : Type(tag.IdStockType) is null)) return Results.BadRequest();
                tag.IdIdentificationTag = store.IdentificationTags.Select(t => t.IdIdentificationTag).DefaultIfEmpty().Max() + 1;
                store.IdentificationTags.Add(Shape(tag, false));
                return Results.Ok(Shape(tag, true));
            }
        });
        api.MapPut("/core/identificationtags/{id:int}", (int id, IdentificationTagDto tag) =>
        {
            lock (gate)
            {
                var index = store.IdentificationTags.FindIndex(t => t.IdIdentificationTag == id);
                if (index < 0) return Results.NotFound();
                tag.IdIdentificationTag = id;
                store.IdentificationTags[index] = Shape(tag, false);
                return Results.Ok(Shape(tag, true));
            }
        });
        api.MapDelete("/core/identificationtags/{id:int}", (int id) =>
        {
            lock (gate) return store.IdentificationTags.RemoveAll(t => t.IdIdentificationTag == id) > 0 ? Results.Ok() : Results.NotFound();
        });

        // --- barcodes: a stock item's, a stock type's or an identification tag's value ---
        api.MapGet("/core/barcodes/{barcode}", (string barcode, bool includeStockType, bool includeStockItems, bool includeStockTypeReferences, bool includeStockType2TelnoviaSetting) =>
        {
            StockTypeDto? ShapeType(int idStockType)
            {
                if (Type(idStockType) is not { } type) return null;
                var copy = Copy(type);
                if (!includeStockItems) copy.StockItems = [];
                if (!includeStockTypeReferences) copy.StockTypeReferences = [];
                if (!includeStockType2TelnoviaSetting) copy.StockType2TelnoviaSetting = null;
                return copy;
            }

            var result = new MsBarcodeDto { Value = barcode, BarcodeType = MsBarcodeType.Unknown };
            if (store.StockTypes.SelectMany(t => t.StockItems).FirstOrDefault(i => i.Barcode == barcode) is { } item)
            {
                result.Found = true;
                result.BarcodeType = MsBarcodeType.StockItem;
                result.StockItem = Copy(item);
                result.StockType = includeStockType ? ShapeType(item.IdStockType) : null;
            }
            else if (store.StockTypes.FirstOrDefault(t => t.Barcode == barcode) is { } type)
            {
                result.Found = true;
                result.BarcodeType = MsBarcodeType.StockType;
                result.StockType = ShapeType(type.IdStockType);
            }
            else if (store.IdentificationTags.FirstOrDefault(t => t.Value == barcode) is { } tag)
            {
                result.Found = true;
                result.BarcodeType = MsBarcodeType.IdentificationTag;
                result.IdentificationTag = Shape(tag, true);
                result.StockType = includeStockType ? ShapeType(tag.IdStockType) : null;
            }
            return result;
        });

        // --- service types ---
        api.MapGet("/core/servicetypes", () => store.ServiceTypes);
        api.MapGet("/core/servicetypes/{id:int}", (int id) => store.ServiceTypes.FirstOrDefault(s => s.IdServiceType == id) is { } s ? Results.Ok(s) : Results.NotFound());
        api.MapPost("/core/servicetypes", (ServiceTypeDto serviceType) =>
        {
            lock (gate)
            {
                if (string.IsNullOrWhiteSpace(serviceType.Caption)) return Results.BadRequest();
                serviceType.IdServiceType = store.ServiceTypes.Select(s => s.IdServiceType).DefaultIfEmpty().Max() + 1;
                store.ServiceTypes.Add(serviceType);
                return Results.Ok(serviceType);
            }
        });
        api.MapPut("/core/servicetypes/{id:int}", (int id, ServiceTypeDto serviceType) =>
        {
            lock (gate)
            {
                var index = store.ServiceTypes.FindIndex(s => s.IdServiceType == id);
                if (index < 0) return Results.NotFound();
                if (string.IsNullOrWhiteSpace(serviceType.Caption)) return Results.BadRequest();
                serviceType.IdServiceType = id;
                store.ServiceTypes[index] = serviceType;
                return Results.Ok(serviceType);
            }
        });

        // --- colours and web-service information ---
        api.MapGet("/core/colors/jobstates", () => store.JobStateColors is { } c ? Results.Ok(c) : Results.NotFound());
        api.MapGet("/core/colors/projectstates", () => store.ProjectStateColors is { } c ? Results.Ok(c) : Results.NotFound());
        api.MapGet("/core/webservice", () => store.WebService is { } w ? Results.Ok(w) : Results.NotFound());
    }
}
