/*
 * Builds deferred icon getters for provider objects of several COM interface types. Each public
 * method first tries a vector XAML icon when the object implements IBPAToolUIConfig. Otherwise it
 * asks the matching native interface to write an icon handle into a local pointer. The native
 * calls and the XAML fetch happen immediately, while XAML parsing and ImageSource conversion wait
 * until the returned Func<object> is invoked.
 */
using BPAClientServices.Interfaces;
using IWTYPESLib;
using System;
using System.Drawing;

namespace BPAClientServices
{
    public static class IconsLoader
    {
        /// <summary>
        /// The native method writes an icon handle into p through pIcon. If instance matches none
        /// of the three interfaces, or the call leaves p at zero, null is returned.
        /// </summary>
        private static unsafe Icon LoadNativeGlobalIcon(_ICONTYPE iconType, object instance)
        {
            var p = IntPtr.Zero;
            var pIcon = new IntPtr(&p);
            switch (instance)
            {
                case IAPGlobalConfig iApGlobalConfig:
                    iApGlobalConfig.GetGlobalIcon(iconType, pIcon);
                    break;

                case IEVPGlobalConfig iEvpGlobalConfig:
                    iEvpGlobalConfig.GetGlobalIcon(iconType, pIcon);
                    break;

                case IMPGlobalConfig iMpGlobalConfig:
                    iMpGlobalConfig.GetGlobalIcon(iconType, pIcon);
                    break;
            }

            if (p == IntPtr.Zero)
            {
                return null;
            }

            var icon = Icon.FromHandle(p);

            return icon;
        }

        /// <summary>
        /// From the XAML path the delegate returns a DrawingImage; from the native path it returns
        /// a GDI+ Icon or null. Callers therefore receive different object types.
        /// </summary>
        public static Func<object> LoadGlobalIcon(object instance, _ICONTYPE iconType)
        {
            switch (instance)
            {
                case IBPAToolUIConfig bpaToolUIConfig:
                    // Only fetching the XAML is guarded here. If the fetch throws, the native
                    // interfaces are tried instead. A later failure in Read still throws when the
                    // returned delegate runs.
                    try
                    {
                        var xaml = bpaToolUIConfig.GetIconXaml();

                        return () => xaml.Read();
                    }
                    catch (Exception)
                    {
                        //swallow
                    }
                    break;
            }

            var icon = LoadNativeGlobalIcon(iconType, instance);

            return () => icon;
        }

        /// <summary>
        /// Unlike LoadGlobalIcon, a failure to get the XAML is not caught and propagates to the
        /// caller. On the native path, conversion to a WPF ImageSource happens when the delegate
        /// runs.
        /// </summary>
        public static unsafe Func<object> LoadConfigIcon(object instance, _ICONTYPE iconType)
        {
            switch (instance)
            {
                case IBPAToolUIConfig bpaToolUIConfig:
                    {
                        var xaml = bpaToolUIConfig.GetIconXaml();

                        return () => xaml.Read();
                    }
            }

            var p = IntPtr.Zero;
            var pIcon = new IntPtr(&p);
            switch (instance)
            {
                case IAPConfig2 iApConfig2:
                    iApConfig2.GetActionIcon(iconType, pIcon);
                    break;

                case IEVPConfig iEvpConfig:
                    iEvpConfig.GetEvProvIcon(iconType, pIcon);
                    break;

                // An object implementing neither config interface gets a delegate that returns
                // null.
                default:
                    return () => null;
            }

            if (p == IntPtr.Zero)
            {
                return () => null;
            }

            var img = Icon.FromHandle(p);

            return () => img.ToImageSource();
        }
    }
}
