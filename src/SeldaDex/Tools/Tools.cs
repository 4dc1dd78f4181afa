// Imported by the localization data but holding no type of its own; declared so the using compiles.
namespace SeldaDex.Tools
{
}
