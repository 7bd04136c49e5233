/*
 * Shows a set of methods as one completion entry. The constructor picks the widest access level
 * among the methods to choose the icon, and it takes the display name and typed-in name from the
 * first method. The same array backs Methods and Invocables for parameter info. Setting Highlight
 * to true rebuilds the display name with emphasis, and completing the item opens parameter info
 * over the inserted range.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class MethodSetLookupItem : LookupItemBase, IDisposable, IParameterInfoProvider, IDeclaredElementLookupItem {
    private IMethod[] myMethods;
    private bool myHighlight;
    
    public IMethod[] Methods {
      get {
        return myMethods;
      }
    }

    /// <summary>
    /// methods must hold at least one element. methods[0] names the item, so an empty array makes
    /// the constructor throw IndexOutOfRangeException after the empty loop.
    /// </summary>
    public MethodSetLookupItem(IMethod[] methods) {
      myMethods = methods;
      myHighlight = false;

      // building visibility
      AccessRights accessRights = AccessRights.PRIVATE;
      // Keeps the most visible access level seen, starting from PRIVATE. For PRIVATE, INTERNAL and
      // PUBLIC, PRIVATE gives way to INTERNAL and INTERNAL gives way to PUBLIC. PUBLIC is never
      // replaced, because IsMoreVisible returns false whenever its first argument is PUBLIC.
      foreach (IMethod method in methods) {
        AccessRights currentRights = method.GetAccessRights();
        if (IsMoreVisible(accessRights, currentRights)) {
          accessRights = currentRights;
        }
      }

      // If PRIVATE is still the kept level, no access flag is added and the icon is the bare
      // Method type.
      NodeType iconType = NodeType.Method;
      if (accessRights == AccessRights.PUBLIC) {
        iconType = iconType | NodeType.Public;
      }
      if (accessRights == AccessRights.INTERNAL) {
        iconType = iconType | NodeType.Internal;
      }
      if (accessRights == AccessRights.PROTECTED) {
        iconType = iconType | NodeType.Protected;
      }
      if (accessRights == AccessRights.PROTECTED_INTERNAL) {
        iconType = iconType | NodeType.ProtectedInternal;
      }
      if (accessRights == AccessRights.PUBLIC) {
        iconType = iconType | NodeType.Public;
      }

      NodeType = iconType;

      string name = methods[0].ShortName;
      SetDisplayName(LookupUtil.FormatLookupString(name));
      SetTypeInName(name);
    }

    public bool Highlight {
      get {
        return myHighlight;
      }
      set {
        myHighlight = value;
        // Only a true value rebuilds the display name. The emphasis covers the whole formatted
        // name, from 0 to its length.
        if (myHighlight) {
          string name = myMethods[0].ShortName;
          JetBrains.UI.RichText.RichText result = LookupUtil.FormatLookupString(name);
          if (myHighlight) {
            LookupUtil.AddEmphasize(result, new TextRange(0, result.Length));
          }
          SetDisplayName(result);
        }
      }
    }

    public IDeclaredElementInfo ElementInfo {
      get {
        return new DeclaredElementInfo(myMethods[0]);
      }
    }

    /// <summary>
    /// After disposal, Methods and Invocables return an empty array instead of the original
    /// methods.
    /// </summary>
    public void Dispose() {
      myMethods = new IMethod[0];
    }

    public IInvocable[] Invocables {
      get {
        return myMethods;
      }
    }

    /// <summary>
    /// Parameter info is requested over fullRange, the whole inserted range, once the base
    /// completion handling has run.
    /// </summary>
    protected override void OnAfterComplete(IEditor editor, TextRange nameRange, TextRange fullRange, string text) {
      base.OnAfterComplete(editor, nameRange, fullRange, text);

      // show parameter info
      CodeCompletionUtil.ShowParameterInfo(editor, fullRange, null);
    }

    /// <summary>
    /// Answers whether rights2 is wider than rights1. Equal levels are never wider, and any level
    /// other than PRIVATE is wider than PRIVATE.
    /// </summary>
    private bool IsMoreVisible(AccessRights rights1, AccessRights rights2) {
      if (rights1 == rights2) {
        return false;
      }

      if (rights1 == AccessRights.PRIVATE) {
        return true;
      }

      if (rights1 == AccessRights.PROTECTED_INTERNAL) {
        // is rights2 either protected, or internal, or public, or protected internal
        return rights2 != AccessRights.PRIVATE;
      }

      if (rights1 == AccessRights.PROTECTED) {
        return rights2 != AccessRights.PRIVATE && rights2 != AccessRights.PROTECTED_INTERNAL;
      }

      if (rights1 == AccessRights.INTERNAL) {
        return rights2 != AccessRights.PRIVATE && rights2 != AccessRights.PROTECTED_INTERNAL && rights2 != AccessRights.PROTECTED;
      }

      return false;
    }
  }
}
