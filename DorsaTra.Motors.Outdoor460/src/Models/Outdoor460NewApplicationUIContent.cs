/*
 * An internal class with no members, visible only within its own assembly.
 */
namespace DorsaTra.Motors.Outdoor460.Models
{
    class Outdoor460NewApplicationUIContent
    {
    }
}
