/*
 * Splits a template string into Value runs and Field tokens, ending with an empty Eof token; a
 * field is written {{name}} with a non-empty name of letters, digits, '_', '-' or '.'. Tokens hold
 * only a range into the source, read out by ToString. For example "Hi {{name}}!" lexes as Value
 * "Hi ", Field "name", Value "!", Eof.
 */
using System.Linq;

namespace MinoFen
{
    public struct Token
    {
        public readonly TokenKind Kind;
        private readonly string str;
        private readonly int from;
        private readonly int to;

        public Token(TokenKind kind, string str, int from, int to)
        {
            this.Kind = kind;
            this.str = str;
            this.from = from;
            this.to = to;
        }

        public override string ToString()
        {
            return str.Substring(from, to - from);
        }
    }

    public class FahTemplateLexer
    {
        private string str;
        private int pos;

        public FahTemplateLexer(string str)
        {
            Reset(str);
        }

        public void Reset(string str)
        {
            this.str = str;
            this.pos = 0;
        }

        private static bool IsBeginFieldMarker(string str, int index)
        {
            // Two braces start a field only when a third brace does not follow, so "{{{" is never
            // read as a field opening.
            return str != null && str.Length > index + 1 && str[index] == '{' && str[index + 1] == '{' && (str.Length == index + 2 || str[index + 2] != '{');
        }

        public Token GetNext()
        {
            var start = this.pos;

            if (this.pos >= this.str.Length) return new Token(TokenKind.Eof, this.str, this.pos, this.pos);

            // If the field cannot be read, pos stays where ReadToken stopped and the text consumed
            // so far joins the Value token below, e.g. "{{a b}}" yields a single Value.
            if (IsBeginFieldMarker(this.str, this.pos))
            {
                var fieldName = ReadToken();
                if (fieldName.HasValue)
                    return fieldName.Value;
            }

            while (this.pos < this.str.Length && !IsBeginFieldMarker(this.str, this.pos))
            {
                ++this.pos;
            }

            return new Token(TokenKind.Value, this.str, start, this.pos);
        }

        private Token? ReadToken()
        {
            this.pos += 2;

            if (this.pos >= this.str.Length) return null;

            var nameStart = this.pos;
            while (this.str[this.pos] != '}')
            {
                if (!StringExtensions.IsSimpleNameChar(this.str[this.pos]))
                {
                    return null;
                }

                // A name that runs to the end of the string without a closing brace is not a
                // field.
                if (this.pos + 1 >= this.str.Length)
                {
                    return null;
                }

                ++this.pos;
            }

            if (this.pos + 1 >= this.str.Length)
            {
                return null;
            }

            ++this.pos;

            if (this.str[this.pos] != '}')
            {
                return null;
            }

            ++this.pos;
            // pos is past the closing "}}", so equality means "{{}}" with an empty name, which is
            // rejected.
            if (this.pos == (nameStart + 2))
            {
                return null;
            }

            return new Token(TokenKind.Field, this.str, nameStart, this.pos - 2);
        }
    }
}

namespace MinoFen
{
    public static class StringExtensions
    {
        /// <summary>
        /// Characters a field name may hold: letters, digits, '_', '-' and '.'.
        /// </summary>
        public static bool IsSimpleNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.';
        }
    }
}
