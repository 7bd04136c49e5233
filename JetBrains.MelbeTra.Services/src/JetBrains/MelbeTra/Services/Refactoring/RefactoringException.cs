/*
 * Defines the refactoring error hierarchy: RefactoringException derives from ApplicationException
 * and carries a message, and every other class here derives from it, getting its message from a
 * ResourcesMessages getter called in its constructor. Some of those constructors take a type name,
 * variable name, location or file name and pass it to the getter, so the message can name the item
 * at fault. Code that catches RefactoringException handles all these cases, while catching a
 * subclass singles out one.
 */
using System;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.Refactoring
{
  /// <summary>
  /// Deriving from ApplicationException, not SystemException, keeps these apart from the exceptions
  /// the runtime raises.
  /// </summary>
  public class RefactoringException : ApplicationException
  {
    /// <summary>
    /// The only constructor that takes a message directly; subclasses pass theirs through it, and
    /// code can also throw this base type with its own text.
    /// </summary>
    public RefactoringException(string message) : base(message)
    {
    }
  }

  /// <summary>
  /// Parameterless subclasses like this one take their whole message from ResourcesMessages, so
  /// changing the wording means changing the resource, not this class.
  /// </summary>
  public class UnknownExpressionTypeException : RefactoringException
  {
    public UnknownExpressionTypeException() : base(ResourcesMessages.GetUnknownExpressionTypeException())
    {
    }
  }

  public class VoidExpressionException : RefactoringException
  {
    public VoidExpressionException() : base(ResourcesMessages.GetVoidExpressionException())
    {
    }
  }

  public class LibraryElementException : RefactoringException
  {
    public LibraryElementException() : base(ResourcesMessages.GetLibraryElementException())
    {
    }
  }

  public class CannotRenameIndexerException : RefactoringException
  {
    public CannotRenameIndexerException() : base(ResourcesMessages.GetCannotRenameIndexerException())
    {
    }
  }

  public class CannotRenameOperatorException : RefactoringException
  {
    public CannotRenameOperatorException() : base(ResourcesMessages.GetCannotRenameOperatorException())
    {
    }
  }

  public class CannotRenameNamespaceWithNonSourceMembersException : RefactoringException
  {
    public CannotRenameNamespaceWithNonSourceMembersException() : base(ResourcesMessages.GetCannotRenameNamespaceWithNonSourceMembersException())
    {
    }
  }

  public class InvalidNameException : RefactoringException
  {
    public InvalidNameException() : base(ResourcesMessages.GetInvalidNameException())
    {
    }
  }

  public class CannotMoveNonTypeElementException : RefactoringException
  {
    public CannotMoveNonTypeElementException() : base(ResourcesMessages.GetCannotMoveNonTypeElementException())
    {
    }
  }

  public class CannotMoveNestedTypeToNamespaceException : RefactoringException
  {
    public CannotMoveNestedTypeToNamespaceException() : base(ResourcesMessages.GetCannotMoveNestedTypeToNamespaceException())
    {
    }
  }

  public class ExpressionMustBePartOfAStatementException : RefactoringException
  {
    public ExpressionMustBePartOfAStatementException() : base(ResourcesMessages.GetExpressionMustBePartOfAStatementException())
    {
    }
  }

  public class NoReadUsagesFoundException : RefactoringException
  {
    public NoReadUsagesFoundException() : base(ResourcesMessages.GetNoReadUsagesFoundException())
    {
    }
  }

  public class ExtractedBlockUsesInstanceVariablesException : RefactoringException
  {
    public ExtractedBlockUsesInstanceVariablesException() : base(ResourcesMessages.GetExtractedBlockUsesInstanceVariablesException())
    {
    }
  }

  public class ExtractedBlockHasMoreThanOneExitPointException : RefactoringException
  {
    public ExtractedBlockHasMoreThanOneExitPointException() : base(ResourcesMessages.GetExtractedBlockHasMoreThanOneExitPointException())
    {
    }
  }

  public class CannotExtractNestedClassException : RefactoringException
  {
    /// <summary>
    /// The typeName goes only to the message getter; none of these argument-taking exceptions keeps
    /// its argument in a field, so a catcher can recover it only from Message.
    /// </summary>
    public CannotExtractNestedClassException(string typeName) : base(ResourcesMessages.GetCannotExtractNestedType(typeName))
    {      
    }
  }

  public class TypeIsAloneException : RefactoringException
  {
    public TypeIsAloneException(string typeName) : base(ResourcesMessages.GetTypeIsAlone(typeName))
    {      
    }
  }

  public class VariableDoesNotHaveInitializerException : RefactoringException
  {
    public VariableDoesNotHaveInitializerException(string variableName) : base(ResourcesMessages.GetVariableDoesNotHaveInitializerException(variableName))
    {
    }
  }

  public class VariableHasNoDeclarationException : RefactoringException
  {
    public VariableHasNoDeclarationException(string variableName) : base(ResourcesMessages.GetVariableHasNoDeclaration(variableName))
    {
    }
  }

  public class VariableHasNullInitializerException : RefactoringException
  {
    public VariableHasNullInitializerException(string variableName) : base(ResourcesMessages.GetVariableHasNullInitializerException(variableName))
    {
    }
  }

  public class CanInlineOnlyVariableOrConstantException : RefactoringException
  {
    public CanInlineOnlyVariableOrConstantException() : base(ResourcesMessages.GetCanInlineOnlyVariableOrConstant())
    {
    }
  }

  public class VariableHasWriteUsagesException : RefactoringException
  {
    public VariableHasWriteUsagesException(string variableName) : base(ResourcesMessages.GetVariableHasWriteUsages(variableName))
    {
    }
  }

  public class CannotCreateProjectFileException : RefactoringException
  {
    public CannotCreateProjectFileException(string location) : base(ResourcesMessages.GetCannotCreateProjectFileException(location))
    {
    }
  }

  /// <summary>
  /// Derives from RefactoringException like the error cases, so a handler that catches the base
  /// type also catches cancellation unless it catches this one first.
  /// </summary>
  public class RefactoringCanceledException : RefactoringException
  {
    public RefactoringCanceledException() : base(ResourcesMessages.GetRefactoringCanceledException())
    {
    }
  }

  public class MultipleEntryPointsException : RefactoringException
  {
    public MultipleEntryPointsException() : base(ResourcesMessages.GetMultipleEntryPointsException())
    {
    }
  }

  public class FileIsNotWritableException : RefactoringException
  {
    public FileIsNotWritableException(string fileName) : base(ResourcesMessages.GetFileIsNotWritableException(fileName))
    {
    }
  }

  public class MethodTypeException : RefactoringException
  {
    /// <summary>
    /// The getter called here is GetExpressionHasMethodType, not one named after this class, so a
    /// search by class name will not find its resource text.
    /// </summary>
    public MethodTypeException() : base(ResourcesMessages.GetExpressionHasMethodType())
    {
    }
  }

  public class UsedInConstructorInitializerAndUsesLocalContextException : RefactoringException
  {
    public UsedInConstructorInitializerAndUsesLocalContextException() : base(ResourcesMessages.GetUsedInConstructorInitializerAndUsesLocalContext())
    {
    }
  }
}
