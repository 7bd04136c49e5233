/*
 * Kind of a preprocessor directive, such as #define, #if or #region; zero, the default value, is
 * INVALID.
 */
namespace JetBrains.MelbeTra.Psi {

  public enum PreprocessorDirectiveKind : int {
    INVALID = 0,
    DEFINE = 1,
    UNDEF = 2,
    ERROR = 3,
    WARNING = 4,
    IF = 5,
    ELIF = 6,
    ELSE = 7,
    ENDIF = 8,
    LINE = 9,
    REGION = 10,
    ENDREGION = 11
  }
}
