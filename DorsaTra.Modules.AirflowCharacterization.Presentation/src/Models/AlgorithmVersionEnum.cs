/*
 * Numbers the two curve-constant algorithms, 1 and 2, that the repository holds constants for.
 */
namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    public enum AlgorithmVersionEnum    // Order is important, do not change without change to collection ComboBox item list!!!!
    {
        CCFM1 = 1,
        CCFM2 = 2
    }
}
