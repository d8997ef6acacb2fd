/*
 * A named function parameter that can be told it was deleted, that it has a new key, or that its
 * by-value data changed.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal interface IFunctionParameterItem: IFunctionParameter, INamedItem
  {
    void NotifyDeleted();

    void NotifyNewKey(string newKey);

    void NotifyNewData(bool isByValue);
  }
}
