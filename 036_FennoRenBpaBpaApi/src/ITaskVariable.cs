/*
 * Adds a parameter direction, default value, instance flag, custom type id and access policy to a
 * variable.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    public interface ITaskVariable : IVariable
    {
        VariableParameterType ParameterType { get; set; }

        bool IsTaskInstance { get; set; }

        string DefaultValue { get; set; }

        IVariableMembersAccessPolicy AccessPolicy { get; }

        Guid CustomVariableType { get; }
    }
}
