// Imported only by game files and holding no type; declared here, in the game assembly, because an empty namespace does not carry over from another assembly.
namespace SeldaDex.Defines
{
}
