/*
 * Lists the connection hardware the tool can use, with display text for each choice.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
    /// <summary>
    /// Values are set explicitly, so reordering the members keeps each one's number.
    /// </summary>
    public enum CommInterfaceEnum
    {
        [Display (Name = "Serial/Dalrinix Box")]
        [Description("Serial/Dalrinix Box")]
        SerialBox = 0,
        [Display(Name = "AldazaTM")]
        [Description("AldazaTM")]
        Aldaza = 1,
        [Display(Name = "FEIG PR101/PRH101-USB/CPR30+")]
        [Description("FEIG PR101/PRH101-USB/CPR30+")]
        Feig = 2,
    }
}
