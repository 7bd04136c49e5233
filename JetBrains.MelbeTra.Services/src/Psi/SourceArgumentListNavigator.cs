using JetBrains.MelbeTra.Lexing;
#pragma warning disable 1591
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class SourceArgumentListNavigator
	{
		private SourceArgumentListNavigator()
		{
		}

        // returns true for tokens the language service skips
        private static bool SkipToken(ITokenNode token)
        {
            return LanguageService.GetLanguageService(LanguageType.CSHARP).SkipToken(token.GetTokenType());
        }

        // recognizes interesting nodes to find
        private static TreeNodeActionType NextMeaningNode(ITreeNode node)
        {
            ITokenNode tokenNode = node as ITokenNode;
            if (tokenNode == null)
                return TreeNodeActionType.ACCEPT;

            if (!SkipToken(tokenNode))
                return TreeNodeActionType.ACCEPT;

            return TreeNodeActionType.CONTINUE;
        }

        // returns closest left bound of an argument list. In case boundOffset <> -1 specifies 
        // an offset of left or right bound. i.e when the offset of node is equal to bound 
        // offset then a node will be accepted.
        private static ITokenNode GetBound(IFileNode file, int offset, int boundOffset)
        {
            ITokenNode token = file.FindTokenBefore(offset);
            // Counts closing brackets passed while walking left so that nested, already closed
            // pairs are skipped.
            int ingoreBoundsBalance = 0;
            // find first Left, Right bounder
            for(; token != null; token = token.GetPrevToken())
            {
                switch(token.GetTokenType())
                {
                    case CSharpTokenType.LPARENTH:
                    case CSharpTokenType.LBRACKET:
                        if (ingoreBoundsBalance == 0 && boundOffset == -1)
                            return token;
                        // With a bound offset, only the bracket starting exactly at that offset is
                        // accepted, even at a negative balance.
                        if (ingoreBoundsBalance <= 0 && boundOffset >= 0 && token.GetStartOffset() == boundOffset)
                            return token;
                        ingoreBoundsBalance--;
                        break;
                    case CSharpTokenType.RPARENTH:
                    case CSharpTokenType.RBRACKET:
                        ingoreBoundsBalance++;
                        break;
                }
            }
            // If no bound is found the walk reaches the start of the file and null is returned.
            return token;
        }

        // returns an argument list after left bound 'token'.
        private static IArgumentListNode GetArgumentListByLeftBound(ITokenNode token)
        {
            if (token == null)
                return null;
            // skip tokens
            if (token.GetTokenType() == CSharpTokenType.LPARENTH ||
                token.GetTokenType() == CSharpTokenType.LBRACKET)
            {
                ITreeNode node = token;
                // The argument list is the first node after the bracket that is not a skipped
                // token.
                node = node.FindNextNode(new TreeNodePredicate(NextMeaningNode));
                return node as IArgumentListNode;
            }
            return null;
        }

		// accepts element nodes in terms of search procedure for an argument list node.
		private static bool AcceptElement(ITreeNode element)
		{
            return element is IObjectCreationExpressionNode ||
                element is IInvocationExpressionNode ||
                element is IConstructorInitializerNode ||
                element is IElementAccessExpressionNode;
		}

		// returns an argument list of accepted element
		private static IArgumentListNode GetArgumentList(ITreeNode sourceElement)
		{
			if (sourceElement == null)
				return null;
			IObjectCreationExpressionNode oce = sourceElement as IObjectCreationExpressionNode;
			if (oce != null)
				return oce.ArgumentList;
			IInvocationExpressionNode ie = sourceElement as IInvocationExpressionNode;
			if (ie != null)
				return ie.ArgumentList;
			IConstructorInitializerNode ci = sourceElement as IConstructorInitializerNode;
			if (ci != null)
				return ci.ArgumentList;
			IElementAccessExpressionNode ea = sourceElement as IElementAccessExpressionNode;
			if (ea != null)
				return ea.ArgumentList;
			return null;
		}

		private static int GetArgumentListStartOffset(ITreeNode sourceElement)
		{
			IArgumentListNode argList = GetArgumentList(sourceElement);
			if (argList != null)
				return argList.GetStartOffset();
			// int.MinValue never equals a real offset, so elements without an argument list fail
			// the bound check.
			return int.MinValue;
		}

		private static IArgumentListNode GetArgumentListRangeByOffsetAndLeftBoundOffset(IFile file,
			int offset, int lBoundOffset)
		{
			Logger.Assert(file != null);

			ITreeNode token = file.ToTreeNode().FindTokenBefore(offset);
			for(; token != null;)
			{
				// The walk starts from a token and climbs to parents until it finds a call-like
				// element whose argument list starts at or before the offset and, when given, at
				// the left bound.
				if (!AcceptElement(token) || GetArgumentList(token) == null ||
					// check the argumentList
					GetArgumentList(token).GetRange().StartOffset > offset ||
					// check bounds offsets
					(lBoundOffset != -1 && lBoundOffset != GetArgumentListStartOffset(token)))
				{
                    token = token.Parent;
                    continue;
				}
                break;
			}
            return GetArgumentList(token);
		}
	}
}
