namespace JetBrains.MelbeTra.Component
{
  public static class ComponentUtil
  {
    public const string CONFIGURATION_TAG = "Configuration";
  }
}
