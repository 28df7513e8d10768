/*
 * Holds one shared label naming the airflow constant calculation.
 */
namespace DorsaTra.Modules.AirflowCharacterization.Presentation
{
    static class Constants
    {
        public const string CONSTANT_CALC_SERIALIZATION_TAG = "Airflow Constant Calculation";
    }
}
