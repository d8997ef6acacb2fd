/*
 * Declares an empty class whose parameterless constructor does nothing.
 */
namespace BPAClientServices.Model
{
    public class EventAgent
    {
        public EventAgent()
        {

        }
    }
}
