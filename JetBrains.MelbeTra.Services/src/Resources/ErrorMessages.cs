/*
 * Holds the string ids for the parameter kinds value, ref, out and unknown as constants; the
 * private constructor prevents instances.
 */
namespace JetBrains.MelbeTra.Resources
{
  public sealed class ErrorMessages
  {
    public const string PARAMETER_KIND_VALUE = "IDS_PARAMETER_KIND_VALUE";
    public const string PARAMETER_KIND_REF   = "IDS_PARAMETER_KIND_REF";
    public const string PARAMETER_KIND_OUT   = "IDS_PARAMETER_KIND_OUT";
    public const string PARAMETER_KIND_UNKNOWN = "IDS_PARAMETER_KIND_UNKNOWN";
  
    private ErrorMessages()
    {
    }
  }
}
