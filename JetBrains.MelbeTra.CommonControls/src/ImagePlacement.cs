/*
 * Two choices for the side on which an image is placed.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  public enum ImagePlacement
  {
    LEFT,
    RIGHT
  }
}
