/*
 * Keeps a stack of the try and using statements that enclose the current point, with the innermost
 * at index 0. Enumerating Constructions therefore goes from the innermost outward. Each
 * construction takes a number for naming its labels and builds its finally graph through the
 * builder when it is pushed. A try construction also creates its catch labels at that point.
 * CatchLabel searches from the inside out, and only among constructions still inside their try
 * block.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class TryConstructionHolder
  {
    ControlFlowBuilder myBuilder;
    LabelInstructionCollection myLabelCollection;
    internal TryConstructionHolder(ControlFlowBuilder builder, LabelInstructionCollection collection)
    {
      myBuilder = builder;
      myLabelCollection = collection;
    }

    ArrayList myArray = new ArrayList();
    private int myCounter = 0;

    internal IEnumerable Constructions
    {
      get { return myArray; }
    }

    public void Push(ITryStatement tryStatement)
    {
      myArray.Insert(0, new TryConstruction(tryStatement, this, myCounter++));
    }

    public void Push(IUsingStatement usingStatement)
    {
      myArray.Insert(0, new TryConstruction(usingStatement, this, myCounter++));
    }

    /// <summary>
    /// The stack must not be empty, since the ArrayList indexer throws otherwise.
    /// </summary>
    public TryConstruction Peek()
    {
      return (TryConstruction)myArray[0];
    }

    public void Pop()
    {
      myArray.RemoveAt(0);
    }

    internal ILabelInstruction CatchLabel(IType type)
    {
      foreach (TryConstruction construction in myArray)
      {
        // Once ExitTryBlock has been called, a construction's own catches are skipped, and the
        // search moves on to enclosing statements.
        if (construction.InsideTryBlock)
        {
          ILabelInstruction catchLabel = construction.CatchLabel(type);
          if (catchLabel != null)
            return catchLabel;
        }
      }
      return null;
    }

    internal class TryConstruction
    {
      TryConstructionHolder myHolder;

      IStatement myFullStatement;
      int myNumber;

      ILabelInstruction[] myCatchLabels;
      IGraph myFinallyGraph = null;

      bool myInsideTryBlock = true;

      internal TryConstruction(ITryStatement statement, TryConstructionHolder holder, int number)
      {
        myFullStatement = statement;
        myHolder = holder;

        IBlock finallyBlock = statement.FinallyBlock;
        // The finally graph is built at push time, and only when a finally block is present.
        if (finallyBlock != null)
          myFinallyGraph = myHolder.myBuilder.GraphByFinallyBlock(finallyBlock);

        myNumber = number;
        ICatchClause[] catches = statement.Catches;
        myCatchLabels = new ILabelInstruction[catches.Length];
        for (int i = 0; i < catches.Length; i++)
          myCatchLabels[i] = CatchLabel(catches[i]);
      }

      internal TryConstruction(IUsingStatement statement, TryConstructionHolder holder, int number)
      {
        myFullStatement = statement;
        myHolder = holder;

        myFinallyGraph = myHolder.myBuilder.GraphByUsingStatement(statement);

        myNumber = number;
        // A using statement has no catch clauses. Its finally graph comes from
        // GraphByUsingStatement.
        myCatchLabels = new ILabelInstruction[0];
      }

      internal bool InsideTryBlock
      {
        get { return myInsideTryBlock; }
      }

      internal void ExitTryBlock()
      {
        myInsideTryBlock = false;
      }

      internal bool ContainsLabel(ILabelInstruction label)
      {
        // True only when the label's element lies strictly inside the statement. Labels tied to
        // the statement itself, such as FinishLabel, count as outside.
        return !ReferenceEquals(myFullStatement, label.Element) &&
               myFullStatement.ToTreeNode().Contains(label.Element.ToTreeNode());
      }

      internal IGraph FinallyGraph { get { return myFinallyGraph; } }

      internal ILabelInstruction[] AllCatchLabels()
      {
        return myCatchLabels;
      }

      /// <summary>
      /// Picks the first catch clause, in source order, whose type the given type converts to
      /// implicitly. With catches for ArgumentException and then Exception, an
      /// ArgumentNullException matches the first. A using statement always returns null.
      /// </summary>
      internal ILabelInstruction CatchLabel(IType type)
      {
        if (myFullStatement is ITryStatement)
        {
          foreach (ICatchClause clause in ((ITryStatement)myFullStatement).Catches)
          {
            if (type.IsImplicitlyConvertibleTo(clause.ExceptionType))
            {
              return CatchLabel(clause);
            }
          }
        }
        return null;
      }

      internal ILabelInstruction CatchLabel(ICatchClause clause)
      {
        // The name is built from the construction number and the exception type, so calls made at
        // push time and later calls share one label instance.
        return myHolder.myLabelCollection.ByName("*Catch*" + myNumber + "*" + clause.ExceptionType.GetLongPresentableName(), clause);
      }

      /// <summary>
      /// Keyed by the construction number and tied to the whole statement.
      /// </summary>
      internal ILabelInstruction FinishLabel { get { return myHolder.myLabelCollection.ByName("*TryFinish*" + myNumber, myFullStatement); } }
    }
  }
}
