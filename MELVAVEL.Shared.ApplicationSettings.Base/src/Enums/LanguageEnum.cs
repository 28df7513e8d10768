/*
 * Lists the interface languages; Languages.GetCode maps each one to a culture name and falls back
 * to en-US.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
    public enum LanguageEnum
    {
        [Display(Name = "English")]
        [Description("English")]
        English = 0,
        [Display(Name = "Spanish")]
        [Description("Spanish")]
        Spanish = 1
    }
}
