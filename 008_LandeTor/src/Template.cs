/*
 * Base class for generated Razor templates. The generated ExecuteAsync override calls these writer
 * methods, which forward text to the delegates in TemplateRunOptions, so Options and Model must be
 * set before it runs.
 */
using System;
using System.Threading.Tasks;

namespace LandeTor
{
    public class Template
    {
        public dynamic Model;

        public TemplateRunOptions Options;
        private string AttributeEnding { get; set; }

        protected void BeginWriteAttribute(string name, string begining, int startPosition, string ending, int endPosition, int thingy)
        {
            Options?.WriteLiteral(begining);
            // The ending is held until EndWriteAttribute writes it, so a second
            // BeginWriteAttribute before then replaces it.
            AttributeEnding = ending;
        }

        protected void WriteAttributeValue(string thingy, int startPostion, object value, int endValue, int dealyo, bool yesno)
        {
            Options?.WriteLiteral(value?.ToString() ?? string.Empty);
        }

        protected void EndWriteAttribute()
        {
            Options?.WriteLiteral(AttributeEnding);
            AttributeEnding = null;
        }

        public void WriteLiteral(string literal)
        {
            Options.WriteLiteral?.Invoke(literal);
        }

        public void Write(object obj)
        {
            Options.Write?.Invoke(obj);
        }

        public virtual async Task ExecuteAsync()
        {
            // The base body only yields; generated templates override it.
            await Task.Yield();
        }
    }

    public class TemplateRunOptions
    {
        public Action<object> Write;
        public Action<string> WriteLiteral;
    }

}
