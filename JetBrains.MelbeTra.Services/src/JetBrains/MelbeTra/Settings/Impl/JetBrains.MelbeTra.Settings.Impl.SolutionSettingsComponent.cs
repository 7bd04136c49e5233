/*
 * Makes the abstract solution settings provider instantiable as an XML-externalizable component.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Settings.Impl
{

    internal class SolutionSettingsComponent : SolutionSettingsProvider, IXmlExternalizableComponent, IXmlExternalizable
    {
    }
}
