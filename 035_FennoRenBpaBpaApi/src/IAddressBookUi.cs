namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// An instance of this interface is responsible for exposing address books.
    /// </summary>
    internal interface IAddressBookUi
    {
        /// <summary>
        /// Displays the address book dialog.
        /// </summary>
        /// <param name="hWnd">The handle of the window from which the operation originates.</param>
        void Show(nint hWnd);
    }
}
