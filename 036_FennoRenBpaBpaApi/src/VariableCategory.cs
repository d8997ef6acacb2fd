/*
 * Tells whether an entry is a plain variable (0) or a parameter (1).
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum VariableCategory
    {
        Variable = 0,
        Parameter = 1
    }
}
