namespace MelbeTra.OptionsUI
{
  public interface IOptionPagesInfo
  {
    OptionPageInfo[] Pages
    {
      get;
    }
  }
}
