/*
 * Defines two attributes that mark shell components and pass a ProgramConfigurations value to
 * ComponentAttributeBase. The interface attribute can go on interfaces or classes and must be
 * given the configurations. The implementation attribute goes only on classes and uses
 * ProgramConfigurations.ALL when none is given.
 */
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Shell
{
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Class)]
    public class ShellComponentInterfaceAttribute : ComponentAttributeBase
    {
        public ShellComponentInterfaceAttribute(ProgramConfigurations programConfigurations)
            : base(programConfigurations)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ShellComponentImplementationAttribute : ComponentAttributeBase
    {
        public ShellComponentImplementationAttribute()
            : base(ProgramConfigurations.ALL)
        {
        }

        public ShellComponentImplementationAttribute(ProgramConfigurations programConfigurations)
            : base(programConfigurations)
        {
        }
    }
}
