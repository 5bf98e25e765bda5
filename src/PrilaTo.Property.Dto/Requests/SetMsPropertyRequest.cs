/*
 * Pairs one property DTO with an Overwrite flag that defaults to true.
 */
namespace PrilaTo.Property.Dto.Requests
{
    public class SetMsPropertyRequest
    {
        public MsPropertyDto MsPropertyDto { get; set; }
        public bool Overwrite { get; set; } = true;
    }
}
