/*
 * Seat count and optional expiry; zero seats is invalid, and a null expiry never expires because
 * the lifted comparison yields false.
 */
namespace PrilaTo.SelvaVel.Razor.Models;

public class LicenceInformation
{
    public int Seats { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public bool IsValid => Seats != 0 && !(ExpirationDate < DateTime.UtcNow);
}
