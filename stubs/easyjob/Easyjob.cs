// Stand-in for the host program's easyjob.exe: it holds nothing but its version.
namespace Easyjob;

internal static class Easyjob
{
}
