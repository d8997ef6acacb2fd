/*
 * Holds one row-search condition as four text fields.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class RepositorySearchTerm : IRepositorySearchTerm
    {
        public string Column { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public string LinkingOperator { get; set; }
    }
}
