/*
 * Passing mode of a parameter: by value, by reference or as output; zero, the default value, is
 * UNKNOWN.
 */
namespace JetBrains.MelbeTra.Psi {

  public enum ParameterKind : int {
    UNKNOWN = 0,
    VALUE = 1,
    REFERENCE = 2,
    OUTPUT = 3
  }
}
