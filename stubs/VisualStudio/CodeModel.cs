// Stand-in for the C# code model of Visual Studio (ProjectItem.FileCodeModel, EnvDTE/EnvDTE80): the
// namespaces, classes and methods of a C# file, with their attributes and their start and end points,
// as the host's language service gives them. The host has no C# parser of its own: the file's text (the
// editor's while it is open) is parsed by the one C# engine of the repository (ParserService).
using System;
using System.Collections;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace VisualStudio
{
  public partial class FileCodeModel : EnvDTE.FileCodeModel
  {
    private readonly CodeElements myCodeElements;

    public FileCodeModel(string text)
    {
      ITreeNode file = ParserService.ParseFile(text.ToCharArray(), LanguageType.CSHARP);
      myCodeElements = CodeElement.Read(text, file, null);
    }

    public EnvDTE.CodeElements CodeElements
    {
      get { return myCodeElements; }
    }
  }

  public partial class CodeElements : EnvDTE.CodeElements
  {
    private readonly ArrayList myElements;

    public CodeElements(ArrayList elements)
    {
      myElements = elements;
    }

    public int Count
    {
      get { return myElements.Count; }
    }

    public IEnumerator GetEnumerator()
    {
      return myElements.GetEnumerator();
    }
  }

  /// <summary>
  /// A namespace, class, method or attribute of the file: its full name (the names of the namespaces
  /// and classes around it and its own, joined by dots; an attribute's name as written), its children,
  /// and its points: the whole declaration, its header starting after its attributes.
  /// </summary>
  public partial class CodeElement : EnvDTE.CodeElement
  {
    private readonly string myText;
    private readonly string myFullName;
    private readonly int myStart;
    private readonly int myHeaderStart;
    private readonly int myEnd;
    private readonly CodeElements myChildren;
    private readonly CodeElements myAttributes;

    protected CodeElement(string text, ITreeNode node, string prefix)
    {
      myText = text;
      myStart = node.GetTreeStartOffset();
      myEnd = node.GetTreeTextRange().EndOffset;
      myFullName = prefix == null ? Name(node) : prefix + "." + Name(node);
      ArrayList attributes = new ArrayList();
      myHeaderStart = myStart;
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
      {
        string childText = child.GetText().Trim();
        if (childText.Length > 0 && !childText.StartsWith("//") && !ReadAttributes(text, child, attributes))
          break;
        myHeaderStart = child.GetTreeTextRange().EndOffset;
      }
      while (myHeaderStart < myEnd && char.IsWhiteSpace(text[myHeaderStart]))
        myHeaderStart++;
      myAttributes = new CodeElements(attributes);
      myChildren = node is IAttributeNode ? new CodeElements(new ArrayList()) : Read(text, node, myFullName);
    }

    /// <summary>
    /// The attributes of a part of a declaration that holds only attribute sections; false for any
    /// other part.
    /// </summary>
    private static bool ReadAttributes(string text, ITreeNode node, ArrayList attributes)
    {
      if (!node.GetText().TrimStart().StartsWith("["))
        return false;
      Collect(text, node, attributes);
      return true;
    }

    private static void Collect(string text, ITreeNode node, ArrayList attributes)
    {
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
      {
        if (child is IAttributeNode)
          attributes.Add(new CodeElement(text, child, null));
        else
          Collect(text, child, attributes);
      }
    }

    private static string Name(ITreeNode node)
    {
      IDeclarationNode declaration = node as IDeclarationNode;
      if (declaration != null)
      {
        TextRange name = declaration.GetNameRange();
        return node.GetText().Substring(name.StartOffset - node.GetTreeStartOffset(), name.Length);
      }
      string text = node.GetText().Trim();
      if (node is INamespaceDeclarationNode)
        text = text.Substring("namespace".Length);
      int end = text.IndexOfAny(new char[] {'(', '{'});
      return (end < 0 ? text : text.Substring(0, end)).Trim();
    }

    /// <summary>
    /// The namespaces, classes and methods below the node (not inside a method).
    /// </summary>
    internal static CodeElements Read(string text, ITreeNode node, string prefix)
    {
      ArrayList elements = new ArrayList();
      Read(text, node, prefix, elements);
      return new CodeElements(elements);
    }

    private static void Read(string text, ITreeNode node, string prefix, ArrayList elements)
    {
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
      {
        if (child is INamespaceDeclarationNode)
          elements.Add(new CodeElement(text, child, prefix));
        else if (child is IClassDeclarationNode)
          elements.Add(new CodeClass(text, child, prefix));
        else if (child is IMethodDeclarationNode)
          elements.Add(new CodeFunction(text, child, prefix));
        else if (!(child is IAttributeNode))
          Read(text, child, prefix, elements);
      }
    }

    public string FullName
    {
      get { return myFullName; }
    }

    public EnvDTE.CodeElements Children
    {
      get { return myChildren; }
    }

    public EnvDTE.CodeElements Attributes
    {
      get { return myAttributes; }
    }

    public EnvDTE.TextPoint StartPoint
    {
      get { return new TextPoint(myText, myStart); }
    }

    public EnvDTE.TextPoint EndPoint
    {
      get { return new TextPoint(myText, myEnd); }
    }

    public EnvDTE.TextPoint GetStartPoint(EnvDTE.vsCMPart Part)
    {
      return new TextPoint(myText, Part == EnvDTE.vsCMPart.vsCMPartWholeWithAttributes ? myStart : myHeaderStart);
    }
  }

  public partial class CodeClass : CodeElement, EnvDTE80.CodeClass2
  {
    public CodeClass(string text, ITreeNode node, string prefix) : base(text, node, prefix)
    {
    }
  }

  public partial class CodeFunction : CodeElement, EnvDTE80.CodeFunction2
  {
    public CodeFunction(string text, ITreeNode node, string prefix) : base(text, node, prefix)
    {
    }
  }

  /// <summary>
  /// A place in the text: its line and its column, both counted from 1.
  /// </summary>
  public partial class TextPoint : EnvDTE.TextPoint
  {
    private readonly int myLine = 1;
    private readonly int myLineCharOffset = 1;

    public TextPoint(string text, int offset)
    {
      for (int i = 0; i < offset; i++)
      {
        if (text[i] == '\n')
        {
          myLine++;
          myLineCharOffset = 1;
        }
        else
          myLineCharOffset++;
      }
    }

    public int Line
    {
      get { return myLine; }
    }

    public int LineCharOffset
    {
      get { return myLineCharOffset; }
    }
  }
}
