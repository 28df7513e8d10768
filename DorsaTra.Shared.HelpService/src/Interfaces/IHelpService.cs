/*
 * Opens the program's help: the whole help file, one page of it, or a page of another help file.
 */
namespace DorsaTra.Shared.HelpService.Interfaces
{
    public interface IHelpService
    {
        void OpenHelp();

        void OpenHelp(string pageUrl);

        void OpenHelp(string helpFilePath, string pageUrl);
    }
}
