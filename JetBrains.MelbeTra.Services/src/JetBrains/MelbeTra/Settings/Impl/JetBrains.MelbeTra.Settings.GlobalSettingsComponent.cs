/*
 * Makes the abstract global settings provider instantiable as an XML-externalizable component.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Settings.Impl
{

    internal class GlobalSettingsComponent : GlobalSettingsProvider, IXmlExternalizableComponent, IXmlExternalizable
    {        
    }

}
