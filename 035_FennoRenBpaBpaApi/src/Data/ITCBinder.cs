/*
 * Declares ITCBinder, an internal interface with no members, so implementing it requires nothing.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System;
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.SystemRegistry.Abstract;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITCBinder
    {
    }
}
