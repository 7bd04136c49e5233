/*
 * Turns macro-call text such as name("text", var) into a MacroCallExpression, and single parameter
 * text into a parameter, by running a C# lexer over it and skipping whitespace tokens. A token of
 * StringTokenType becomes a ConstantMacroParameter, and any other token becomes a
 * VariableMacroParameter. Parsing is lenient: a missing closing parenthesis or trailing text is
 * ignored, and null or empty input yields null.
 */
using System;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class MacroParser
  {
    private const short WhitespaceTokenType = 1;
    private const short IdentifierTokenType = 5;
    private const short StringTokenType = 11;

    public MacroParser()
    {
    }

    public static ITemplateExpression Parse(string expression)
    {
      if (expression == null)
      {
        return null;
      }
      if (expression.Length == 0)
      {
        return null;
      }
      ILexer lexer = new CSharpLexer(expression.ToCharArray());
      lexer.Start();
      return ParseMacro(lexer, expression);
    }

    public static IMacroParameter ParseParameter(string parameter)
    {
      if (parameter == null)
      {
        return null;
      }
      if (parameter.Length == 0)
      {
        return null;
      }
      ILexer lexer = new CSharpLexer(parameter.ToCharArray());
      lexer.Start();
      return ParseParameterInternal(lexer, parameter);
    }

    /// <summary>
    /// Moves to the next token that is not whitespace, stopping at the end, where TokenType is
    /// negative.
    /// </summary>
    private static void Advance(ILexer lexer)
    {
      do
      {
        lexer.Advance();
      }
      while (lexer.TokenType >= 0 && lexer.TokenType == WhitespaceTokenType);
    }

    private static string GetString(ILexer lexer, string expression)
    {
      return expression.Substring(lexer.TokenStart, lexer.TokenEnd - lexer.TokenStart);
    }

    /// <summary>
    /// Drops the first and last characters, the quotes, and turns only the escapes \n, \t, \f, \"
    /// and \' into their characters; other escapes stay as written. A literal "a\tb" becomes a,
    /// tab, b.
    /// </summary>
    private static string LiteralToString(string literal)
    {
      literal = literal.Substring(1, literal.Length - 2);
      literal = literal.Replace("\\n", "\n");
      literal = literal.Replace("\\t", "\t");
      literal = literal.Replace("\\f", "\f");
      literal = literal.Replace("\\\"", "\"");
      literal = literal.Replace("\\\'", "\'");
      return literal;
    }

    /// <summary>
    /// Needs an identifier first, else returns null. The name is looked up through MacroManager,
    /// and an argument list is read only when the next token is "(".
    /// </summary>
    private static ITemplateExpression ParseMacro(ILexer lexer, string expression)
    {
      short tokenType = lexer.TokenType;
      string tokenString = GetString(lexer, expression);
      if (tokenType != IdentifierTokenType)
      {
        return null;
      }
      IMacro macro = MacroManager.Instance.GetMacroByName(tokenString);
      Advance(lexer);
      MacroCallExpression macroCallExpression = new MacroCallExpression(macro);
      if (lexer.TokenType >= 0)
      {
        string token = GetString(lexer, expression);
        if (token == "(")
        {
          Advance(lexer);
          ParseParameters(macroCallExpression, lexer, expression);
          string lastToken = GetString(lexer, expression);
          if (lastToken == ")")
          {
            Advance(lexer);
          }
        }
      }
      return macroCallExpression;
    }

    /// <summary>
    /// Reads parameters until ")", the end of input, or any token after a parameter that is not a
    /// comma. For (a, "b") it adds a variable a and a constant b and returns at ")".
    /// </summary>
    private static void ParseParameters(MacroCallExpression macroCallExpression, ILexer lexer, string expression)
    {
      while (lexer.TokenType >= 0)
      {
        string token = GetString(lexer, expression);
        if (token == ")")
        {
          return;
        }
        IMacroParameter parameter = ParseParameterInternal(lexer, expression);
        macroCallExpression.AddParameter(parameter);
        token = GetString(lexer, expression);
        if (token != ",")
        {
          return;
        }
        Advance(lexer);
      }
    }

    private static IMacroParameter ParseParameterInternal(ILexer lexer, string expression)
    {
      short tokenType = lexer.TokenType;
      string tokenString = GetString(lexer, expression);
      if (tokenType == StringTokenType)
      {
        Advance(lexer);
        return new ConstantMacroParameter(LiteralToString(tokenString));
      }
      return ParseVariable(lexer, expression);
    }

    /// <summary>
    /// Takes whatever single token is current as the variable name, so a number would also become a
    /// variable.
    /// </summary>
    private static IMacroParameter ParseVariable(ILexer lexer, string expression)
    {
      string tokenString = GetString(lexer, expression);
      Advance(lexer);
      return new VariableMacroParameter(tokenString);
    }
  }
}
