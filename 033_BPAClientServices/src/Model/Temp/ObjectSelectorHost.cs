/*
 * Implements the selector host's drag and drop callbacks as empty methods, so drag and drop events
 * from the selector have no effect.
 */
using IWTYPESLib;

#nullable enable

namespace BPAClientServices.Model.Temp
{
    internal class ObjectSelectorHost : IObjectSelectorHost
    {
        #region IObjectSelectorHost Members

        public void OnDrag(string bstrItemData, ref mshtml.tagPOINT ppt)
        {
        }

        public void OnDrop(string bstrItemData, ref mshtml.tagPOINT ppt)
        {
        }

        #endregion
    }
}
