/*
 * Marks the entity types derived from EntityBase.
 */
namespace DorsaTra.Common.Interfaces
{
    public interface IEntity
    {
    }
}
