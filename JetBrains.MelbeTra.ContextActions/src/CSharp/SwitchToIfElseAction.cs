/*
 * Context action that rewrites a switch statement as an if / else-if / else chain.
 * IsAvailableInternal checks the caret is on the switch keyword, the block starts with a label and
 * the condition has a resolved type, then splits the block into sections with CreateCaseInfos and
 * asks CaseInfos.ControlFlowCheck, using the control-flow graph, whether every section can stand
 * alone. ExecuteInternal splits the switch again the same way, renders a template with one empty
 * branch per section and the default last, builds the if statement from it, copies each section's
 * body into its branch and replaces the switch with the formatted result.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp {
  using System;
  using System.Collections;
  using JetBrains.MelbeTra.ContextActions.CSharp.Util;
  using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
  using JetBrains.MelbeTra.Psi.CSharp;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Util;

  [CSharpContextAction]
  public class SwitchToIfElseAction : OneItemContextActionBase {
    public SwitchToIfElseAction(ICSharpContextActionDataProvider provider) : base(provider) {
    }

    private ISwitchStatement FindSwitchStatement() {
      return (ISwitchStatement)GetSelectedElement(typeof(ISwitchStatement));
    }

    protected override bool IsAvailableInternal() {
      ISwitchStatement switchStmt = FindSwitchStatement();
      if (switchStmt == null)
        return false;

      ISwitchStatementNode node = (ISwitchStatementNode)switchStmt.ToTreeNode();
      if (node.SwitchKeyword == null)
        return false;

      // The action is offered only while the caret lies within the switch keyword's text range.
      if (!node.SwitchKeyword.GetTreeTextRange().Contains(TreeOffset))
        return false;
      IBlock block = switchStmt.Block;
      if (block == null)
        return false;
      IStatement[] stmts = block.Statements;
      // A leading non-label statement would belong to no section.
      if (block == null || stmts.Length == 0 || !(stmts[0] is ISwitchLabelStatement))
        return false;
      // The condition is copied into every comparison, so it must exist and its type must be
      // resolved.
      if (switchStmt.Condition == null || switchStmt.Condition.Type().Equals(PsiManager.Predefined.Type.Unknown))
        return false;

      if (ControlFlowGraf == null)
        return false;

      return CreateCaseInfos(switchStmt).ControlFlowCheck(ControlFlowGraf);

    }

    /// <summary>
    /// One switch section: its label statements, the range they span, the body range between the
    /// last label and the first break or next label, and the whole section range from the first
    /// label up to the statement after its trailing breaks.
    /// </summary>
    class CaseInfo {
      private ArrayList/*!!<ISwitchLabelStatement>!!*/ myCases;
      private IStatementsRange myStatementsRange;
      private IStatementsRange myCaseStatementsRange;
      private IStatementsRange myCasesRange;
      private bool myIsDefault;

      public CaseInfo(ArrayList/*!!<ISwitchLabelStatement>!!*/ cases, IStatementsRange casesRange,
                      IStatementsRange statementsRange, IStatementsRange caseStatementsRange) {
        myStatementsRange = statementsRange;
        myCases = cases;
        myCasesRange = casesRange;
        myCaseStatementsRange = caseStatementsRange;
        myIsDefault = CheckDefaultCase();
      }

      /// <summary>
      /// A section with any default label is treated as the default even if it also has case
      /// labels, so it renders as a plain else.
      /// </summary>
      bool CheckDefaultCase() {
        foreach (ISwitchLabelStatement lbl in myCases)
          if (lbl.IsDefault)
            return true;
        return false;
      }

      public bool IsDefaultCase {
        get {
          return myIsDefault;
        }
      }

      /// <summary>
      /// Appends one branch with an empty block for AddBody to fill; e.g. labels 1 and 2 on a later
      /// section give "else if(" then two " {0} == {1} " parts joined by "||" then ")" and "{}",
      /// with the condition and each label value passed as parameters.
      /// </summary>
      public void Render(IExpression/*!!*/ @switch, ParametersCollector/*!!*/ coll, bool isFirst) {
        if (!IsDefaultCase) {
          coll.Append(isFirst ? "if" : "else if");
          if (myCases.Count == 1) {
            coll.AppendParameterFormat(
              "( {0} == {1} )", @switch,
              ((ISwitchLabelStatement)myCases[0]).ValueExpression
              );
          } else {
            coll.Append("(");
            bool is_first = true;
            foreach (ISwitchLabelStatement lbl in myCases) {
              if (!is_first)
                coll.Append("||");
              else
                is_first = false;
              coll.AppendParameterFormat(
                " {0} == {1} ", @switch, lbl.ValueExpression
                );
            }
            coll.Append(")");
          }
        } else {
          // CaseInfos enumerates the default after all other sections and requires at least one of
          // them, so the default never opens the chain.
          Logger.Assert(!isFirst);
          coll.Append("else");
        }
        coll.Append("{}");
      }

      /// <summary>
      /// Copies this section's body statements into the branch block; with no body range the branch
      /// stays empty.
      /// </summary>
      public void AddBody(IBlock/*!!*/ block) {
        if (myStatementsRange != null) {
          block.AddStatementsRangeAfter(myStatementsRange, (IStatement) null);
        }
      }

      /// <summary>
      /// Returns false for a section with no labels, for any reachable exit from the section that
      /// is not a break, for more than one such break, and for any flow from inside the section
      /// back into its own labels.
      /// </summary>
      public bool ControlFlowCheck(ICSharpControlFlowGraf/*!!*/ graf) {
        if (myCasesRange == null || myCases.Count == 0)
          return false;
        StatementsRangeWrapper sr = new StatementsRangeWrapper(myCaseStatementsRange);
        ControlFlowReachabitityChecker reachability = new ControlFlowReachabitityChecker(graf, (ISwitchLabelStatement[])myCases.ToArray(typeof(ISwitchLabelStatement)));
        ControlFlowEdgesCollector exits = new ControlFlowEdgesCollector(graf, sr, ControlFlowEdgesCollectionType.EXITS);
        {
          // E.g. body "if (c) break; F(); break;" has two reachable break exits, so breakCnt
          // reaches 2 and the section is rejected.
          int breakCnt = 0;
          foreach (ICSharpControlFlowRib rib in exits.Exits) {
            // Exits not reachable from the section's labels are ignored, as are exit kinds other
            // than the two listed.
            if (reachability.IsReachable(rib.Source)) {
              switch (rib.Type) {
                case CSharpControlFlowRibType.ELEMENT_EXIT:
                case CSharpControlFlowRibType.END:
                  if (rib.SourceElement is IBreakStatement)
                    breakCnt++;
                  else
                    return false;
                  break;
              }
            }
          }
          if (breakCnt > 1)
            return false;
        }
        {
          ControlFlowEdgesCollector entries = new ControlFlowEdgesCollector(graf, myCasesRange, ControlFlowEdgesCollectionType.ENTRIES);
          foreach (ICSharpControlFlowRib rib in entries.Entries) {
            if (rib.Source != null && rib.SourceElement != null) {
              switch (rib.Type) {
                case CSharpControlFlowRibType.ELEMENT_EXIT:
                case CSharpControlFlowRibType.END:
                  if (sr.Contains((ICSharpElement)rib.SourceElement)) {
                    return false;
                  }
                  break;
              }
            }
          }
        }
        return true;
      }


    }

    /// <summary>
    /// Holds the non-default sections in source order and keeps the default section apart.
    /// </summary>
    class CaseInfos : IEnumerable {
      private ArrayList/*!!<CaseInfo>!!*/ myCases;
      private CaseInfo myDefaultCase;


      /// <summary>
      /// Enumerates a copy with the default appended, so checking, rendering and filling all meet
      /// the default last wherever it stood in the switch.
      /// </summary>
      public IEnumerator GetEnumerator() {
        ArrayList lst = new ArrayList(myCases);
        if (myDefaultCase != null)
          lst.Add(myDefaultCase);
        return lst.GetEnumerator();
      }

      public CaseInfos(ArrayList cases, CaseInfo defaultCase) {
        myCases = cases;
        myDefaultCase = defaultCase;
      }

      public bool ControlFlowCheck(ICSharpControlFlowGraf/*!!*/ graf) {
        // A chain needs at least one non-default section to open it with an if.
        if (myCases.Count == 0)
          return false;
        foreach (CaseInfo inf in this) {
          if (!inf.ControlFlowCheck(graf))
            return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Splits the block into sections: a run of labels, then body statements up to a break or the
    /// next label, then any consecutive breaks. E.g. [case 1, case 2, A(), break, default, B(),
    /// break] gives sections 0-3 (body A()) and 4-6 (body B()).
    /// </summary>
    private CaseInfos/*!!*/ CreateCaseInfos(ISwitchStatement switchStmt) {
      IBlock block = switchStmt.Block;
      CaseInfo defaultCase = null;
      ArrayList cases = new ArrayList();
      ArrayList caseLbl = new ArrayList();
      IStatement[] stmts = block.Statements;
      // Each pass consumes at least one statement; a run without labels, such as statements after
      // a break, yields a section with a null label range, which ControlFlowCheck rejects.
      for (int i = 0; i < stmts.Length;) {
        int firstLabel = i;
        while (i < stmts.Length && stmts[i] is ISwitchLabelStatement) {
          caseLbl.Add(stmts[i++]);
        }
        int firstStatements = i;
        while (i < stmts.Length && !(stmts[i] is IBreakStatement) && !(stmts[i] is ISwitchLabelStatement)) {
          i++;
        }
        int lastCases = i;
        while (i < stmts.Length && stmts[i] is IBreakStatement) {
          i++;
        }
        int lastBreak = i;
        // Covers the labels through the trailing breaks, ending at the next section's start or,
        // for the last section, at the block's end.
        TextRange tr = new TextRange(stmts[firstLabel].GetTreeStartOffset(),
                                     lastBreak < stmts.Length
                                       ? stmts[lastBreak].GetTreeStartOffset()
                                       : block.GetTreeTextRange().EndOffset);
        // Starts where the last label ends and stops before the first break or the next label.
        TextRange bodyRange = new TextRange(
          firstStatements >= 1 ? stmts[firstStatements - 1].GetTreeTextRange().EndOffset : stmts[firstStatements].GetTreeStartOffset(),
          lastCases < stmts.Length
            ? stmts[lastCases].GetTreeStartOffset()
            : block.GetTreeTextRange().EndOffset);
        IStatementsRange statements = block.GetStatementsRange(bodyRange);
        IStatementsRange statements1 = block.GetStatementsRange(tr);
        IStatementsRange cases1 = caseLbl.Count > 0
                                    ? block.GetStatementsRange((ISwitchLabelStatement)caseLbl[0],
                                                               (ISwitchLabelStatement)caseLbl[caseLbl.Count - 1])
                                    : null;
        CaseInfo ci = new CaseInfo(caseLbl, cases1, statements, statements1);
        // A fresh list gives each CaseInfo its own labels.
        caseLbl = new ArrayList();
        if (!ci.IsDefaultCase)
          cases.Add(ci);
        else {
          defaultCase = ci;
        }
      }
      return new CaseInfos(cases, defaultCase);
    }

    protected override void ExecuteInternal() {
      ISwitchStatement switchStmt = FindSwitchStatement();
      CaseInfos/*!!*/ infos = CreateCaseInfos(switchStmt);

      ParametersCollector coll = new ParametersCollector();
      {
        bool isFirst = true;
        foreach (CaseInfo ci in infos) {
          ci.Render(switchStmt.Condition, coll, isFirst);
          isFirst = false;
        }
      }

      // The template parses into one nested if statement in which each else-if is the Else of the
      // previous if.
      IIfStatement ifstmt = (IIfStatement)PsiManager.ElementFactory.CreateStatement(coll.GetTemplate(), coll.GetParams());
      {
        // Walks the chain in the order Render used: each if branch takes one section and moves on
        // to its Else; a non-if statement is the final else block and takes the default section.
        IStatement ptr = ifstmt;
        foreach (CaseInfo ci in infos) {
          IIfStatement ifp = ptr as IIfStatement;
          if (ifp != null) {
            ci.AddBody((IBlock)ifp.Then);
            ptr = ifp.Else;
          } else {
            ci.AddBody((IBlock)ptr);
            ptr = null;
          }
        }
        FormatWithDefaultProfile(((IStatement)switchStmt).ReplaceBy(ifstmt));
      }
    }

    public override string/*!!*/ Text {
      get {
        return "To if-else";
      }
    }
  }
}
