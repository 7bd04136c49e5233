/*
 * Describes one collection type as a name plus a list of method patterns, and works out up front,
 * from those patterns, whether the type has an indexer and a set accessor.
 */
namespace JetBrains.MelbeTra.Psi {
  public class TypeOraclePattern {
    public string collectionType;
    public MethodPattern[] methodPatterns;
    public bool hasIndexer;
    public bool hasSetAccessor;

    public TypeOraclePattern(string collectionType, MethodPattern[] methodPatterns) {
      this.collectionType = collectionType;
      this.methodPatterns = methodPatterns;
      
      hasIndexer = false;
      // Any pattern named "this" marks an indexer, and one match is enough.
      foreach (MethodPattern pattern in methodPatterns) {
        if (pattern.methodName == "this") {
          hasIndexer = true;
        }
      }

      hasSetAccessor = false;
      foreach (MethodPattern pattern in methodPatterns) {
        // Every methodName must be non-null here, because EndsWith is called on it.
        if (pattern.methodName.EndsWith(".set")) {
          hasSetAccessor = true;
        }
      }
    }

    public class MethodPattern {
      public const string DEFAULT_KEY = "default";
      public string key;
      public string methodName;
      /// <summary>
      /// The XML loader sets this to -1 when the pattern has no param attribute.
      /// </summary>
      public int paramNum;
      public bool transit;
      public string[] signature;

      public MethodPattern(string methodName, int paramNum, bool transit, string[] signature, string key)
      {
        this.methodName = methodName;
        this.paramNum = paramNum;
        this.transit = transit;
        this.signature = signature;
        this.key = key;
      }
    }
  }
}
