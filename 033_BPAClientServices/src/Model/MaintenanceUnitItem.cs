/*
 * Plain data holder pairing a name with two integers, Value and Factor.
 */
namespace BPAClientServices.Model
{
    public class MaintenanceUnitItem
    {
        public string Name { get; set; }
        public int Value { get; set; }
        public int Factor { get; set; }
    }
}
