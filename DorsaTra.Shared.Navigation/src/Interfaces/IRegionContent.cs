/*
 * Region content exposes active and selected flags, a keep-alive-on-deactivate flag and an
 * IsActiveChanged event.
 */
using System;

namespace DorsaTra.Shared.Navigation.Interfaces
{
    public interface IRegionContent
    {
        bool IsActive { get; set; }
        
        bool IsSelected { get; set; }

        bool KeepALiveOnDeactivate { get; set; }
        
        event EventHandler IsActiveChanged;
    }
}
