/*
 * Marks the step-type collection for internal use, adding nothing to IStepTypes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInternalStepTypes : IStepTypes
    {
    }
}
