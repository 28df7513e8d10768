/*
 * The toolbox's settings service: every section of the shared base interface plus the file upload
 * preferences and the settable development unit chart width.
 */
namespace DorsaTra.Shared.ApplicationSettings
{
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Interfaces;

    public interface IApplicationSettingsService : IApplicationSettingsServiceBase
    {
        IFileUpload FileUploadFileUpload { get; set; }

        int DevUnitMaxChartWidthInMilliseconds { get; set; }
    }
}
