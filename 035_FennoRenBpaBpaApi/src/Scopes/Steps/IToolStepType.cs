/*
 * Marks step types that are tools; it adds no members to IStepType.
 */
using System.Text.RegularExpressions;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IToolStepType : global::FennoRen.Bpa.BpaApi.IStepType
    {
    }
}
