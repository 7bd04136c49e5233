using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  /// <summary>
  /// Forward dataflow over a control-flow graph. The data entering each instruction is joined
  /// (Append) from all the paths that reach it until nothing changes; then every reached
  /// instruction is shown once more, with its settled data, to the Process hooks.
  /// </summary>
  internal abstract class ControlFlowVisitor
  {
    protected abstract object CreateInitialData();
    protected abstract void TransformData(IInstruction instruction, object data);
    /// <summary>
    /// Applies a graph that a jump runs on the way (a finally block).
    /// </summary>
    protected abstract void TransformData(IGraph call, object data);
    /// <summary>
    /// Joins additionalData into data; true when data changed.
    /// </summary>
    protected abstract bool Append(object data, object additionalData);
    protected abstract object Clone(object data);
    protected abstract object Copy(object from, object to);
    protected abstract void ProcessInstructionBeforeTransformation(IInstruction instruction, object data);
    protected abstract void ProcessInstructionAfterTransformation(IInstruction instruction, object data);

    protected void VisitGraph(IGraph graph)
    {
      IInstruction entry = graph.Entry;
      if (entry == null)
        return;

      Hashtable dataIn = new Hashtable();
      Queue queue = new Queue();
      dataIn[entry] = CreateInitialData();
      queue.Enqueue(entry);

      object data = null;
      while (queue.Count > 0)
      {
        IInstruction instruction = (IInstruction) queue.Dequeue();
        data = Copy(dataIn[instruction], data);
        TransformData(instruction, data);
        foreach (IInstruction next in Successors(instruction))
        {
          object edgeData = ApplyCalls(instruction, data);
          object known = dataIn[next];
          if (known == null)
          {
            dataIn[next] = Clone(edgeData);
            queue.Enqueue(next);
          }
          else if (Append(known, edgeData) && !queue.Contains(next))
            queue.Enqueue(next);
        }
      }

      foreach (IInstruction instruction in graph.Instructions)
      {
        object settled = dataIn[instruction];
        if (settled == null)
          continue;
        data = Copy(settled, data);
        ProcessInstructionBeforeTransformation(instruction, data);
        TransformData(instruction, data);
        ProcessInstructionAfterTransformation(instruction, data);
      }
    }

    /// <summary>
    /// The data leaving along a jump has gone through the graphs the jump calls.
    /// </summary>
    private object ApplyCalls(IInstruction instruction, object data)
    {
      IGraph[] calls = null;
      if (instruction is IJumpInstruction)
        calls = ((IJumpInstruction) instruction).Calls;
      else if (instruction is IConditionalJumpInstruction)
        calls = ((IConditionalJumpInstruction) instruction).Calls;
      if (calls == null || calls.Length == 0)
        return data;
      object result = Clone(data);
      foreach (IGraph call in calls)
        TransformData(call, result);
      return result;
    }

    private static ArrayList Successors(IInstruction instruction)
    {
      ArrayList result = new ArrayList();
      if (instruction is IJumpInstruction)
      {
        ILabelInstruction label = ((IJumpInstruction) instruction).Label;
        if (label != null)
          result.Add(label);
        return result;
      }
      if (instruction is IConditionalJumpInstruction)
      {
        foreach (ILabelInstruction label in ((IConditionalJumpInstruction) instruction).Labels)
          if (label != null && !result.Contains(label))
            result.Add(label);
      }
      if (instruction is ISimpleInstruction)
      {
        IInstruction next = ((ISimpleInstruction) instruction).Next;
        if (next != null && !result.Contains(next))
          result.Add(next);
      }
      return result;
    }
  }
}
