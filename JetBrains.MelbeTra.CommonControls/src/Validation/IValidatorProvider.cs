/*
 * Supplies an array of validators through a getter only.
 */
namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public interface IValidatorProvider
  {
    IValidator[] Validators { get; }
  }
}
