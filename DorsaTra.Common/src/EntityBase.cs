/*
 * Abstract base through which derived entities implement IEntity.
 */
using DorsaTra.Common.Interfaces;

namespace DorsaTra.Common
{
    public abstract class EntityBase : IEntity
    {
        protected EntityBase()
        {
        }
    }
}
