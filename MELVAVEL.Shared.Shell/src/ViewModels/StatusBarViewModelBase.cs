/*
 * Empty status bar view model with only a parameterless constructor and no state.
 */
using System.Diagnostics.CodeAnalysis;

namespace MELVAVEL.Shared.Shell.ViewModels
{
  public class StatusBarViewModelBase
  {
    public StatusBarViewModelBase()
    {
    }
  }
}
