/*
 * Pairs a copyable item with the type of work item it is.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Models
{
  public class CopiedWorkItem
  {
    public DorsaTra.Common.Interfaces.ICopy CopiedItem { get; set; }

    public Enums.WorkItemType WorkItemType { get; set; }
  }
}
