/*
 * Picks a smart-completion strategy for the caret position and ranks candidates for it.
 * SmartCodeCompletionContext.PrecalculateResult first classifies the syntax around the reference
 * through SmartCompletionUtil.GetSmartCompletionType. That call may also change the autoinsert
 * mode and the completion range. The chosen ISmartCompletionType then builds the list, and
 * duplicates are filtered out. SmartCompletionPolicy orders items by how well their names match
 * the suggested names, and falls back to BasicCompletionPolicy on ties.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.CodeInsight.CodeCompletion;
using JetBrains.MelbeTra.CodeInsight.CodeCompletion.Rules;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.UI.RichText;

using NUnit.Framework;

using StringUtil = JetBrains.MelbeTra.Util.StringUtil;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  public class SmartCodeCompletionContext : CodeCompletionContext {
    /// <summary>
    /// Null until EvaluateExpectedTypes runs, and stays null when no strategy fits the caret
    /// context.
    /// </summary>
    private ISmartCompletionType mySmartCompletionType;
    /// <summary>
    /// Set only by InitializeContext, and only when the context's reference is a qualified
    /// IQualifiableReference.
    /// </summary>
    private bool myIsQualified = false;

    public bool IsQualified
    {
      get
      {
        return myIsQualified;
      }
    }

    public SmartCodeCompletionContext(IEditor editor, bool showSignatures)
      : base(editor, showSignatures) {
    }

    /// <summary>
    /// Returns an empty array when no strategy applies. Returns null when the strategy itself
    /// returns null. Otherwise returns the strategy's list after duplicates are filtered in place.
    /// </summary>
    protected override IList PrecalculateResult() {
      InitializeContext();

      if (mySmartCompletionType == null) {
        return new object[0];
      }
      
      IList result = mySmartCompletionType.GetResult(this);

      if (result != null) {
        new FilterDuplicatesRule().Apply(this, result);
      }

      return result;     
    }
    
    /// <summary>
    /// Must run before GetResult, because the strategy and IsQualified both come from here.
    /// </summary>
    private void InitializeContext() {
      EvaluateExpectedTypes();
      
      if (mySmartCompletionType == null) {
        return;
      }
      
      if (Reference != null) {
        IQualifiableReference reference = Reference as IQualifiableReference;
        if (reference != null && reference.IsQualified()) {
          myIsQualified = true;
        }
      }
    }
    
    /// <summary>
    /// Does nothing without a Reference, which leaves mySmartCompletionType null.
    /// </summary>
    private void EvaluateExpectedTypes() {
      if (Reference != null) {
        // The last qualifiable reference found at the node's range wins, because the loop does not
        // break; with none, the node's own element is used.
        IReference[] references = RangeTreeNode.FindReferencesAt(RangeTreeNode.GetRange());
        IElement expressionElement = RangeTreeNode.ToElement();
        foreach (IReference reference in references) {
          if (reference is IQualifiableReference) {
            expressionElement = reference.GetElement();
          }
        }
        
        TextRange range = CompletionRange;
        // The reference's element is passed as the expression and the element found above as the
        // context. myAutoinsertMode and range may both be rewritten, for example range becomes the
        // target type's range inside a cast.
        mySmartCompletionType = SmartCompletionUtil.GetSmartCompletionType(Reference.GetElement(), expressionElement, ref myAutoinsertMode, ref range);
        // CompletionRange is only reassigned when the classification actually moved the range.
        if (!range.Equals(CompletionRange)) {
          CompletionRange = TransformRange(range);
        }
      }
    }
    
    /// <summary>
    /// Shifts offsets that lie beyond the current completion range back by the length of
    /// REFERENCE_SUFFIX. With an end offset of 20, a start of 25 moves back while a start of
    /// exactly 20 does not, but an end of exactly 20 does move, because end uses &gt;= and start
    /// uses &gt;.
    /// </summary>
    protected TextRange TransformRange(TextRange textRange) {
      int startOffset = textRange.StartOffset > CompletionRange.EndOffset ? textRange.StartOffset - REFERENCE_SUFFIX.Length : textRange.StartOffset;
      int endOffset = textRange.EndOffset >= CompletionRange.EndOffset ? textRange.EndOffset - REFERENCE_SUFFIX.Length : textRange.EndOffset;
      return new TextRange(startOffset, endOffset);
    }
  }
  
  /// <summary>
  /// Puts the name correlation first and uses the basic policy only to break ties or to compare
  /// non-lookup items.
  /// </summary>
  public class SmartCompletionPolicy : IComparer {
    private BasicCompletionPolicy myBasicCompletionPolicy;
    
    public SmartCompletionPolicy(SmartCodeCompletionContext context) {
      myBasicCompletionPolicy = new BasicCompletionPolicy(context);
    }
    
    /// <summary>
    /// Computes the average correlation of the item name with the names
    /// suggested for the item.
    /// </summary>
    private int GetCorellation(LookupItemBase item) {
      // Scores each suggested name against the item's TypeInName and returns the integer average,
      // so scores 3 and 4 give 7 / 2 = 3. With no suggestions the score is 0.
      string[] suggestionsString = CodeCompletionResultItemFactory.GetSuggestedNames(item);
      string typeString = item.TypeInName;

      if (suggestionsString.Length==0) {
        return 0;
      }
      
      int result = 0;
      for (int i = 0; i < suggestionsString.Length; i++) {
        result += NamingUtil.GetCorellation(typeString, suggestionsString[i]);
      }    
      result /= suggestionsString.Length;

      return result;
    }

    public int Compare(object x, object y) {
      LookupItemBase xItem = x as LookupItemBase;
      LookupItemBase yItem = y as LookupItemBase;
      if (xItem != null && yItem != null) {
        int xCorellation = GetCorellation(xItem);
        int yCorellation = GetCorellation(yItem);
        if (xCorellation != yCorellation) {
          // Positive when x correlates better, so an ascending sort places better-matching items
          // later.
          return xCorellation - yCorellation;
        }
      }
      
      return myBasicCompletionPolicy.Compare(x, y);
    }
  }

  public sealed class SmartCompletionUtil
  {
    private SmartCompletionUtil() {}

    /// <summary>
    /// Strips every array layer first, so int[][] resolves through int. Returns the type element
    /// only for declared types, and null otherwise.
    /// </summary>
    public static IDeclaredElement GetElementForUsing(IType type) {
      while (type is IArrayType) {
        IArrayType arrayType = (IArrayType) type;
        type = arrayType.ElementType;
      }

      IDeclaredType declaredType = type as IDeclaredType;
      if (declaredType != null) return declaredType.GetTypeElement();

      return null;
    }

    /// <summary>
    /// Checks fixed syntactic shapes in order: object creation, then an 'as' type name, then a cast
    /// type name, then a parenthesized expression. The first match wins; anything else falls
    /// through to GetSmartCompletionTypeInternal.
    /// </summary>
    public static ISmartCompletionType GetSmartCompletionType(IElement expressionElement, IElement contextElement, 
                                                              ref ContextAutoinsertMode autoinsertMode, 
                                                              ref TextRange completionRange) {
      // Only the first qualifiable reference of the expression element is considered.
      IReference reference = null;
      foreach (IReference currReference in expressionElement.GetReferences()) {
        if (currReference is IQualifiableReference) {
          reference = currReference;
          break;
        }
      }
      
      bool isCast = false;
      {
        // isCast records whether the context element is itself the type name of a cast. In that
        // case the completion range is replaced by the cast's target type range.
        IReferenceName contextReferenceNameElement = contextElement as IReferenceName;
        if (contextReferenceNameElement != null) {
          ICastExpression castExpression = CastExpressionNavigator.GetByTypeName(contextReferenceNameElement);
          if (castExpression != null) {
            isCast = true;
            ICastExpressionNode castExpressionNode = (ICastExpressionNode) castExpression.ToTreeNode();
            completionRange = castExpressionNode.TargetType.GetRange();
          }
        }
      }
      
      if (reference != null) {
        IObjectCreationExpression objectCreation = CreationExpressionNavigator.GetByReference(reference);
        if (objectCreation != null) {
          return new NewStatementSmartCompletionType(objectCreation);
        }

        IReferenceName referenceName = reference.GetElement() as IReferenceName;
        if (referenceName != null) {
          IAsExpression asExpression = AsExpressionNavigator.GetByTypeName(referenceName);
          if (asExpression != null) {
            // A soft cast ('as') replaces the existing text on autoinsert.
            autoinsertMode = ContextAutoinsertMode.AutoReplace;
            return
              new CastSmartCompletionType(CastType.Soft, ExpectedTypesUtil.GetExpectedTypes(asExpression));
          }

          {
            ICastExpression castExpression = CastExpressionNavigator.GetByTypeName(referenceName);
            if (castExpression != null) {
              // Hard casts choose their autoinsert mode by whether the context element was already
              // recognised as a cast type.
              autoinsertMode = isCast ? ContextAutoinsertMode.AutoAndSkipInver : ContextAutoinsertMode.AutoAndSkipComplete;
              return
                new CastSmartCompletionType(CastType.Hard, ExpectedTypesUtil.GetExpectedTypes(castExpression));
            }
          }
        }

        IExpression expression = reference.GetElement() as IExpression;
        if (expression != null) {
          // An expression wrapped in parentheses is treated like a hard cast, using the
          // parenthesized expression's expected types.
          IParenthesizedExpression parenthesized = ParenthesizedExpressionNavigator.GetByExpression(expression);
          if (parenthesized != null) {
            autoinsertMode = isCast ? ContextAutoinsertMode.AutoAndSkipInver : ContextAutoinsertMode.AutoAndSkipComplete;
            return
              new CastSmartCompletionType(CastType.Hard, ExpectedTypesUtil.GetExpectedTypes(parenthesized));
          }
        }
      }
      
      return GetSmartCompletionTypeInternal(expressionElement, reference);
    }
    
    /// <summary>
    /// Returns null for elements that are neither expressions nor reference names, and for
    /// reference names outside attributes and event declarations.
    /// </summary>
    public static ISmartCompletionType GetSmartCompletionTypeInternal(IElement element, IReference reference) {
      IExpression expression = element as IExpression;
      if (expression != null) {
        IReferenceExpression referenceExpression = expression as IReferenceExpression;
        
        if (referenceExpression != null) {
          IStatement pStatement = referenceExpression.GetContainingStatement();
        
          IExpressionStatement exprStatement = pStatement as IExpressionStatement;
          // A reference expression standing alone as a whole expression statement gets statement
          // completion.
          if (exprStatement != null && exprStatement.Expression.Equals(referenceExpression))
            return new StatementSmartCompletionType();
        }

        IArgument argument = ArgumentNavigator.GetByValue(expression);

        if (argument != null) {
          IObjectCreationExpression creation = ObjectCreationExpressionNavigator.GetByArgument(argument);
          
          if (creation != null) {
            IType type = creation.Type();

            // Delegate completion applies only to an argument of an object creation whose created
            // type converts to System.Delegate and resolves to an IDelegate element.
            if (type.IsImplicitlyConvertibleTo(Predefined.GetInstance(creation.GetManager().Solution).Type.Delegate)) {
              IDeclaredType dType = type as IDeclaredType;
              if (dType != null) {
                IDelegate pDelegate = dType.GetTypeElement() as IDelegate;

                if (pDelegate != null)
                  return new DelegateSmartCompletionType(pDelegate);
              }
            }
          }
        }

        ISwitchLabelStatement caseStatement = SwitchLabelStatementNavigator.GetByValueExpression(expression);
        if (caseStatement != null) {
          return new CaseSmartCompletionType(caseStatement);
        }

        // Any other expression falls back to general expected-type completion.
        return new ExpressionSmartCompletionType(expression);
      }

      IReferenceName referenceName = element as IReferenceName;
      if (referenceName != null) {
        IAttribute attribute = AttributeNavigator.GetByName(referenceName);
        if (attribute != null) {
          return new AttributeSmartCompletionType();
        }
        
        // Walks every ancestor, so a reference name anywhere inside a multiple event declaration
        // counts.
        for (ITreeNode treeNode = element.ToTreeNode(); treeNode != null; treeNode = treeNode.Parent) {
          IMultipleEventDeclarationNode eventNode = treeNode as IMultipleEventDeclarationNode;
          if (eventNode != null) {
            return new EventDeclarationSmartCompletionType();
          }
        }
      }

      return null;
    }
  }
}
