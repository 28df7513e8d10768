/*
 * Declares an internal class with no members among this motor family's models.
 */
namespace DorsaTra.Motors.MPT51.Models
{
   class MPT51NewApplicationUIContent
   {
   }
}
