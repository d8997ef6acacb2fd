/*
 * Holds VB-style function text through delegates and keeps its header in step with a parameter
 * collection. FullBody is the stored text. InnerBody strips the leading comment line, the Function
 * header line and the closing End Function. Writing InnerBody rebuilds all three around the new
 * code. The constructor fills an empty body once, then rebuilds the text on every parameter
 * change, so the header follows the parameters while the inner code is kept.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using FennoRen.Bpa.BpaApi.ExceptionsSet;

namespace FennoRen.Bpa.BpaApi
{
    internal class FunctionBody : IFunctionBody
    {
        public FunctionBody(Func<string> getName,
            Func<string> getFullBody,
            Action<string> setFullBody,
            IFunctionParameterCollectionManager parameterCollection)
        {
            _getName = getName;
            _getFullBody = getFullBody;
            _setFullBody = setFullBody;
            _parameterCollection = parameterCollection;

            // An empty stored body gets a comment, a header, an empty inner body and End Function
            // built from the current name and parameters; InnerBody returns the empty text here
            // rather than throwing.
            if (string.IsNullOrEmpty(getFullBody()))
            {
                RegenerateFullBody();
            }

            parameterCollection.OnChanged += (() =>
            {
                RegenerateFullBody();
            });
        }

        /// <summary>
        /// A whole function body - starts from 'First comment column
        /// and ends with 'End Function' keyword
        /// </summary>
        public string FullBody
        {
            get
            {
                return _getFullBody();
            }
            private set
            {
                _setFullBody(value);
            }
        }

        /// <summary>
        /// The code from 'Function' and until the Body
        /// </summary>
        /// <exception cref="InvalidDataFormatException">Thrown when Function body is invalid</exception>
        public string InnerBody
        {
            get
            {
                // Singleline lets . span lines, so group 1 takes everything after the second
                // newline up to the last CRLF before a trailing End Function; the first line must
                // begin with an apostrophe.
                var pattern = new Regex(@"^'[^\n]*\n[^\n]*\n(.*)\r\nEnd Function$", RegexOptions.Multiline | RegexOptions.Singleline);
                var funcBody = FullBody;
                if (string.IsNullOrEmpty(funcBody))
                {
                    return funcBody;
                }

                var match = pattern.Match(funcBody);
                if (!match.Success)
                {
                    throw new InvalidDataFormatException("Function body is invalid");
                }

                return match.Groups[1].Value;
            }
            set
            {
                var joinedParams = string.Join(", ",
                    _parameterCollection
                    .Select(p => (p.IsByValue ? "ByVal " : "") + p.Name)
                    .ToArray()
                );
                // Example: function Sum with by-value parameter a, parameter b and inner code x
                // gives the lines ' Sum, Function Sum(ByVal a, b), x and End Function joined by
                // CRLF, which the getter parses back to x.
                FullBody = "' " + Name + "\r\nFunction " + Name + "(" + joinedParams + ")\r\n" + value + "\r\nEnd Function";

            }
        }

        /// <summary>
        /// Function name
        /// </summary>
        public string Name
        {
            get { return _getName(); }
            // Renaming is refused here; the name comes only from the getName delegate.
            set { throw new NotSupportedException(); }
        }

        #region Private methods and fields

        /// <summary>
        /// Reads the inner code and writes it back, which rebuilds the comment and header from the
        /// current name and parameters; throws InvalidDataFormatException if the stored text no
        /// longer fits the expected layout.
        /// </summary>
        public void RegenerateFullBody()
        {
            // This will force FullBody update on parameters collection changes
            InnerBody = this.InnerBody;
        }

        readonly IFunctionParameterCollectionManager _parameterCollection;
        readonly Func<string> _getName;
        readonly Func<string> _getFullBody;
        readonly Action<string> _setFullBody;

        #endregion
    }
}
