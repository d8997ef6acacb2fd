using System;
using System.Linq;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Looks an error code up among the codes of WellKnownRunTaskErrors and hands its name and
    /// display description on.
    /// </summary>
    internal class WellKnownHResults : IWellKnownHResults
    {
        public bool GetDisplayDescription(int errorCode, Action<string, string> onDescriptionJob)
        {
            var field = typeof(WellKnownRunTaskErrors)
                .GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => f.IsLiteral && f.FieldType == typeof(int))
                .FirstOrDefault(f => (int)f.GetRawConstantValue() == errorCode);
            var description = field?.GetCustomAttribute<ErrorDisplayDescription>();
            if (description == null)
            {
                return false;
            }

            onDescriptionJob(field.Name, description.Description);
            return true;
        }
    }
}
