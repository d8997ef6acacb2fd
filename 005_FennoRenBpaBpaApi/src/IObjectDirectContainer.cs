/*
 * Generic interface exposing the interop object held inside an implementing wrapper.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IObjectDirectContainer<T>
    {
        T InnerInteropObject { get; }
    }
}
