/*
 * Builds a list of field, condition and value expressions and renders them as one SQL-style WHERE
 * clause joined by AND. The constructors either seed the list with a single id or name equality or
 * copy a supplied sequence. GetIdValue scans the same list for an "id" entry. ToSqlCriteria walks
 * the list in insertion order and quotes each value after escaping single quotes and backslashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public class RollbaseCriteria
    {
        /// <summary>
        /// Expressions are kept in insertion order, and ToSqlCriteria renders them in that order,
        /// so the first one added becomes the WHERE term.
        /// </summary>
        private List<Expression> _expressionList = new List<Expression>();

        public RollbaseCriteria(long id)
        {
            // The id becomes its decimal text with no collation, so 42 is later rendered as " id =
            // '42' ".
            _expressionList.Add(new Expression
            {
                FieldName = "id",
                Condition = "=",
                Value = Convert.ToString(id),
                Collation = string.Empty
            });
        }

        public RollbaseCriteria(string name)
        {
            _expressionList.Add(new Expression
            {
                FieldName = "name",
                Condition = "=",
                Value = Convert.ToString(name),
                Collation = string.Empty
            });
        }

        /// <summary>
        /// Copies the caller's expressions as given; an empty sequence produces an empty criteria
        /// string.
        /// </summary>
        public RollbaseCriteria(IEnumerable<Expression> expressionList)
        {
            this._expressionList.AddRange(expressionList);
        }

        /// <summary>
        /// Returns the current "id" field search value,
        /// if no such value is found, returns null
        /// </summary>
        /// <returns></returns>
        public string GetIdValue()
        {
            // Returns the first match only, so any later "id" expressions are ignored.
            foreach (var exp in _expressionList)
            {
                if (exp.FieldName.Equals("id"))
                    return exp.Value;
            }

            return null;
        }

        public string ToSqlCriteria()
        {
            var sbCriteria = new StringBuilder();

            bool isFirstExpression = true;
            foreach (Expression expression in _expressionList)
            {
                // Each term is its keyword followed by a body that starts with a space. For
                // example, two expressions give "WHERE id = '1' AND name = 'x' ".
                sbCriteria.Append(isFirstExpression ? "WHERE" : "AND");
                isFirstExpression = false;

                if (expression.Value == null)
                {
                    //Null search is treated differently than other criterias.
                    //Null search is only supported with "=" or "<>".
                    if (expression.Condition == "=")
                    {
                        sbCriteria.Append($" {expression.FieldName} IS NULL ");
                    }
                    else if (expression.Condition == "<>")
                    {
                        sbCriteria.Append($" {expression.FieldName} IS NOT NULL ");
                    }
                }
                else
                {
                    var searchValue = EscapeReservedCharacters(expression.Value);

                    if (!string.IsNullOrEmpty(expression.StringCastType))
                    {
                        // The cast lets a non-text column be compared against the quoted value,
                        // for example " CAST(amount AS varchar) = '5' ".
                        sbCriteria.Append($" CAST({expression.FieldName} AS {expression.StringCastType}) {expression.Condition} '{searchValue}' ");
                    }
                    else
                    {
                        sbCriteria.Append($" {expression.FieldName} {expression.Condition} '{searchValue}' ");
                    }

                    // The fragment before this already ends in a space, so COLLATE follows the
                    // quoted value directly.
                    if (!string.IsNullOrEmpty(expression.Collation))
                    {
                        //always double whitespace, because of leading or trailing space may have been used
                        sbCriteria.Append($"COLLATE {expression.Collation} ");
                    }
                }
            }

            return sbCriteria.ToString();
        }

        private string EscapeReservedCharacters(string sourceString)
        {
            StringBuilder sbOut = new StringBuilder();

            // Single quotes and backslashes are each doubled, and every other character is copied
            // unchanged. For example, O'Brien becomes O''Brien and a\b becomes a\\b.
            foreach (char character in sourceString.ToCharArray())
            {
                switch (character)
                {
                    case '\'':
                        sbOut.Append("''");
                        break;

                    case '\\':
                        sbOut.Append("\\\\");
                        break;

                    default:
                        sbOut.Append(character);
                        break;
                }
            }

            return sbOut.ToString();
        }
    }
}
