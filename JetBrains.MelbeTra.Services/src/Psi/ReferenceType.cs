/*
 * Kinds of reference found in source; ATTRIBUTE is zero, so an unassigned value of this type reads
 * as ATTRIBUTE.
 */
namespace JetBrains.MelbeTra.Psi {

  public enum ReferenceType : int {
    ATTRIBUTE = 0,
    CONSTRUCTOR = 1,
    COMPONENT = 2,
    DOC_COMMENT_QUALIFIABLE = 3,
    DOC_COMMENT_SIMPLE = 4,
    INDEXER = 5,
    LABEL = 6,
    PREDEFINED_TYPE = 7,
    PROPERTY_ASSIGNMENT = 8,
    REFERENCE_EXPRESSION = 9,
    REFERENCE_NAME = 10,
    OPERATOR = 11
  }
}
