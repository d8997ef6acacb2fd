/*
 * Callback that returns localized text for a default string, component, resource and arguments.
 */
using System.Collections.Generic;

namespace solbetor
{
    public delegate string TranslateDelegate(
        string defaultString,
        int component,
        int resource,
        IEnumerable<object> args
    );
}
