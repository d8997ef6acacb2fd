/*
 * Lists the condition operators the connector accepts. Members have no explicit values, so each
 * takes its declared position counting from zero.
 */
namespace Allador.IntegrationTools.RBACConnector
{
    public enum ConditionOperator
    {
        EQ,
        NEQ,
        ST,
        CT,
        NCT,
        LT,
        GT,
        LE,
        GE,
        IN,
        NIN,
        CH,
        NCH,
        INC,
        NINC,
        NUL,
        NNUL,
        IS,
        /// <summary>
        /// Reordering or inserting members shifts the number of every member after the change.
        /// </summary>
        TREE,
        NTREE,
        FLAG,
        UFLAG,
        VIEW,
        UVIEW
    }
}
