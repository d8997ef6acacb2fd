using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    /// <summary>
    /// Factory Delegate for creating new <see cref="ICategoriesSettingsInternal"/>
    /// </summary>
    /// <returns>The created instance of <see cref="ICategoriesSettingsInternal"/></returns>
    internal delegate ICategoriesSettingsInternal CategoriesSettingsFactory(ServerOptionsDataProvider data);
}
