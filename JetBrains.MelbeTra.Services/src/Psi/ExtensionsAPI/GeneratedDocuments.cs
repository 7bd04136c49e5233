using System;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Psi.ExtensionsAPI
{
  // The newer PSI's feed of a generated C# counterpart of a language's file (the macros editor's
  // MacrosGeneratedDocumentService and its range translator). The core builds a file's PSI from the
  // file's own document and asks no such service, so these name their implementers' kinds and hold
  // no members: nothing calls one.

  public interface IGeneratedDocumentService
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class GeneratedDocumentServiceAttribute : Attribute
  {
  }

  /// <summary>
  /// Maps ranges of a generated document to the document they were generated from, and back.
  /// </summary>
  public interface IRangeTranslator
  {
  }

  public interface IReferenceProvider
  {
  }

  public interface ISymbolTableProvider
  {
  }

  public interface IPsiTransactionAction
  {
  }
}

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// How much of a file's PSI to build: all of it, or its file structure only.
  /// </summary>
  public enum BuildPsiResult
  {
    FullPsi,
    OnlyFileStructure
  }

  public interface ISupportedByPSIChecker
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class BuildPsiProviderAttribute : Attribute
  {
    public BuildPsiProviderAttribute(ProgramConfigurations configurations)
    {
    }
  }

  /// <summary>
  /// Told of the C# tree edits made in a generated document.
  /// </summary>
  public interface ICSharpCustomHandler
  {
  }
}
