/*
 * Groups a function's parameter collection and its body behind one interface.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal interface IFunctionCommon
  {
    IFunctionParameterCollection Parameters { get; }


    IFunctionBody Body { get; }
  }
}
