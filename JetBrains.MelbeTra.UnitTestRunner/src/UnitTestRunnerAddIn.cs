/*
 * COM-visible add-in type; the descriptor reads its ProgId and GUID.
 */
using System.Runtime.InteropServices;

[ComVisible(true), Guid("8A3EBDEC-40BF-4e8d-BDE6-5920F17F69EF")]
[ProgId("UnitTestRunnerAddIn")]
public class UnitTestRunnerAddIn : JetBrains.VSAddin.AbstractAddIn
{
}
