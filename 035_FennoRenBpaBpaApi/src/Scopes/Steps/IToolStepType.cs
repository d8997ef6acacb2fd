using System.Text.RegularExpressions;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IToolStepType : global::FennoRen.Bpa.BpaApi.IProvider
    {
        Guid RuntimeClsId { get; }
        Guid GlobalClsId { get; }
        Guid ConfigClsId { get; }
        Guid RedirectedClsId { get; }
        Guid UserClsId { get; }
        Guid Type { get; }
        bool IsItsdk { get; }
        bool IsManaged { get; }
        EntryScopeEnum Scope { get; }
        string DisplayName { get; }
    }
}
