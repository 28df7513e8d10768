// Stands in for Prism 6 (Prism.IActiveAware): an object that knows whether it is active.
using System;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
