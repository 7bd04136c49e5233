/*
 * Exposes a product edition whose Value is an empty string; saving an edition changes nothing.
 */
using Microsoft.Win32;


namespace JetBrains.MelbeTra.Shell.src.ApplicationDescriptor
{
    public class ProductEdition
    {
        public string Value { get { return string.Empty; } }          

        public void SaveProductEditionValue(string registryPath, ProductEdition edition)
        {

        }
    }
}
