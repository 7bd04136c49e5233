/*
 * Creates and sets up lookup items for code completion: declared elements, overloaded method sets,
 * types, constructions, attributes and plain text. Each factory method first sets the item's
 * replace and insert ranges from the completion context and then, for callable items, the bracket
 * text and caret position. Ranges stored on items are relative to the end of the name range.
 * SetReplaceParameters builds the text used when existing brackets are replaced, and
 * SetMethodParameters and AddConstructorDecoration build the text used when they are only
 * inserted. The suggested-name helpers keep a list of extra names in an item's user data.
 */
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;

using System;

using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public sealed class CodeCompletionResultItemFactory {
    /// <summary>
    /// Key of the item user data that holds the list of suggested names.
    /// </summary>
    private static readonly Key ourKey = new Key("SUGGESTED_NAMES");
    private static string[] ourEmptyStringArray = new string[0];
    /// <summary>
    /// Both constants are compared with token types while looking for an expression to wrap in
    /// SetReplaceParameters.
    /// </summary>
    private const int DotTokenType = 95;
    private const int WhitespaceTokenType = 1;
    private CodeCompletionResultItemFactory() {}

    /// <summary>
    /// Creates the list on first use, so an item with no suggested names stores no data.
    /// </summary>
    public static void AddSuggestedName(LookupItemBase item, string name) {
      ArrayList list = (ArrayList)item.GetData(ourKey);
      if (list == null) {
        list = new ArrayList();
        item.PutData(ourKey, list);
      }
      list.Add(name);
    }

    public static string[] GetSuggestedNames(LookupItemBase item) {
      ArrayList list = (ArrayList)item.GetData(ourKey);
      if (list != null) {
        return (string[])list.ToArray(typeof(string));
      }
      return ourEmptyStringArray;
    }

    private static void InitializeWithCodeCompletionContext(LookupItemBase item, CodeCompletionContext context) {
      // The short range is used only when a left parenthesis follows the prefix with nothing but
      // whitespace before it.
      TextRange tr = context.HasLPar && IsLBraceRightAfterCaret(context) ? context.ShortCompletionRange : context.CompletionRange;
      // Offsets are made relative to the name end; for example, a completion range of 10 to 20
      // with the name ending at 15 becomes -5 to 5.
      item.ReplaceRange = tr.Move(-context.NameRange.EndOffset);
      // An empty insert range at the name end means insertion replaces nothing.
      item.InsertRange = new TextRange(0);
      item.VisualReplaceRangeMarker = context.CompletionRangeMarker;
    }

    private static bool IsLBraceRightAfterCaret(CodeCompletionContext context) {
      int offset = context.GetPrefixRange().EndOffset;
      // The text runs from the prefix end for LParOffset characters, so an offset of 0 gives an
      // empty string and true.
      string s = context.Editor.Document.GetText(new TextRange(offset, offset + context.LParOffset));
      return LexingService.TrimWhitespace(s).Length == 0;
    }

    public static DeclaredElementLookupItem CreateDeclaredElementItem(IDeclaredElementInfo elementInfo, CodeCompletionContext context) {
      Logger.Assert(elementInfo != null);
      Logger.Assert(context != null);

      DeclaredElementLookupItem item = new DeclaredElementLookupItem(elementInfo);
      InitializeWithCodeCompletionContext(item, context);

      if (elementInfo.GetSymbolType() == DeclaredElementType.METHOD) {
        IMethod method = (IMethod)elementInfo.GetDeclaredElement();
        SetMethodParameters(new IMethod[] { method }, item, context);
      } else if(context.HasLPar) {
        //We need to replace TextRange of item that was set in InitializeWithCodeCompletionContext
        //to range that doen't include first lparenth.
        item.VisualReplaceRangeMarker =
          context.LParOffset == 0 ? context.ShortRangeMarker : context.CompletionRangeMarker;
      }

      return item;
    }

    /// <summary>
    /// hasParameters is true if any overload takes parameters, and isVoid only if every overload
    /// returns void. Without parameters the caret goes after the closing parenthesis. With them it
    /// goes inside: with both space settings on, the text is " (  )" and the caret offset is 3,
    /// between the two inner spaces.
    /// </summary>
    private static void SetMethodParameters(IMethod[] methods, LookupItemBase item, CodeCompletionContext context) {
      bool hasParameters = false;
      bool isVoid = true;
      foreach(IMethod method in methods) {
        hasParameters |= method.Parameters.Length > 0;
        isVoid &= method.ReturnType.Equals(method.GetManager().Predefined.Type.Void);
      }
      if (!hasParameters) {
        bool space = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.SPACE_BEFORE_EMPTY_METHOD_CALL_PARENTHESES;
        bool space2 = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.SPACE_WITHIN_EMPTY_METHOD_CALL_PARENTHESES;
        item.InsertText = (space ? " " : "") + "(" + (space2 ? " " : "") + ")";
        item.InsertCaretOffset = item.InsertText.Length;
      } else {
        bool space = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.SPACE_BEFORE_METHOD_CALL_PARENTHESES;
        bool space2 = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES;
        item.InsertText = (space ? " " : "") + "(" + (space2 ? "  " : "") + ")";
        item.InsertCaretOffset = 1 + (space ? 1 : 0) + (space2 ? 1 : 0);
      }
      // Semicolon for void calls, a right parenthesis for void calls in a for-loop iterator,
      // nothing otherwise.
      item.TailType = EvaluateTailType(isVoid, context);

      SetReplaceParameters(item, context, BracketsType.Parentheses, hasParameters, true);
      // When a left parenthesis already follows the name directly, insertion takes on the replace
      // text, caret and range so the existing brackets are reused rather than doubled; this is
      // skipped when no overload takes parameters but the existing brackets hold some.
      if (context.HasLPar && context.LParOffset == 0) {
        if(hasParameters || !context.HasParameters) {
          item.InsertText = item.ReplaceText;
          item.InsertCaretOffset = item.ReplaceCaretOffset;
          item.InsertRange = item.ReplaceRange;
        }
      }
    }

    /// <summary>
    /// Looks for a for statement only for void methods that have a reference at the caret.
    /// </summary>
    private static TailType EvaluateTailType(bool isVoid, CodeCompletionContext context) {
      if (isVoid && context.Reference != null) {
        IReferenceExpression reference = context.Reference.GetElement() as IReferenceExpression;
        if (reference != null) {
          IForStatement forStatement = ForStatementNavigator.GetByIteratorExpression(reference);
          if (forStatement != null) {
            return TailType.RightParenthesis;
          }
        }
      }
      return isVoid ? TailType.Semicolon : TailType.None;
    }

    public static LookupItemBase CreateMethodItem(IMethod[] methods, CodeCompletionContext context) {
      Logger.Assert(methods.Length > 0);

      MethodSetLookupItem item = new MethodSetLookupItem(methods);
      InitializeWithCodeCompletionContext(item, context);
      SetMethodParameters(methods, item, context);
      return item;
    }

    public static LookupItemBase CreateTypeNameCompletionItem(IDeclaredElementInfo info, CodeCompletionContext context) {
      TypeNameCodeCompletionResultItem item = new TypeNameCodeCompletionResultItem(info);
      InitializeWithCodeCompletionContext(item, context);
      return item;
    }

    /// <summary>
    /// Builds the text that replaces the name together with any brackets already after it. Text
    /// between existing brackets is kept when the caret goes inside or when it is only spaces.
    /// Example: with "(a, b)" present and the caret inside, the text is "(a, b)" with caret 1; with
    /// the caret outside, "a, b" is dropped and the text is "()" with caret 2.
    /// </summary>
    public static void SetReplaceParameters(LookupItemBase lookupItemBase, CodeCompletionContext context, BracketsType bracketsType, bool placeCursorIntoBrackets, bool reuseExpression) {
      TextRange tr = context.GetPrefixRange();
      // Bracket offsets in the context are relative to the prefix end, and the text taken starts
      // just after the left bracket.
      string between = context.HasLPar ? context.Editor.Document.GetText(new TextRange(context.LParOffset + 1 + tr.EndOffset, context.RParOffset + tr.EndOffset)) : "";

      string lbracket = bracketsType == BracketsType.Brackets ? "[" : "(";
      string rbraker  = bracketsType == BracketsType.Brackets ? "]" : ")";

      string text = lbracket;
      int offset = 1;

      if (context.HasLPar) {
        if (placeCursorIntoBrackets) {
          lookupItemBase.VisualReplaceRangeMarker = context.ShortRangeMarker;
        }
      }
      // With no brackets present and the caret going inside, an expression right after the name,
      // with no whitespace between, can be wrapped: the insert text becomes "(" plus that
      // expression plus ")", covering it, with the caret after the left bracket.
      if (placeCursorIntoBrackets && !context.HasLPar && !context.HasRPar) {
        if (reuseExpression) {
          ITreeNode treeNode = context.TreeNode;
          ITreeNode parent = treeNode;
          ITokenNode nodeAfter = parent.FindTokenBefore(treeNode.GetRange().EndOffset);
          if (nodeAfter is IIdentifierNode) {
            nodeAfter = nodeAfter.GetNextToken();
          }
          // A token of this type just after the name is stepped over before looking for an
          // expression.
          if (nodeAfter.GetTokenType() == DotTokenType) {
            nodeAfter = nodeAfter.GetNextToken();
          }
          int whiteSpaceCount = 0;
          while (nodeAfter is IWhitespaceNode && nodeAfter.GetTokenType() == WhitespaceTokenType) {
            whiteSpaceCount += nodeAfter.GetLength();
            nodeAfter = nodeAfter.GetNextToken();
          }
          // Only whitespace-free adjacency wraps an expression, so the whitespace count added
          // below is always 0.
          if (nodeAfter != null && whiteSpaceCount == 0) {
            IExpression expression = ExpressionNavigator.FindLargestExpression(nodeAfter);
            if (expression != null) {
              lookupItemBase.InsertRange = new TextRange(0, expression.ToTreeNode().GetRange().Length + whiteSpaceCount);
              lookupItemBase.InsertCaretOffset = 1;
              lookupItemBase.InsertText = "(" + expression.ToTreeNode().GetText() + ")";
            }
          }
        }
      }

      if (context.HasLPar) {
        if (placeCursorIntoBrackets) {
          offset = lbracket.Length;
        }
        if (placeCursorIntoBrackets || StringUtil.CutSpaces(between).Length == 0) {
          text += between;
        }
        if (!placeCursorIntoBrackets) {
          offset = text.Length;
        }
      }
      text += rbraker;
      if (!placeCursorIntoBrackets) {
        offset = text.Length;
      }
      lookupItemBase.ReplaceText = text;
      lookupItemBase.ReplaceCaretOffset = offset;

      // Unlike the initial setup, this always uses the full completion range, so the replace
      // covers any existing brackets.
      lookupItemBase.ReplaceRange = context.CompletionRange.Move(-context.NameRange.EndOffset);
    }

    /// <summary>
    /// Adds "()" after a type name. For a class that is not the exact expected type and has a
    /// public nested type, nothing is added. The caret goes inside the parentheses when any
    /// constructor takes parameters, and also when the element is not a class; otherwise it goes
    /// after them.
    /// </summary>
    public static void AddConstructorDecoration(ITypeElement typeElement, LookupItemBase item, CodeCompletionContext context, bool exactType) {
      IClass cls = typeElement as IClass;
      bool addParentheses = true;
      bool innerParameters = true;

      if (cls != null) {
        innerParameters = false;
        if (!exactType) {
          foreach(ITypeElement type in cls.NestedTypes) {
            ITypeMember typeMember = (ITypeMember) type;
            if (typeMember.GetAccessRights() == AccessRights.PUBLIC) {
              addParentheses = false;
              break;
            }
          }
        }
        if (addParentheses) {
          foreach (IConstructor ctor in cls.Constructors) {
            if (ctor.Parameters.Length > 0) {
              innerParameters = true;
              break;
            }
          }
        }
      }
      if (addParentheses) {
        item.InsertText = "()";
        item.InsertCaretOffset = innerParameters ? 1 : 2;
        SetReplaceParameters(item, context, BracketsType.Parentheses, innerParameters, false);
      }
    }

    public static LookupItemBase CreateAttributeItem(IDeclaredElementInfo elementInfo, CodeCompletionContext context) {
      LookupItemBase item = new AttributeLookupItem(elementInfo);
      InitializeWithCodeCompletionContext(item, context);

      IClass cls = (IClass) elementInfo.GetDeclaredElement();
      // Parentheses with the caret inside are added only when some constructor takes parameters; a
      // class with only parameterless constructors gets the bare name.
      foreach (IConstructor ctor in cls.Constructors) {
        if (ctor.Parameters.Length > 0) {
          item.InsertText = "()";
          item.InsertCaretOffset = 1;
          SetReplaceParameters(item, context, BracketsType.Parentheses, true, true);
        }
      }
      return item;
    }

    public static LookupItemBase CreateEmphasizedTextualitem(string text, string type, CodeCompletionContext context) {
      TextLookupItem item = new TextLookupItem(text, type, true);
      InitializeWithCodeCompletionContext(item, context);
      return item;
    }

    /// <summary>
    /// The only factory method that skips context setup, so the item keeps its default ranges.
    /// </summary>
    public static LookupItemBase CreateTextualitem(string text) {
      TextLookupItem item = new TextLookupItem(text, "");
      return item;
    }

    public static LookupItemBase CreateTextualitem(string text, CodeCompletionContext context) {
      TextLookupItem item = new TextLookupItem(text, "");
      InitializeWithCodeCompletionContext(item, context);
      return item;
    }

    public static LookupItemBase CreateTypeItem(IType type, CodeCompletionContext context) {
      TypeLookupItem item = new TypeLookupItem(type);
      InitializeWithCodeCompletionContext(item, context);
      return item;
    }

    public static LookupItemBase CreateConstructionItem(IType type, CodeCompletionContext context) {
      LookupItemBase item = new ConstructionTypeLookupItem(type);
      InitializeWithCodeCompletionContext(item, context);

      // Constructor parentheses are added only when the type is itself the declared type; arrays
      // and pointers of it do not get them.
      IDeclaredType declaredType = type.GetScalarType() as IDeclaredType;
      if (declaredType != null) {
        ITypeElement typeElement = declaredType.GetTypeElement();
        if (declaredType == type) {
          AddConstructorDecoration(typeElement, item, context, true);
        }
      }

      // Array constructions replace existing brackets with square brackets and the caret inside
      // them.
      if (type is IArrayType) {
        SetReplaceParameters(item, context, BracketsType.Brackets, true, false);
      }
      return item;
    }
  }
}
