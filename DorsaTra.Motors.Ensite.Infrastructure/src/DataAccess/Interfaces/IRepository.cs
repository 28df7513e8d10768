/*
 * Marks the Ensite family's repositories (the Ensite and EnsiteAir460 RepositoryBase classes).
 */
namespace DorsaTra.Motors.Ensite.Infrastructure.DataAccess.Interfaces
{
    public interface IRepository
    {
    }
}
