/*
 * Keeps a stack of the loop and switch constructions that are open. Each construction takes a
 * number from a counter that only grows. It uses that number to name its labels in the shared
 * label collection, so asking again returns the same label. Creating a construction pushes it and
 * Dispose pops the top entry, so constructions must be disposed in the reverse order of creation.
 * The Last properties search the stack from the innermost entry outward.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class ConstructionHolder
  {
    LabelInstructionCollection myLabelCollection;
    public ConstructionHolder(LabelInstructionCollection collection)
    {
      myLabelCollection = collection;
    }

    /// <summary>
    /// Never goes down, so numbers stay unique for the whole life of the holder, even after
    /// constructions are disposed.
    /// </summary>
    uint myCounter = 0;
    ArrayList myConstructions = new ArrayList();

    public IControlFlowLoopConstruction Loop(IElement loopStatement)
    {
      return new LoopConstruction(loopStatement, this);
    }

    public IControlFlowSwitchConstruction Switch(IElement switchStatement)
    {
      return new SwitchConstruction(switchStatement, this);
    }

    private abstract class Construction : IControlFlowConstruction
    {
      protected uint myNumber;
      protected IElement myElement;
      protected ConstructionHolder myHolder;

      public Construction(IElement element, ConstructionHolder holder)
      {
        myElement = element;
        myHolder = holder;
        myNumber = holder.myCounter++;
        myHolder.myConstructions.Add(this);
      }

      public void Dispose()
      {
        // This removes the top entry whether or not it is this construction, so it is correct only
        // under nested, last-in-first-out disposal.
        myHolder.myConstructions.RemoveAt(myHolder.myConstructions.Count - 1);
      }

      /// <summary>
      /// For construction 3 the name is "*ConstructionFinish3". ByName keeps the first label made
      /// for a name, so repeated reads return one instance.
      /// </summary>
      public ILabelInstruction FinishLabel { get { return myHolder.myLabelCollection.ByName("*ConstructionFinish" + myNumber, myElement); } }
    }

    private class LoopConstruction : Construction, IControlFlowLoopConstruction
    {
      public LoopConstruction(IElement loopStatement, ConstructionHolder holder) : base(loopStatement, holder)
      {
      }

      public ILabelInstruction StartLabel { get { return myHolder.myLabelCollection.ByName("*ConstructionStart" + myNumber, myElement); } }
      public ILabelInstruction ContinueLabel
      {
        get
        {
          // A for statement gets its own continue label. Any other loop continues at its start
          // label.
          if (myElement is IForStatement)
            return myHolder.myLabelCollection.ByName("*ConstructionContinue" + myNumber, myElement);
          return StartLabel;
        }
      }
    }

    private class SwitchConstruction : Construction, IControlFlowSwitchConstruction
    {
      public SwitchConstruction(IElement switchStatement, ConstructionHolder holder) : base(switchStatement, holder)
      {
      }

      public ILabelInstruction Label(ISwitchLabelStatement label)
      {
        return myHolder.myLabelCollection.BySwitchLabel(label, myNumber);
      }
    }

    public IControlFlowConstruction LastConstruction
    {
      get
      {
        if (myConstructions.Count > 0)
          return (IControlFlowConstruction)myConstructions[myConstructions.Count - 1];
        else
          return null;
      }
    }

    public IControlFlowLoopConstruction LastLoopConstruction
    {
      get
      {
        // Skips switch constructions. In a switch nested inside a loop, this returns the loop.
        for (int i = myConstructions.Count-1; i >= 0 ; i--)
        {
          if (myConstructions[i] is IControlFlowLoopConstruction)
            return (IControlFlowLoopConstruction)myConstructions[i];
        }

        return null;
      }
    }

    public IControlFlowSwitchConstruction LastSwitchConstruction
    {
      get
      {
        for (int i = myConstructions.Count-1; i >= 0 ; i--)
        {
          if (myConstructions[i] is IControlFlowSwitchConstruction)
            return (IControlFlowSwitchConstruction)myConstructions[i];
        }

        return null;
      }
    }
  }
}
