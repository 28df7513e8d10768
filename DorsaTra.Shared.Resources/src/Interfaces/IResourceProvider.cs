/*
 * Contract of the theme service: lists the installed themes, switches the application to one of
 * them and tells which one was set last.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.Resources.Interfaces
{
    public interface IResourceProvider
    {
        List<string> ListSystemThemes();

        void SetTheme(string themeName);

        string GetCurrentTheme();
    }
}
