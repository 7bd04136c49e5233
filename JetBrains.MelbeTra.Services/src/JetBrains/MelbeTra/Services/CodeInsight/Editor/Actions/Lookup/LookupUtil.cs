/*
 * Static helpers for lookup lists: rich-text formatting in the lookup font, inserting a
 * completion's tail text, sorting and prefix-filtering items, finding their common prefix, and
 * comparing variable candidates. InsertTailType merges the tail returned by EndingTailEvaluator
 * with the text already after the offset. Where existing characters match the tail, it reuses them
 * instead of duplicating them, and it places the caret at the tail's '|' marker. Filtering follows
 * the code completion controller's case-sensitivity setting, while GetCommonPrefix always compares
 * lowercased names.
 */
using System;
using System.Collections;
using System.Drawing;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
  public sealed class LookupUtil
  {
    private static readonly TextStyle ourStyle;

    private LookupUtil()
    {
    }

    public static RichText FormatLookupString( string text )
    {
      return new RichText( text, new RichTextParameters(
        LookupWindowManager.LookupFont, ourStyle ) );
    }

    public static void AddEmphasize( RichText richText, TextRange textRange )
    {
      // Offsets are positions within the rich text itself, taken from the range's start and
      // length.
      richText.SetStyle( FontStyle.Bold, textRange.StartOffset,
        textRange.Length );
    }

    public static void AddGray( RichText richText, TextRange textRange )
    {
      // Gray foreground on a transparent background, so the existing background shows through.
      richText.SetColors( SystemColors.GrayText, Color.Transparent,
        textRange.StartOffset, textRange.Length );
    }

    public static void InsertTailType( IEditor editor, int offset,
      TailType tailType )
    {
      int textLength = editor.Document.GetTextLength( );
      // offset may be at most the document length; at exactly the length, the pending text is
      // empty and the whole tail is inserted.
      Logger.Assert( offset <= textLength, string.Format(
        "Text length: {0}, offset: {1}", textLength, offset ) );
      // All text from offset to the end of the document; tail characters are matched against its
      // front.
      string notInsertedText = editor.Document.GetText( new TextRange(
        offset, textLength ) );

      string tailText = JetBrains.MelbeTra.CodeInsight.Editor.Actions.EndingTailEvaluator.
        EvaluateTail( tailType );

      string text = "";
      int insertionStartOffset = offset;
      // The caret is moved at the end only if it sat exactly at offset before the tail was
      // inserted.
      bool caretBelongTail = ( editor.CaretModel.GetOffset( ) == offset );
      // A '|' in the tail marks where the caret goes and is removed; without one, the caret
      // position is the end of the tail.
      int cursorPosition = tailText.IndexOf( '|' );

      if ( cursorPosition == -1 )
      {
        cursorPosition = tailText.Length;
      }
      else
      {
        tailText = tailText.Remove( cursorPosition, 1 );
      }

      // Default caret position just after the whole tail, used when the marked position is never
      // reached by a match or a mismatch.
      int caretOffset = offset + tailText.Length;

      // Worked case: tail "(|)" becomes "()" with cursorPosition 1, and the existing text is "
      // ()x". '(' matches after one space, so text becomes " (" and insertionStartOffset becomes
      // offset + 2. ')' then matches at i = 1 = cursorPosition, so text becomes " ()" and the
      // caret goes to offset + 2. The replaced text equals the existing text, so nothing is
      // written.
      for ( int i = 0; i < tailText.Length; i++ )
      {
        char tailCh = tailText[ i ];

        string notInsertedTrimmed = Lexing.LexingService.TrimWhitespaceStart(
          notInsertedText );

        int diff = notInsertedText.Length - notInsertedTrimmed.Length;

        // A whitespace tail character is met by the existing leading whitespace, which is kept in
        // place rather than inserted again.
        if ( ( diff > 0 ) && ( char.IsWhiteSpace( tailCh ) ) )
        {
          text += notInsertedText.Substring( 0, diff );
          insertionStartOffset += diff;
        }
        else
        {
          if ( ( notInsertedTrimmed.Length > 0 ) &&
            ( tailCh == notInsertedTrimmed[ 0 ] ) )
          {
            // The existing whitespace plus the matching character are kept, so the tail does not
            // duplicate a character that is already there.
            text += notInsertedText.Substring( 0, diff + 1 );
            insertionStartOffset += diff + 1;

            if ( i == cursorPosition )
            {
              // text.Length is relative to offset and ends with the matched character, so the caret
              // goes just before that character, as it does before an inserted one.
              caretOffset = offset + text.Length - 1;
            }
          }
          else
          {
            // At the first mismatch, the rest of the tail is inserted at insertionStartOffset and
            // matching stops.
            text += tailText.Substring( i );

            if ( cursorPosition >= i )
            {
              // The caret lands inside the inserted rest; e.g. tail "()" without '|' against
              // existing "x" gives cursorPosition 2, i 0, and caret offset + 2, just after ')'.
              caretOffset = insertionStartOffset + cursorPosition - i;
            }

            break;
          }

          if ( notInsertedTrimmed.Length > 1 )
          {
            notInsertedText = notInsertedTrimmed.Substring( 1 );
          }
        }
      }

      TextRange replaceRange = new TextRange( offset, insertionStartOffset );

      // Writing only when the text differs leaves the document untouched when the whole tail was
      // already present.
      if ( text != editor.Document.GetText( replaceRange ) )
      {
        editor.Document.ReplaceText( replaceRange, text );
      }

      if ( caretBelongTail )
      {
        editor.CaretModel.MoveToOffset( caretOffset );
      }
    }

    public static IList SortByName( IList items )
    {
      // Sorts a copy with LookupItemComparer, so the input list keeps its order.
      ArrayList list = new ArrayList( items );
      list.Sort( new LookupItemComparer( ) );
      return list;
    }

    public static IList GetFilteredItems( IList items, string prefix )
    {
      // A null prefix yields null rather than an unfiltered list; an empty prefix keeps every
      // item.
      if ( prefix == null )
      {
        return null;
      }

      ArrayList list = new ArrayList( );

      foreach ( ILookupItem item in items )
      {
        Logger.Assert( item != null );
        string text = item.TypeInName;

        if ( CodeCompletionController.Instance.CaseSensitiveCompletion )
        {
          if ( text.StartsWith( prefix ) )
          {
            list.Add( item );
          }
        }
        else
        {
          // Both sides are lowercased with the current culture's rules before comparing.
          if ( text.ToLower( ).StartsWith( prefix.ToLower( ) ) )
          {
            list.Add( item );
          }
        }
      }

      return list;
    }

    /// <summary>
    /// Longest common prefix of the items' TypeInName, compared and returned in lower case; e.g.
    /// "GetName" and "getValue" give "get", and an empty list gives "".
    /// </summary>
    public static string GetCommonPrefix( IList list )
    {
      if ( list.Count == 0 )
      {
        return "";
      }

      ILookupItem item = ( ILookupItem )list[ 0 ];
      Logger.Assert( item != null );
      string text = item.TypeInName;
      Logger.Assert( text != null );
      string prefix = text.ToLower( );

      for ( int i = 1; i < list.Count; i++ )
      {
        // Stops early once nothing is common, since the prefix can only shrink.
        if ( prefix.Length == 0 )
        {
          break;
        }

        string itemTypeInName = ( ( ILookupItem )list[ i ] ).TypeInName.
          ToLower( );
        int prefixLength;

        for ( prefixLength = 0; ( prefixLength < itemTypeInName.Length ) &&
          ( prefixLength < prefix.Length ) && ( itemTypeInName[ prefixLength ] ==
          prefix[ prefixLength ] ); prefixLength++ )
        {
        }

        prefix = prefix.Substring( 0, prefixLength );
      }

      return prefix;
    }

    /// <summary>
    /// Comparer for variable candidates: a local variable or parameter compares greater than any
    /// other kind of element. Two locals or parameters compare by where their first declaration
    /// starts. Null inputs, equal infos and pairs where neither is a local or parameter all compare
    /// as 0.
    /// </summary>
    public static int CompareVariables( IDeclaredElementInfo declaredElementInfoX,
      IDeclaredElementInfo declaredElementInfoY )
    {
      if ( ( declaredElementInfoX == null ) ||
        ( declaredElementInfoY == null ) )
      {
        return 0;
      }

      DeclaredElementType typeX = declaredElementInfoX.GetSymbolType( );
      DeclaredElementType typeY = declaredElementInfoY.GetSymbolType( );

      // Equal infos compare as 0 before any kind or offset checks.
      if ( Equals( declaredElementInfoX, declaredElementInfoY ) )
      {
        return 0;
      }

      bool reversed = false;

      if ( ( typeX == DeclaredElementType.LOCAL_VARIABLE ) ||
        ( typeY == DeclaredElementType.LOCAL_VARIABLE ) ||
        ( typeX == DeclaredElementType.PARAMETER ) ||
        ( typeY == DeclaredElementType.PARAMETER ) )
      {
        if ( ( typeY == DeclaredElementType.LOCAL_VARIABLE ) ||
          ( typeY == DeclaredElementType.PARAMETER ) )
        {
          if ( ( typeX != DeclaredElementType.LOCAL_VARIABLE ) &&
            ( typeX != DeclaredElementType.PARAMETER ) )
          {
            return -1;
          }

          // Both are locals or parameters here, and the pair is swapped with reversed set, so the
          // offset result below has to be flipped back.
          IDeclaredElementInfo declaredElementInfoTmp = declaredElementInfoX;
          declaredElementInfoX = declaredElementInfoY;
          declaredElementInfoY = declaredElementInfoTmp;
          DeclaredElementType typeTmp = typeX;
          typeX = typeY;
          typeY = typeTmp;
          reversed = true;
        }
        else
        {
          return 1;
        }

        int offsetX = 0;
        int offsetY = 0;
        IDeclaredElement elementX = declaredElementInfoX.GetDeclaredElement( );
        IDeclaredElement elementY = declaredElementInfoY.GetDeclaredElement( );

        if ( elementX == null )
        {
          return 1;
        }
        else if ( elementY == null )
        {
          return -1;
        }

        IDeclaration[] declarationsX = elementX.GetDeclarations( );
        IDeclaration[] declarationsY = elementY.GetDeclarations( );

        if ( ( declarationsX.Length == 0 ) &&
          ( declarationsY.Length == 0 ) )
        {
          return 0;
        }
        if ( declarationsX.Length <= 0 )
        {
          return 1;
        }
        if ( declarationsY.Length <= 0 )
        {
          return -1;
        }

        offsetX = declarationsX[ 0 ].ToTreeNode( ).GetRange( ).StartOffset;
        offsetY = declarationsY[ 0 ].ToTreeNode( ).GetRange( ).StartOffset;

        // Flipping the subtraction restores the caller's order, so the result is X's offset minus
        // Y's; e.g. X declared at 40 and Y at 25 gives 15, so Y is less.
        return ( reversed )
          ? ( offsetY - offsetX )
          : ( offsetX - offsetY );
      }

      // Neither element is a local or parameter, so the pair ties.
      return 0;
    }


    /// <summary>
    /// Orders lookup items by TypeInName using the culture-sensitive string.CompareTo. On equal
    /// names, a namespace on the X side compares greater, and otherwise a namespace on the Y side
    /// makes X less. Items that aren't ILookupItem tie.
    /// </summary>
    public class LookupItemComparer : IComparer
    {
      public int Compare( object x, object y )
      {
        ILookupItem itemX = x as ILookupItem;
        ILookupItem itemY = y as ILookupItem;

        if ( ( itemX == null ) || ( itemY == null ) )
        {
          return 0;
        }

        string nameX = itemX.TypeInName;
        string nameY = itemY.TypeInName;
        int result = nameX.CompareTo( nameY );

        if ( result != 0 )
        {
          return result;
        }

        DeclaredElementLookupItem declaredElementLookupItemX = itemX as
          DeclaredElementLookupItem;
        DeclaredElementLookupItem declaredElementLookupItemY = itemY as
          DeclaredElementLookupItem;

        if ( ( declaredElementLookupItemX != null ) &&
          ( declaredElementLookupItemY != null ) )
        {
          if ( declaredElementLookupItemX.ElementInfo.GetSymbolType( ) ==
            DeclaredElementType.NAMESPACE )
          {
            return 1;
          }
          else if ( declaredElementLookupItemY.ElementInfo.GetSymbolType( ) ==
            DeclaredElementType.NAMESPACE )
          {
            return -1;
          }
        }

        return 0;
      }
    }
  }
}
