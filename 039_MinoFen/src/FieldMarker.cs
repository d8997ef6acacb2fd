/*
 * Wraps a name as a template field, e.g. "total" into "{{total}}".
 */
namespace MinoFen
{
    public static class FieldMarker
    {
        public static string Wrap(string name) => "{{" + name + "}}";
    }
}
