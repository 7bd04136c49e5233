/*
 * Applies code style options to a syntax tree by editing it in place: it adds or removes braces
 * around the bodies of if, for, foreach, while, using and fixed statements, joins or splits
 * attribute sections, and adds, removes and reorders access and other modifier keywords. Decorate
 * starts a visit at a node, and the visitor callbacks choose the FormatSettings value that applies
 * to each construct. All of them pass the body to DecorateStatement, which uses EnBlock to wrap a
 * statement in braces and DeBlock to take a block's contents out. The multiline rule formats a
 * copy of the node to decide, so the real nodes are only moved, never replaced. Any node that owns
 * a modifiers list is handled in VisitNode before the base visit runs.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.CodeStyle
{
	///<summary>
	/// Changes nodes according to the code style options.
	///</summary>
	internal class CodeDecorator: TreeNodeVisitor, CodeFormatter.IFormatter
    {
        /// <summary>
        /// The profile supplies the DontForceBraces and DecorateModifiers switches. Its Settings
        /// object is read once here and holds every FORCE_* and EXPLICIT_* option used below.
        /// </summary>
        private CodeFormatter.FormatProfile myProfile;
        private FormatSettings mySettings;

        public CodeDecorator(CodeFormatter.FormatProfile profile)
        {
            myProfile = profile;
            mySettings = myProfile.Settings;
        }

        public void Format(ITreeNode child1, ITreeNode child2)
        {
        }

        /// <summary>
        /// Entry point. The visitor callbacks below do all the work, and each edits the tree where
        /// it stands.
        /// </summary>
        public void Decorate(ITreeNode node)
        {
            node.Accept(this);
        }

        /// <summary>
        /// Wraps a statement in a new block without changing its place in the tree. The empty block
        /// is inserted before the statement first, which keeps the position. The statement is then
        /// taken out and put back just before the block's right brace, so "x();" becomes "{ x();
        /// }".
        /// </summary>
        private static void EnBlock(IStatementNode node)
        {
            IBlockNode block = (IBlockNode) node.GetManager().ElementFactory.CreateEmptyBlock().ToTreeNode();
            TreeChangeUtil.AddChildBefore(node, block);
            TreeChangeUtil.DeleteChild(node);
            TreeChangeUtil.AddChildBefore(block.RBrace, node);
        }

 
        /// <summary>
        /// Unwraps a block by moving everything between the first and the last non-whitespace child
        /// out in front of the block, whitespace and comments between the statements included, and
        /// then deleting the block along with its braces and its outer whitespace. For example, "{
        /// a; b; }" moves b, then the space, then a, which leaves "a; b;". A block that holds only
        /// whitespace, or that lacks a brace, is left as it is.
        /// </summary>
        private static void DeBlock(IBlockNode blockNode)
        {
            // move statements out of the block
            ITreeNode currentTreeNode = blockNode.LBrace == null ? null : blockNode.LBrace.NextSibling;

            // no statement
            while (currentTreeNode != null && currentTreeNode is IWhitespaceNode)
                currentTreeNode = currentTreeNode.NextSibling;
            if (currentTreeNode == null || currentTreeNode == blockNode.RBrace)
                return;

            ITreeNode startTreeNode = blockNode.RBrace == null ? null : blockNode.RBrace.PrevSibling;
            while (startTreeNode != null && startTreeNode is IWhitespaceNode)
                startTreeNode = startTreeNode.PrevSibling;
            if (startTreeNode == null || startTreeNode == blockNode.LBrace)
                return;

            // Walks backwards from the last statement: each one is inserted directly before the
            // one moved previously (the block at first), so the moved statements keep their
            // original order.
            ITreeNode anchorTreeNode = blockNode;
            while (currentTreeNode != startTreeNode)
            {
                ITreeNode nextTreeNode = startTreeNode.PrevSibling;

                TreeChangeUtil.DeleteChild(startTreeNode);
                TreeChangeUtil.AddChildBefore(anchorTreeNode, startTreeNode);
                anchorTreeNode = startTreeNode;

                startTreeNode = nextTreeNode;
            }

            TreeChangeUtil.DeleteChild(currentTreeNode);
            TreeChangeUtil.AddChildBefore(anchorTreeNode, currentTreeNode);

            // delete braces
            TreeChangeUtil.DeleteChild(blockNode);
        }

        /// <summary>
        /// In C#, a declaration or a labeled statement cannot be the embedded statement of if, for,
        /// while and so on. Braces therefore stay when the block holds one of these, and they also
        /// stay when the block holds anything but exactly one statement.
        /// </summary>
        private static bool CanDeBlock(IBlockNode node)
        {
            IStatement[] statements = ((IBlock) node.ToElement()).Statements;
            if (statements.Length != 1)
                return false;

            IStatement statement = statements[0];
            if (statement is IDeclarationStatement || statement is ILabelStatement)
                return false;

            return true;
        }

        /// <summary>
        /// Applies one brace style to one statement body. Blocks are only unwrapped when
        /// forbidDeBlock is false and CanDeBlock agrees, and when both braces are present for the
        /// multiline style.
        /// </summary>
        private void DecorateStatement(ForceBraceStyle style, IStatementNode node, bool forbidDeBlock)
        {
            // ignore if no node or no style
            if (node == null || style == ForceBraceStyle.DO_NOT_TOUCH || myProfile.DontForceBraces)
                return;

            switch (style)
            {
            case ForceBraceStyle.ALWAYS_ADD:
                if (!(node is IBlockNode))
                    EnBlock(node);
                break;

            // For this style, braces should be present exactly when the body spans more than one
            // line once it is formatted. Both directions are decided on a formatted copy.
            case ForceBraceStyle.ONLY_FOR_MULTILINE:
                if (node is IBlockNode)
                {
                    IBlockNode blockNode = (IBlockNode) node;
                    if (!CanDeBlock(blockNode) || forbidDeBlock)
                        return;

                    if (blockNode.LBrace == null || blockNode.RBrace == null)
                        return;

                    // we have "{...}". Check if this block contains line break
                    IBlockNode node1 = (IBlockNode) node.ToElement().Copy().ToTreeNode();

                    // Only the copy is formatted. The whitespace just inside the braces is skipped
                    // before the check, so the line breaks that the formatter puts after "{" and
                    // before "}" do not count. For example, "{\n return x;\n}" checks only "return
                    // x;", has no break there, and is unwrapped.
                    CodeFormatter.Format(node1);
                    ITreeNode from = node1.LBrace.NextSibling;
                    while (from is IWhitespaceNode)
                        from = from.NextSibling;

                    ITreeNode to = node1.RBrace.PrevSibling;
                    while (to is IWhitespaceNode)
                        to = to.PrevSibling;

                    // Now right brace is after left brace, as there are no whitespaces in between
                    while (from != to.NextSibling)
                    {
                        // Any line break inside the statements, or in the whitespace between two
                        // of them, means the body is multiline, so the block is kept.
                        if (CodeFormatter.ContainsLineBreak(from))
                            return;

                        from = from.NextSibling;
                    }

                    DeBlock((IBlockNode) node);
                }
                else
                {
                    // As oppose to normal way of reformatting, we copy the node and then do Format()
                    // because we don't want the formatter to replace the actual node => We keep the 
                    // references intact not to break anything
                    IStatementNode node1 = (IStatementNode) node.ToElement().Copy().ToTreeNode();
                    CodeFormatter.Format(node1);

                    // A one-line body stays bare, while a formatted copy that breaks across lines
                    // gets braces on the real node.
                    if (CodeFormatter.ContainsLineBreak(node1))
                        EnBlock(node);
                }
                
                break;
                
            case ForceBraceStyle.ALWAYS_REMOVE:
                if (node is IBlockNode && !forbidDeBlock && CanDeBlock((IBlockNode) node))
                    DeBlock((IBlockNode) node);
                
                break;
            }
        }

        /// <summary>
        /// Handles the then and else branches of an if statement with FORCE_IFELSE_BRACES_STYLE.
        /// Both are skipped early when that style is DO_NOT_TOUCH or braces are not forced.
        /// </summary>
        public override void VisitIfStatementNode(IIfStatementNode ifStatementParam)
        {
            if (mySettings.FORCE_IFELSE_BRACES_STYLE == ForceBraceStyle.DO_NOT_TOUCH || myProfile.DontForceBraces)
                return;

            IStatement thenStatement = ((IIfStatement) ifStatementParam.ToElement()).Then;
            IStatement elseStatement = ((IIfStatement) ifStatementParam.ToElement()).Else;

            if (thenStatement != null)
            {
                bool forbidDeBlock = false;
                if (elseStatement != null)
                {
                    if (thenStatement is IBlock)
                    {
                        IStatement[] stmts = ((IBlock) thenStatement).Statements;
                        // With an outer else, unwrapping "if (a) { if (b) x; } else y;" would make
                        // the else bind to the inner if and change its meaning. Such a then-block
                        // is never unwrapped.
                        if (stmts.Length == 1 && stmts[0] is IIfStatement && ((IIfStatement) stmts[0]).Else == null) 
                            forbidDeBlock = true;
                    }
                }
                
                DecorateStatement(mySettings.FORCE_IFELSE_BRACES_STYLE, (IStatementNode) thenStatement.ToTreeNode(), forbidDeBlock);
            }

            if (elseStatement != null)
            {
                // When SPECIAL_ELSE_IF_TREATMENT is set and braces would be added, an "else if"
                // chain is left as it is and is not turned into "else { if ... }". Nothing after
                // this point remains to run.
                if ((mySettings.FORCE_IFELSE_BRACES_STYLE == ForceBraceStyle.ALWAYS_ADD ||
                     mySettings.FORCE_IFELSE_BRACES_STYLE == ForceBraceStyle.ONLY_FOR_MULTILINE) &&
                    elseStatement is IIfStatement &&
                    mySettings.SPECIAL_ELSE_IF_TREATMENT)
                    return;

                DecorateStatement(mySettings.FORCE_IFELSE_BRACES_STYLE, (IStatementNode) elseStatement.ToTreeNode(), false);
            }
        }

        public override void VisitForStatementNode(IForStatementNode forStatementParam)
        {
            IStatement body = ((IForStatement) forStatementParam.ToElement()).Body;

            if (body != null)
                DecorateStatement(mySettings.FORCE_FOR_BRACES_STYLE, (IStatementNode) body.ToTreeNode(), false);
        }

        public override void VisitForeachStatementNode(IForeachStatementNode foreachStatementParam)
        {
            IStatement body = ((IForeachStatement) foreachStatementParam.ToElement()).Body;

            if (body != null)
                DecorateStatement(mySettings.FORCE_FOREACH_BRACES_STYLE, (IStatementNode) body.ToTreeNode(), false);
        }

        public override void VisitWhileStatementNode(IWhileStatementNode whileStatementParam)
        {
            IStatement body = ((IWhileStatement) whileStatementParam.ToElement()).Body;

            if (body != null)
                DecorateStatement(mySettings.FORCE_WHILE_BRACES_STYLE, (IStatementNode) body.ToTreeNode(), false);
        }

        public override void VisitUsingStatementNode(IUsingStatementNode usingStatementParam)
        {
            IStatement body = ((IUsingStatement) usingStatementParam.ToElement()).Body;

            if (body != null)
                DecorateStatement(mySettings.FORCE_USING_BRACES_STYLE, (IStatementNode) body.ToTreeNode(), false);
        }

        public override void VisitUnsafeCodeFixedStatementNode(IUnsafeCodeFixedStatementNode unsafeCodeFixedStatementParam)
        {
            IStatement body = ((IUnsafeCodeFixedStatement) unsafeCodeFixedStatementParam.ToElement()).Body;

            if (body != null)
                DecorateStatement(mySettings.FORCE_FIXED_BRACES_STYLE, (IStatementNode) body.ToTreeNode(), false);
        }

        /// <summary>
        /// Rewrites the sections of one attribute list. JOIN merges sections that share a target
        /// into one, and SEPARATE gives each attribute its own section.
        /// </summary>
        public override void VisitAttributeSectionListNode(IAttributeSectionListNode attributeSectionListParam)
        {
            if (mySettings.FORCE_ATTRIBUTE_STYLE == ForceAttributeStyle.DO_NOT_TOUCH)
                return;

            IAttributeNode[] attributes = attributeSectionListParam.Attributes;
            // The attributes of all sections are counted, so a list with fewer than two attributes
            // has nothing to join or split.
            if (attributes.Length <= 1) // no changes needed
                return;

            IAttributeSectionNode[] sections = attributeSectionListParam.Sections;

            switch (mySettings.FORCE_ATTRIBUTE_STYLE)
            {
            case ForceAttributeStyle.JOIN:
                if (sections.Length <= 1) // no changes needed
                    return;

                // Sections are grouped by target, so "[return: X][Y][return: Z]" becomes "[return:
                // X, Z][Y]". The first section of each group receives the rest, and their order is
                // kept.
                IAttributeSectionNode[][] group = BuildAttributeSectionGroup(sections);
                foreach (IAttributeSectionNode[] sectionsOfOneTarget in group)
                {
                    for (int i = 1; i < sectionsOfOneTarget.Length; i++)
                    {
                        IAttributeListNode list = sectionsOfOneTarget[i].AttributeList;
                        if (list != null)
                        {
                            foreach (IAttributeNode attribute in list.Attributes)
                            {
                                TreeChangeUtil.DeleteChild(attribute);
                                // A comma token is appended to the receiving list before each
                                // moved attribute, which keeps it a valid comma-separated list.
                                TreeChangeUtil.AddChild(sectionsOfOneTarget[0].AttributeList, TreeElementFactory.CreateLeafElement(CSharpTokenType.COMMA));
                                TreeChangeUtil.AddChild(sectionsOfOneTarget[0].AttributeList, attribute);
                            }
                        }

                        // The emptied section is removed even when its attribute list was null.
                        TreeChangeUtil.DeleteChild(sectionsOfOneTarget[i]);
                    }
                }

                break;

            case ForceAttributeStyle.SEPARATE:
                foreach (IAttributeSectionNode section in sections)
                {
                    attributes = section.AttributeList.Attributes;

                    if (attributes.Length <= 1)
                        continue;

                    // The loop runs from the last attribute down to the second, and each new
                    // section is inserted directly after the original one. Because of this the
                    // split sections keep their order. For example, "[A, B, C]" gains "[C]" and
                    // then "[B]", giving "[A, B, C][B][C]".
                    for (int i = attributes.Length - 1; i > 0; i--)
                    {
                        IAttributeSectionNode newSection = (IAttributeSectionNode) AttributeSectionNavigator.GetByAttribute((IAttribute) attributes[i].ToElement()).ToTreeNode();

                        // The target is looked up from the section that holds the attribute. It
                        // keeps the target prefix, such as "return:", on every split section,
                        // while "" stands for no target.
                        string target = newSection.Target == null ? "" : newSection.Target.Name + ":";
                        ITypeMemberDeclaration newDeclaration =
                            attributeSectionListParam.GetManager().ElementFactory.CreateTypeMemberDeclaration("[$0 a]void foo();", target);

                        // The created declaration is parsed only to get a new section with the
                        // right target. Its placeholder attribute is then replaced with the
                        // attribute being moved.
                        IAttributeSectionNode newDeclarationSection = (IAttributeSectionNode) AttributeSectionNavigator.GetByAttribute(newDeclaration.Attributes[0]).ToTreeNode();
                        IAttributeNode newAttribute = newDeclarationSection.AttributeList.Attributes[0];

                        TreeChangeUtil.DeleteChild(attributes[i]);
                        TreeChangeUtil.ReplaceChildRange(newAttribute, newAttribute, attributes[i]);
                        TreeChangeUtil.AddChildAfter(section, newDeclarationSection);
                    }

                    TreeChangeUtil.DeleteChild(attributes[0]);

                    IAttributeListNode list1 = section.AttributeList;
                    // The whole content of the original list, commas included, is replaced by the
                    // first attribute alone, which leaves "[A][B][C]".
                    TreeChangeUtil.ReplaceChildRange(list1.FirstChild, list1.LastChild, attributes[0]);
                }

                break;
            }
        }

        /// <summary>
        /// Groups sections by target name, using the empty string for sections with no target.
        /// Within a group the sections stay in their input order, but the groups come out in the
        /// Hashtable's enumeration order, which is not defined.
        /// </summary>
        static private IAttributeSectionNode[][] BuildAttributeSectionGroup(IAttributeSectionNode[] sections)
        {
            Hashtable group = new Hashtable();

            foreach (IAttributeSectionNode section in sections)
            {
                IIdentifierNode target = section.Target;
                string targetName = target == null ? string.Empty : target.Name;

                if (!group.ContainsKey(targetName))
                    group[targetName] = new ArrayList();

                ((ArrayList) group[targetName]).Add(section);
            }

            IAttributeSectionNode[][] result = new IAttributeSectionNode[group.Count][];
            int j = 0;
            foreach (DictionaryEntry entry in group)
            {
                result[j] = (IAttributeSectionNode[]) ((ArrayList) entry.Value).ToArray(typeof (IAttributeSectionNode));
                j++;
            }

            return result;
        }

        /// <summary>
        /// Adds or removes the access modifier that matches the declaration's default access, as
        /// the EXPLICIT_* settings require. It then sorts the keyword tokens of the modifiers list
        /// into the order that ModifiersUtil.CompareModifierOrder gives.
        /// </summary>
        private void DecorateModifiers(IModifiersListOwnerNode modifiersListOwnerNode)
        {
            if (!myProfile.DecorateModifiers)
                return;

            AccessRights defaultAccessRights = AccessUtil.GetDefaultAccessRights(modifiersListOwnerNode.ToElement());
            AccessRights accessRights = ModifiersUtil.GetAccessRightsModifiers(modifiersListOwnerNode);

            if (defaultAccessRights == AccessRights.PRIVATE)
            {
                IOverridableMember member = null;
                IDeclaration declarationNode = modifiersListOwnerNode.ToElement() as IDeclaration;
                if (declarationNode == null)
                {
                    // An event declaration with several declarators is not an IDeclaration itself.
                    // Its member is found only when it declares exactly one event, and otherwise
                    // member stays null.
                    IMultipleEventDeclarationNode multipleEventDeclarationNode = modifiersListOwnerNode as IMultipleEventDeclarationNode;
                    if (multipleEventDeclarationNode != null && multipleEventDeclarationNode.Declarators.Length == 1)
                    {
                        IEventDeclaration eventDecl = (IEventDeclaration) multipleEventDeclarationNode.Declarators[0].ToElement();
                        member = (IOverridableMember) eventDecl.DeclaredElement;
                    }
                }
                else
                    member = declarationNode.DeclaredElement as IOverridableMember;

                // An explicit interface implementation cannot carry an access modifier in C#, so
                // "private" is only added when the member has no qualifying interface type.
                if (mySettings.EXPLICIT_PRIVATE_MODIFIER && accessRights == AccessRights.NONE)
                {
                    // adding modifier can break interface implementation
                    if (member == null || member.QualifyingInterfaceType == null)
                        ModifiersUtil.SetAccessRightsModifiers(modifiersListOwnerNode, AccessRights.PRIVATE);
                }

                if (!mySettings.EXPLICIT_PRIVATE_MODIFIER && accessRights == AccessRights.PRIVATE)
                    ModifiersUtil.SetAccessRightsModifiers(modifiersListOwnerNode, AccessRights.NONE);
            }

            // The same rule is applied to declarations whose default access is internal, with
            // EXPLICIT_INTERNAL_MODIFIER in place of the private setting.
            if (defaultAccessRights == AccessRights.INTERNAL)
            {
                if (mySettings.EXPLICIT_INTERNAL_MODIFIER && accessRights == AccessRights.NONE)
                    ModifiersUtil.SetAccessRightsModifiers(modifiersListOwnerNode, AccessRights.INTERNAL);

                if (!mySettings.EXPLICIT_INTERNAL_MODIFIER && accessRights == AccessRights.INTERNAL)
                    ModifiersUtil.SetAccessRightsModifiers(modifiersListOwnerNode, AccessRights.NONE);
            }

            IModifiersListNode modifiersList = modifiersListOwnerNode.ModifiersList;

            if (modifiersList != null)
            {
                ArrayList modifiers = new ArrayList();

                for (ITreeNode child = modifiersList.FirstChild; child != null; child = child.NextSibling)
                {
                    // Only keyword tokens are collected, so the whitespace and other children of
                    // the list stay in place and are never compared.
                    if (child is ITokenNode && CSharpTokenType.IsKeyword(((ITokenNode) child).GetTokenType()))
                        modifiers.Add(child);
                }

                // bubble sort
                for (int i = 0; i < modifiers.Count - 1; i++)
                {
                    for (int j = 1; j < modifiers.Count - i; j++)
                    {
                        ITokenNode modifier1 = (ITokenNode) modifiers[j - 1];
                        ITokenNode modifier2 = (ITokenNode) modifiers[j];

                        // A swap is made both in the ArrayList and in the tree. For "static
                        // public" with whitespace between them, nextNode is the whitespace. public
                        // is moved after static, and static is then moved after the whitespace,
                        // which gives "public static".
                        if (ModifiersUtil.CompareModifierOrder(modifier1, modifier2, mySettings) > 0)
                        {
                            modifiers[j - 1] = modifier2;
                            modifiers[j] = modifier1;
                            
                            ITreeNode nextNode = modifier2.PrevSibling;
                            TreeChangeUtil.DeleteChild(modifier2);
                            TreeChangeUtil.AddChildAfter(modifier1, modifier2);

                            TreeChangeUtil.DeleteChild(modifier1);
                            TreeChangeUtil.AddChildAfter(nextNode, modifier1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every visited node that owns a modifiers list has its modifiers decorated before the
        /// base visit runs.
        /// </summary>
        public override void VisitNode(ITreeNode node)
        {
            if (node is IModifiersListOwnerNode)
                DecorateModifiers((IModifiersListOwnerNode) node);

            base.VisitNode(node);
        }
    }
}
