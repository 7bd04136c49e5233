/*
 * Reads a function's instruction graph into nodes, ribs and statement elements. Build creates the
 * instruction graph for a function that has a body and hands it to a fresh builder, whose tables
 * hold one function's nodes. BuildGraf first marks the exit instructions. It then gives every
 * instruction reachable from the graph's list one or more chained nodes, joins the last node of
 * each instruction to the first node of each successor, and finally groups the nodes by the
 * statements around their owners. Each rib's type is fixed when the rib is made, so the exit set
 * must be complete before any node is connected.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.ControlFlow;
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.ControlFlow2.CSharp
{
  /// <summary>
  /// The element-and-rib view of a function's control flow, read off the engine's instruction graph
  /// (Psi.ControlFlow): a node for each code element an instruction evaluates (one after another
  /// where an instruction holds several) and for each other instruction, a rib for each successor,
  /// and a statement element for each statement the nodes lie in.
  /// </summary>
  public class CSharpControlFlowBuilder
  {
    /// <summary>
    /// Maps an instruction to its first node, which is the target of ribs entering that
    /// instruction; an entry here also marks the instruction as already given nodes.
    /// </summary>
    private Hashtable myFirstNodes = new Hashtable();
    /// <summary>
    /// Maps an instruction to its last node, the only node of that instruction whose ribs lead to
    /// the instruction's successors.
    /// </summary>
    private Hashtable myLastNodes = new Hashtable();
    /// <summary>
    /// Every node in the order it was made, which is also the order of nodes in the result.
    /// </summary>
    private ArrayList myNodes = new ArrayList();
    /// <summary>
    /// Exit instructions: their nodes get no owner and so join no statement, and a rib entering
    /// them from outside is END.
    /// </summary>
    private HashSet myExitInstructions = new HashSet();

    public static ICSharpControlFlowGraf Build(IFunctionDeclaration declaration)
    {
      if (declaration.Body == null)
        return null;
      IGraph graph = new Graph(declaration, new ControlFlowBuilder(true));
      return new CSharpControlFlowBuilder().BuildGraf(graph);
    }

    private ICSharpControlFlowGraf BuildGraf(IGraph graph)
    {
      // The function's exits (the pre-return label and what follows it, the return and throw
      // exits) belong to no statement.
      for (IInstruction exit = graph.PreReturnInstruction; exit != null && !myExitInstructions.Contains(exit); exit = Next(exit))
        myExitInstructions.Add(exit);
      myExitInstructions.Add(graph.ReturnExit);
      myExitInstructions.Add(graph.ThrowExit);

      // The owner of the last node made. An instruction with no code of its own takes it, so it
      // counts in the same statements as the instruction handled just before it.
      IElement previousOwner = null;
      // The worklist grows while it is read: successors are appended, so an instruction reached
      // only through another one still gets nodes. The already-made check ends the loop once
      // nothing new turns up.
      ArrayList work = new ArrayList(graph.Instructions);
      for (int i = 0; i < work.Count; i++)
      {
        IInstruction instruction = (IInstruction) work[i];
        if (instruction == null || myFirstNodes.ContainsKey(instruction))
          continue;
        previousOwner = AddNodes(instruction, previousOwner);
        work.AddRange(Successors(instruction));
      }
      // Only an instruction's last node leads out, because the nodes before it were already
      // chained in AddNodes. Every successor was queued during the walk, so its first node exists.
      foreach (Node node in myNodes)
        if (node == myLastNodes[node.Instruction])
          foreach (IInstruction successor in Successors(node.Instruction))
            if (successor != null)
              node.Connect((Node) myFirstNodes[successor], this);

      ArrayList elements = new ArrayList(myNodes);
      elements.AddRange(BuildStatements());
      return new Graf(elements);
    }

    private static IInstruction Next(IInstruction instruction)
    {
      ISimpleInstruction simple = instruction as ISimpleInstruction;
      if (simple != null)
        return simple.Next;
      IJumpInstruction jump = instruction as IJumpInstruction;
      return jump != null ? jump.Label : null;
    }

    /// <summary>
    /// Next plus every label of a conditional jump; null entries can occur, and callers skip them.
    /// </summary>
    private static ArrayList Successors(IInstruction instruction)
    {
      ArrayList result = new ArrayList();
      IInstruction next = Next(instruction);
      if (next != null)
        result.Add(next);
      IConditionalJumpInstruction conditional = instruction as IConditionalJumpInstruction;
      if (conditional != null)
        result.AddRange(conditional.Labels);
      return result;
    }

    /// <summary>
    /// The nodes of one instruction; a conditional jump lies in the code of the instruction before it.
    /// </summary>
    private IElement AddNodes(IInstruction instruction, IElement previousOwner)
    {
      // The source (what the node evaluates) and the owner (what places it in statements) depend
      // on the instruction. An exit has neither. An empty instruction with code gets one node per
      // element. A label evaluates its element only for a label declaration or switch label. A
      // jump evaluates its first element only when it corresponds to it. Anything else evaluates
      // nothing and takes previousOwner.
      ArrayList nodes = new ArrayList();
      if (myExitInstructions.Contains(instruction))
        nodes.Add(new Node(instruction, null, null));
      else if (instruction is EmptyInstruction && instruction.CodeElements.Length > 0)
        foreach (IElement element in instruction.CodeElements)
          nodes.Add(new Node(instruction, element, element));
      else if (instruction is ILabelInstruction)
      {
        IElement element = ((ILabelInstruction) instruction).Element;
        nodes.Add(new Node(instruction, element is ILabelDeclaration || element is ISwitchLabelStatement ? element : null, element));
      }
      else if (instruction is IJumpInstruction && instruction.CodeElements.Length > 0)
      {
        IElement element = instruction.CodeElements[0];
        nodes.Add(new Node(instruction, instruction.CorrespondsToCodeElement ? element : null, element));
      }
      else
        nodes.Add(new Node(instruction, null, previousOwner));

      // Chains one instruction's nodes in order, so an empty instruction over elements a and b
      // gives a → b.
      for (int i = 1; i < nodes.Count; i++)
        ((Node) nodes[i - 1]).Connect((Node) nodes[i], this);
      myFirstNodes[instruction] = nodes[0];
      myLastNodes[instruction] = nodes[nodes.Count - 1];
      myNodes.AddRange(nodes);
      // Hands the last node's owner on to the next instruction handled.
      return ((Node) nodes[nodes.Count - 1]).Owner;
    }

    private CSharpControlFlowRibType RibType(Node source, Node target)
    {
      // Only a jump that corresponds to code gets a jump kind, read off its statement. A break
      // whose label belongs to a switch is ELEMENT_EXIT and any other break is BREAK. Continue is
      // CONTINUE, goto case is ELEMENT_EXIT, and every other jump is JUMP.
      IJumpInstruction jump = source.Instruction as IJumpInstruction;
      if (jump != null && jump.CorrespondsToCodeElement)
      {
        IElement statement = source.SourceElement;
        if (statement is IBreakStatement)
          return jump.Label.Element is ISwitchStatement ? CSharpControlFlowRibType.ELEMENT_EXIT : CSharpControlFlowRibType.BREAK;
        if (statement is IContinueStatement)
          return CSharpControlFlowRibType.CONTINUE;
        if (statement is IGotoCaseStatement)
          return CSharpControlFlowRibType.ELEMENT_EXIT;
        return CSharpControlFlowRibType.JUMP;
      }
      // A rib from ordinary code into the exits ends the function; ribs between exit nodes stay
      // Normal.
      if (myExitInstructions.Contains(target.Instruction) && !myExitInstructions.Contains(source.Instruction))
        return CSharpControlFlowRibType.END;
      return CSharpControlFlowRibType.Normal;
    }

    /// <summary>
    /// A statement is the node that stands for it (a jump or a label statement) where that is all
    /// it holds, else an element over the nodes whose code lies in it.
    /// </summary>
    private ArrayList BuildStatements()
    {
      Hashtable statements = new Hashtable();
      // Each node counts in the statement containing its owner (the owner itself if it is a
      // statement) and in every statement around that. So an expression in an if inside a loop
      // lands in both the if and the loop.
      foreach (Node node in myNodes)
      {
        IStatement statement = node.Owner != null ? node.Owner.GetContainingElement(typeof (IStatement), true) as IStatement : null;
        for (; statement != null; statement = statement.GetContainingElement(typeof (IStatement), false) as IStatement)
        {
          ArrayList nodes = (ArrayList) statements[statement];
          if (nodes == null)
            statements[statement] = nodes = new ArrayList();
          nodes.Add(node);
        }
      }
      ArrayList result = new ArrayList();
      // The table is a Hashtable, so statement elements come out in no set order.
      foreach (DictionaryEntry entry in statements)
      {
        ArrayList nodes = (ArrayList) entry.Value;
        // A statement made of one node that evaluates the statement itself, such as a break, is
        // that node: the node takes the statement, and no separate element is made.
        if (nodes.Count == 1 && ((Node) nodes[0]).SourceElement == entry.Key)
          ((Node) nodes[0]).Statement = (IStatement) entry.Key;
        else
          result.Add(new StatementElement((IStatement) entry.Key, nodes));
      }
      return result;
    }

    private class Graf : ICSharpControlFlowGraf
    {
      private ICollection myElements;

      public Graf(ICollection elements)
      {
        myElements = elements;
      }

      public ICollection AllElements
      {
        get { return myElements; }
      }
    }

    /// <summary>
    /// One step of the flow. Owner serves only to find the statements the node lies in, and
    /// Statement is filled only when the node stands for a whole statement.
    /// </summary>
    private class Node : ICSharpControlFlowStatement
    {
      public readonly IInstruction Instruction;
      public readonly IElement Owner;
      private IElement mySourceElement;
      public IStatement Statement;
      private ArrayList myEntries = new ArrayList();
      private ArrayList myExits = new ArrayList();

      public Node(IInstruction instruction, IElement sourceElement, IElement owner)
      {
        Instruction = instruction;
        mySourceElement = sourceElement;
        Owner = owner;
      }

      /// <summary>
      /// Records the rib on both ends, so this node's Exits and the target's Entries stay in step.
      /// </summary>
      public void Connect(Node target, CSharpControlFlowBuilder builder)
      {
        Rib rib = new Rib(this, target, builder.RibType(this, target));
        myExits.Add(rib);
        target.myEntries.Add(rib);
      }

      public IElement SourceElement
      {
        get { return mySourceElement; }
      }

      IStatement ICSharpControlFlowStatement.Statement
      {
        get { return Statement; }
      }

      public IList Entries
      {
        get { return myEntries; }
      }

      public IList Exits
      {
        get { return myExits; }
      }
    }

    private class StatementElement : ICSharpControlFlowStatement
    {
      private IStatement myStatement;
      private ArrayList myEntries = new ArrayList();
      private ArrayList myExits = new ArrayList();

      /// <summary>
      /// The border is read from the nodes' ribs as they exist now, so this must run after all
      /// nodes are connected. A rib leaving for a node outside the set is an exit, and one arriving
      /// from outside is an entry.
      /// </summary>
      public StatementElement(IStatement statement, ArrayList nodes)
      {
        myStatement = statement;
        HashSet inside = new HashSet(nodes);
        foreach (Node node in nodes)
        {
          foreach (Rib rib in node.Exits)
            if (!inside.Contains(rib.Target))
              myExits.Add(rib);
          foreach (Rib rib in node.Entries)
            if (!inside.Contains(rib.Source))
              myEntries.Add(rib);
        }
      }

      public IStatement Statement
      {
        get { return myStatement; }
      }

      public IElement SourceElement
      {
        get { return myStatement; }
      }

      public IList Entries
      {
        get { return myEntries; }
      }

      public IList Exits
      {
        get { return myExits; }
      }
    }

    private class Rib : ICSharpControlFlowRib
    {
      private Node mySource;
      private Node myTarget;
      private CSharpControlFlowRibType myType;

      public Rib(Node source, Node target, CSharpControlFlowRibType type)
      {
        mySource = source;
        myTarget = target;
        myType = type;
      }

      public ICSharpControlFlowElement Source
      {
        get { return mySource; }
      }

      public ICSharpControlFlowElement Target
      {
        get { return myTarget; }
      }

      public IElement SourceElement
      {
        get { return mySource.SourceElement; }
      }

      public CSharpControlFlowRibType Type
      {
        get { return myType; }
      }
    }
  }
}
