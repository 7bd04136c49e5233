/*
 * Parses VB constructs from type parameter constraints through While statements by recursive
 * descent over myLexer. Each method builds one tree node and calls the others for its nested
 * parts. Every method peeks at myLexer.TokenType to choose a branch, consumes tokens through
 * match, and appends each returned child to its own CompositeElement in source order. On a
 * SyntaxError a method folds the partial tree carried by the exception into its own node and
 * stores that node back on the exception, so the partial tree grows as the error climbs the call
 * stack. Type parameter lists, Using statements and While statements end that climb once they have
 * a node: they pass it to a handleErrorIn method and return it instead of rethrowing.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
namespace JetBrains.MelbeTra.VB.Psi.Gen
{
internal abstract partial class VBParserGenerated
{
    #region Grammar methods
    
    /// <summary>
    /// Parses one constraint of a type parameter. It is either a type, when the current token is in
    /// TokenBitset_31, or a single New, Class or Structure keyword. Any other token raises
    /// UnexpectedToken with no node, since nothing has been consumed.
    /// </summary>
    public virtual TreeElement parseTypeParameterConstraint()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_PARAMETER_CONSTRAINT);
            tt = myLexer.TokenType;
            // The null check comes before the bitset lookup, so a null token type never reaches
            // the indexer and falls through to the error branch instead.
            if( tt != null && TokenBitsets.TokenBitset_31[tt] )
            {
                current = parseDeclaredTypeUsage();
                result.AppendNewChild( current );
            }
            else if( tt == TokenType.NEW_KEYWORD || tt == TokenType.CLASS_KEYWORD || tt == TokenType.STRUCTURE_KEYWORD )
            {
                // match is given the token already seen, so whichever of the three keywords is
                // current becomes the lone child.
                current = match( tt );
                result.AppendNewChild( current );
            }
            else
            {
                // The node has no children yet, so it is dropped. The catch below then leaves the
                // exception's ParsingResult alone instead of attaching an empty constraint.
                if (result.firstChild == null) result = null;
                throw new UnexpectedToken( ErrorMessages.GetErrorMessage163() );
            }
        }
        catch( SyntaxError innerException )
        {
            // The inner parser's partial tree is attached before this node replaces it on the
            // exception, so the rethrown error carries the outer node with the broken child inside
            // it. The same three-step catch recurs in every method here that builds its own node.
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses the As clause of a type parameter: As followed by either one constraint or a
    /// brace-enclosed, comma-separated group. For example "As {Class, New}" gives As, LBRACE,
    /// constraint, COMMA, constraint and RBRACE as six children in that order.
    /// </summary>
    public virtual TreeElement parseTypeParameterConstraintList()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_PARAMETER_CONSTRAINT_LIST);
            current = match( TokenType.AS_KEYWORD );
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            // A bare constraint is tried first; LBRACE is considered only when the token is not in
            // TokenBitset_32.
            if( tt != null && TokenBitsets.TokenBitset_32[tt] )
            {
                current = parseTypeParameterConstraint();
                result.AppendNewChild( current );
            }
            else if( tt == TokenType.LBRACE )
            {
                current = match( TokenType.LBRACE );
                result.AppendNewChild( current );
                // The braces must hold at least one constraint. The loop then takes one more per
                // COMMA and stops at the first other token, which must be RBRACE.
                current = parseTypeParameterConstraint();
                result.AppendNewChild( current );
                tt = myLexer.TokenType;
                while( tt == TokenType.COMMA )
                {
                    current = match( TokenType.COMMA );
                    result.AppendNewChild( current );
                    current = parseTypeParameterConstraint();
                    result.AppendNewChild( current );
                    tt = myLexer.TokenType;
                }
                current = match( TokenType.RBRACE );
                result.AppendNewChild( current );
            }
            else
            {
                // As has already been matched on this path, so firstChild is set and the node is
                // kept and passed up with the error.
                if (result.firstChild == null) result = null;
                throw new UnexpectedToken( ErrorMessages.GetErrorMessage164() );
            }
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses one type parameter: an identifier, plus a constraint list only when As follows
    /// directly. There is no else branch, so a parameter without constraints is not an error.
    /// </summary>
    public virtual TreeElement parseTypeParameterDeclaration()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_PARAMETER_DECLARATION);
            current = parseVBIdentifier();
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            if( tt == TokenType.AS_KEYWORD )
            {
                current = parseTypeParameterConstraintList();
                result.AppendNewChild( current );
            }
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses "(Of T, U As Class)": LPARENTH, Of, one or more comma-separated declarations, then
    /// RPARENTH. After the closing parenthesis the next token is checked against TokenBitset_33. A
    /// token outside that set, or a syntax error inside, leads to local recovery instead of
    /// propagating.
    /// </summary>
    public virtual TreeElement parseTypeParameterList()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_PARAMETER_LIST);
            current = match( TokenType.LPARENTH );
            result.AppendNewChild( current );
            current = match( TokenType.OF_KEYWORD );
            result.AppendNewChild( current );
            current = parseTypeParameterDeclaration();
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            while( tt == TokenType.COMMA )
            {
                current = match( TokenType.COMMA );
                result.AppendNewChild( current );
                current = parseTypeParameterDeclaration();
                result.AppendNewChild( current );
                tt = myLexer.TokenType;
            }
            current = match( TokenType.RPARENTH );
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            // A null token type passes this check. Any other token outside TokenBitset_33 raises
            // FollowsFailure, with the whole list already built in result.
            if( tt != null && !TokenBitsets.TokenBitset_33[tt] ) throw new FollowsFailure( ErrorMessages.GetErrorMessage165() );
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            // Once a node exists the error is recovered here and the method returns normally.
            // Callers then receive a TYPE_PARAMETER_LIST holding an error element rather than an
            // exception. Only a null result rethrows.
            if( result != null ) handleErrorInTypeParameterList( result, innerException );
            else throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Recovery for a type parameter list. An error element carrying the exception message is
    /// appended to the list, then tokens are skipped with that element as target. Skipping stops at
    /// a token in TokenBitset_33, at one that satisfies IsInFollow, or at a null token type.
    /// </summary>
    protected virtual CompositeElement handleErrorInTypeParameterList( CompositeElement result, SyntaxError error )
    {
        CompositeElement root = TreeElementFactory.CreateErrorElement(error.Message);
        result.AppendNewChild( root );
        TokenNodeType tt = myLexer.TokenType;
        // The stop set matches the follow check in parseTypeParameterList. Recovery therefore
        // resumes where a well-formed list would have been accepted, and IsInFollow adds whatever
        // else it allows.
        while( tt != null && !TokenBitsets.TokenBitset_33[tt] && !IsInFollow(tt) )
        {
            skip( root );
            tt = myLexer.TokenType;
        }
        return result;
    }
    
    /// <summary>
    /// Chooses between a user-defined and a predefined type without creating a node of its own,
    /// returning the chosen parser's node. Global, an identifier or My start a user type; tokens in
    /// TokenBitset_12 start a predefined one.
    /// </summary>
    public virtual TreeElement parseTypeUsage()
    {
        TokenNodeType tt;
        TreeElement result = null;
        try
        {
            tt = myLexer.TokenType;
            if( tt == TokenType.GLOBAL_KEYWORD || tt == TokenType.IDENTIFIER || tt == TokenType.MY_KEYWORD )
            {
                result = parseUserTypeUsage();
            }
            else if( tt != null && TokenBitsets.TokenBitset_12[tt] )
            {
                result = parsePredefinedTypeUsage();
            }
            else
            {
                throw new UnexpectedToken( ErrorMessages.GetErrorMessage166() );
            }
        }
        catch( SyntaxError innerException )
        {
            // result is assigned only after the chosen parser returns, so when that parser throws
            // it is still null. The exception then passes on with whatever ParsingResult the inner
            // parser set.
            if( innerException.ParsingResult == null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses a leading PLUS or MINUS followed by an operand, which is whatever parseExpression
    /// returns.
    /// </summary>
    public virtual TreeElement parseUnaryNegationExpression()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.UNARY_NEGATION_EXPRESSION);
            tt = myLexer.TokenType;
            if( tt == TokenType.PLUS )
            {
                current = match( TokenType.PLUS );
                result.AppendNewChild( current );
            }
            else if( tt == TokenType.MINUS )
            {
                current = match( TokenType.MINUS );
                result.AppendNewChild( current );
            }
            else
            {
                if (result.firstChild == null) result = null;
                throw new UnexpectedToken( ErrorMessages.GetErrorMessage167() );
            }
            // Reached only after a sign was matched, so the operand always follows exactly one
            // PLUS or MINUS child.
            current = parseExpression();
            result.AppendNewChild( current );
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Wraps a namespace-or-type name in a USER_DECLARED_TYPE_USAGE node.
    /// parseNamespaceOrTypeNameFull is given result rather than returning a child, so nothing is
    /// appended here.
    /// </summary>
    public virtual TreeElement parseUserDeclaredTypeUsage()
    {
        CompositeElement result = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.USER_DECLARED_TYPE_USAGE);
            parseNamespaceOrTypeNameFull( result );
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Works like parseUserDeclaredTypeUsage, but when an LPARENTH follows the name, an array
    /// modifiers list is appended after it.
    /// </summary>
    public virtual TreeElement parseUserTypeUsage()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.USER_TYPE_USAGE);
            parseNamespaceOrTypeNameFull( result );
            tt = myLexer.TokenType;
            if( tt == TokenType.LPARENTH )
            {
                current = parseArrayModifiersList();
                result.AppendNewChild( current );
            }
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses a Using block: Using, a variable declaration, an inner block, optional line
    /// terminators and End Using. It then checks the token that follows and recovers locally on any
    /// syntax error.
    /// </summary>
    public virtual TreeElement parseUsingStatement()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.USING_STATEMENT);
            current = match( TokenType.USING_KEYWORD );
            result.AppendNewChild( current );
            current = parseUsingVariableDeclaration();
            result.AppendNewChild( current );
            // parseInnerBlock and parseLineTerminators receive result instead of returning a node
            // to append.
            parseInnerBlock( result );
            tt = myLexer.TokenType;
            // Line terminators are parsed only when one is actually current; otherwise END_USING
            // is matched straight after the block.
            if( tt == TokenType.LINE_TERMINATOR ) parseLineTerminators( result );
            current = match( TokenType.END_USING );
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            // A null token type, COLON, ELSE_KEYWORD and LINE_TERMINATOR are the only tokens
            // accepted after End Using. Any other raises FollowsFailure on the completed node.
            if( !( tt == null || tt == TokenType.COLON || tt == TokenType.ELSE_KEYWORD || tt == TokenType.LINE_TERMINATOR ) ) throw new FollowsFailure( ErrorMessages.GetErrorMessage168() );
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            if( result != null ) handleErrorInUsingStatement( result, innerException );
            else throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Appends an error element with the exception message and skips tokens into it. Skipping stops
    /// at a colon, Else, a line terminator, anything IsInFollow accepts, or a null token type,
    /// which is the same set accepted after End Using. parseUsingStatement then returns the node as
    /// its result.
    /// </summary>
    protected virtual CompositeElement handleErrorInUsingStatement( CompositeElement result, SyntaxError error )
    {
        CompositeElement root = TreeElementFactory.CreateErrorElement(error.Message);
        result.AppendNewChild( root );
        TokenNodeType tt = myLexer.TokenType;
        while( tt != null && tt != TokenType.COLON && tt != TokenType.ELSE_KEYWORD && tt != TokenType.LINE_TERMINATOR && !IsInFollow(tt) )
        {
            skip( root );
            tt = myLexer.TokenType;
        }
        return result;
    }
    
    /// <summary>
    /// Parses the resource declaration of a Using statement: an identifier and As, then either New
    /// with a type, or a type followed by EQ and an expression.
    /// </summary>
    public virtual TreeElement parseUsingVariableDeclaration()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        TreeElement newExpr = null;
        TreeElement typeRef = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.USING_VARIABLE_DECLARATION);
            current = parseVBIdentifier();
            result.AppendNewChild( current );
            current = match( TokenType.AS_KEYWORD );
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            // NEW_KEYWORD is tested before TokenBitset_31, so this path is taken for New whatever
            // that set contains.
            if( tt == TokenType.NEW_KEYWORD )
            {
                current = match( TokenType.NEW_KEYWORD );
                // The New token and the type are kept in locals instead of being appended. Both
                // are passed to parseObjectCreationExpression, whose result is the only child
                // appended on this path.
                newExpr = current;
                current = parseDeclaredTypeUsage();
                typeRef = current;
                current = parseObjectCreationExpression( newExpr, typeRef );
                result.AppendNewChild( current );
            }
            else if( tt != null && TokenBitsets.TokenBitset_31[tt] )
            {
                // This form requires an initializer: after the type, EQ is mandatory and must be
                // followed by an expression.
                current = parseTypeUsage();
                result.AppendNewChild( current );
                current = match( TokenType.EQ );
                result.AppendNewChild( current );
                current = parseExpression();
                result.AppendNewChild( current );
            }
            else
            {
                if (result.firstChild == null) result = null;
                throw new UnexpectedToken( ErrorMessages.GetErrorMessage169() );
            }
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Recovery with no stopping token other than a null token type. An error element is appended,
    /// and every remaining token is skipped into it until the lexer reports null.
    /// </summary>
    protected virtual CompositeElement handleErrorInVBFile( CompositeElement result, SyntaxError error )
    {
        CompositeElement root = TreeElementFactory.CreateErrorElement(error.Message);
        result.AppendNewChild( root );
        TokenNodeType tt = myLexer.TokenType;
        while( tt != null )
        {
            skip( root );
            tt = myLexer.TokenType;
        }
        return result;
    }
    
    /// <summary>
    /// Parses an identifier plus an optional type character. parseTypeChar is called only when the
    /// next token is in TokenBitset_17, and it receives result rather than returning a child.
    /// </summary>
    public virtual TreeElement parseVBIdentifier()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.V_B_IDENTIFIER);
            current = match( TokenType.IDENTIFIER );
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            if( tt != null && TokenBitsets.TokenBitset_17[tt] ) parseTypeChar( result );
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses one declared name; array modifiers are added only when LPARENTH follows the
    /// identifier.
    /// </summary>
    public virtual TreeElement parseVariableDeclaration()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.VARIABLE_DECLARATION);
            current = parseVBIdentifier();
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            if( tt == TokenType.LPARENTH )
            {
                current = parseArrayModifiersList();
                result.AppendNewChild( current );
            }
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses comma-separated names that share one optional As clause and one optional initializer.
    /// For "a, b As Integer = 0" the children are a, COMMA, b, As, the Integer type usage, EQ and
    /// the initializer, in that order.
    /// </summary>
    public virtual TreeElement parseVariableDeclarationList()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.VARIABLE_DECLARATION_LIST);
            current = parseVariableDeclaration();
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            while( tt == TokenType.COMMA )
            {
                current = match( TokenType.COMMA );
                result.AppendNewChild( current );
                current = parseVariableDeclaration();
                result.AppendNewChild( current );
                tt = myLexer.TokenType;
            }
            tt = myLexer.TokenType;
            // The block is skipped when neither As nor EQ follows. Inside it, As and EQ are tested
            // independently, so As alone, EQ alone, or As then EQ are accepted. EQ followed by As
            // is not parsed here.
            if( tt == TokenType.AS_KEYWORD || tt == TokenType.EQ )
            {
                tt = myLexer.TokenType;
                if( tt == TokenType.AS_KEYWORD )
                {
                    current = match( TokenType.AS_KEYWORD );
                    result.AppendNewChild( current );
                    tt = myLexer.TokenType;
                    // New is optional and is appended as a plain child before the type. In
                    // parseUsingVariableDeclaration it is instead handed to
                    // parseObjectCreationExpression.
                    if( tt == TokenType.NEW_KEYWORD )
                    {
                        current = match( TokenType.NEW_KEYWORD );
                        result.AppendNewChild( current );
                    }
                    current = parseTypeUsage();
                    result.AppendNewChild( current );
                    tt = myLexer.TokenType;
                    // An LPARENTH still current after the type usage is parsed as an argument
                    // list.
                    if( tt == TokenType.LPARENTH )
                    {
                        current = parseArgumentList();
                        result.AppendNewChild( current );
                    }
                }
                tt = myLexer.TokenType;
                if( tt == TokenType.EQ )
                {
                    current = match( TokenType.EQ );
                    result.AppendNewChild( current );
                    current = parseVariableInitializer();
                    result.AppendNewChild( current );
                }
            }
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Chooses between an expression, when the token is in TokenBitset_3, and an array element
    /// initializer starting with LBRACE. Like parseTypeUsage, it creates no node and returns the
    /// chosen one.
    /// </summary>
    public virtual TreeElement parseVariableInitializer()
    {
        TokenNodeType tt;
        TreeElement result = null;
        try
        {
            tt = myLexer.TokenType;
            if( tt != null && TokenBitsets.TokenBitset_3[tt] )
            {
                result = parseExpression();
            }
            else if( tt == TokenType.LBRACE )
            {
                result = parseArrayElementInitializer();
            }
            else
            {
                throw new UnexpectedToken( ErrorMessages.GetErrorMessage170() );
            }
        }
        catch( SyntaxError innerException )
        {
            // result is still null whenever the chosen parser throws, so the exception passes on
            // with the ParsingResult that parser set.
            if( innerException.ParsingResult == null ) innerException.ParsingResult = result;
            throw innerException;
        }
        return result;
    }
    
    /// <summary>
    /// Parses While, a condition expression, an inner block, optional line terminators and End
    /// While. It then applies the same follow check as parseUsingStatement.
    /// </summary>
    public virtual TreeElement parseWhileStatement()
    {
        TokenNodeType tt;
        CompositeElement result = null;
        TreeElement current = null;
        try
        {
            result = TreeElementFactory.CreateCompositeElement(ElementType.WHILE_STATEMENT);
            current = match( TokenType.WHILE_KEYWORD );
            result.AppendNewChild( current );
            current = parseExpression();
            result.AppendNewChild( current );
            parseInnerBlock( result );
            tt = myLexer.TokenType;
            if( tt == TokenType.LINE_TERMINATOR ) parseLineTerminators( result );
            current = match( TokenType.END_WHILE );
            result.AppendNewChild( current );
            tt = myLexer.TokenType;
            if( !( tt == null || tt == TokenType.COLON || tt == TokenType.ELSE_KEYWORD || tt == TokenType.LINE_TERMINATOR ) ) throw new FollowsFailure( ErrorMessages.GetErrorMessage171() );
        }
        catch( SyntaxError innerException )
        {
            if( innerException.ParsingResult != null && result != null ) result.AppendNewChild( innerException.ParsingResult );
            if( result != null ) innerException.ParsingResult = result;
            // Recovery is delegated to handleErrorInWhileStatement and the partial WHILE_STATEMENT
            // is returned, so once a node exists the caller sees no exception.
            if( result != null ) handleErrorInWhileStatement( result, innerException );
            else throw innerException;
        }
        return result;
    }
    
    #endregion
}
}
