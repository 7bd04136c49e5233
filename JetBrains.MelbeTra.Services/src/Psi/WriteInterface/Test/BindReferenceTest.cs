using System;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{		
	/// <summary>
	/// A test case to test the bindto implementation
	/// </summary>
	[TestFixture]
	public class BindReferenceTest : BaseWriteInterfaceTest
	{
		#region Properties

		/// <summary>
		/// Gets the test data path
		/// </summary>        
		protected override string LocalTestDataPath
		{
			// Relative folder for this fixture's input and expected files. Each test below names a
			// file inside it.
			get { return "psi\\writeInterface\\bindReference";	}
		}
		#endregion
		
		#region Processor method

		/// <summary>
		/// Process method of Bind test
		/// </summary>
		/// <param name="node">The node to test</param>
		private void BindProcessor(ITreeNode node)
		{
			// The file is reached through the element view and then turned back into a tree node,
			// because the reference and token lookups below are made on IFileNode.
			IFile file = node.ToElement().GetContainingFile();
            IFileNode fileNode = (IFileNode) file.ToTreeNode();

			// Every reference at the caret offset is collected. The count decides the binding
			// branch further down: zero references bind nothing, one is always bound, and several
			// are filtered by kind.
			IReference[] references = fileNode.FindReferencesAt(new TextRange(GetCaretPosition().Offset));

    		// The bind target is the nearest enclosing declaration of the token before the first
    		// caret. The input file must place that caret inside the declaration to bind to.
    		IDeclaredElement resolved = null;

			//get declared element we must bind to.
			ITreeNode node2 = fileNode.FindTokenBefore(GetCaretPositions()[0].Offset);
			// Walks up the parents until a declaration with a non-null DeclaredElement is found. A
			// declaration whose DeclaredElement is null does not stop the walk, so the next
			// enclosing declaration is used instead. The token must have such an ancestor, or the
			// walk reaches a null parent and throws.
			while( resolved == null )
			{
				// The check runs before moving to the parent, so the token's own node can supply
				// the target when it is itself a declaration.
				if ( node2.ToElement() is IDeclaration)
					resolved = ((IDeclaration)node2.ToElement()).DeclaredElement;
				node2 = node2.Parent;
			}
			
			// An optional comment as the very first token of the input file sets import options
			// for this test, for example "ALIAS = true, DEEPSCOPE = false". Files that do not
			// start with a comment run with the current settings.
			ICommentNode node3 = fileNode.FindTokenAt(0) as ICommentNode;

			//save settings
			bool previousAlias = CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AllowAlias;
			// The settings object is shared by every test, so both values are saved here and put
			// back after binding. Without that, one file's options would leak into later tests.
			bool previousDeepScope = CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AddImportsToDeepestScope;

			if (node3 != null)
			{
				// Pairs are split on ',' and key from value on '='. Every pair needs an '=', or
				// reading index 1 throws. Surrounding spaces are trimmed.
				string[] settingsPairs = node3.CommentText.Split(',');
				foreach (string pair in settingsPairs)
				{
					string[] key_value = pair.Split('=');
					key_value[0] = key_value[0].Trim();
					key_value[1] = key_value[1].Trim();

					// Keys are matched exactly and are case-sensitive. Unknown keys are skipped
					// without error.
					if (key_value[0] == "ALIAS")
					{
                        // bool.Parse accepts only "true" or "false" in any letter case. Any other
                        // value throws and fails the test.
                        CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AllowAlias = bool.Parse(key_value[1]);
                    }
					else if (key_value[0] == "DEEPSCOPE")
					{
						// DEEPSCOPE controls AddImportsToDeepestScope for any import the bind
						// adds.
						CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AddImportsToDeepestScope = bool.Parse(key_value[1]);
					}
				}
			}

			// With exactly one reference, it is bound whatever its kind.
			if (references.Length == 1)
			{
				// Binding is done only after the settings are applied, because the bind may add
				// imports that depend on them.
				references[0].BindTo(resolved);
			}
			else
			{
				//test for qualifiable or doc comment references
				foreach (IReference r in references)
				{
                    // With several references at the caret, only qualifiable references and doc
                    // comment references are bound. Any other kind is skipped, and a qualifiable
                    // reference never also takes the doc comment path.
                    IQualifiableReference qf2 = r as IQualifiableReference;
                    if (qf2 != null)
                    {
                        // When several qualifiable references overlap at the caret, each one of
                        // them is bound to the same target.
                        qf2.BindTo(resolved);
                    }
					else
					{
						IDocCommentReference dcf = r as IDocCommentReference;
						if (dcf != null)
							dcf.BindTo(resolved);
					}
				}
			}

			//reset settings

			CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AllowAlias = previousAlias;
			// The saved values are restored only when binding returns normally.
			CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AddImportsToDeepestScope = previousDeepScope;
		}
		#endregion

		#region Type Bind Tests
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType01()
		{
			// DoTest runs BindProcessor on the named file and compares the edited source with its
			// expected file. All tests in this fixture share that processor and differ only in
			// their input data.
			DoTest("bindType01.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType02()
		{
			DoTest("bindType02.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType03()
		{
			DoTest("bindType03.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType04()
		{
			DoTest("bindType04.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType05()
		{
			DoTest("bindType05.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType06()
		{
			DoTest("bindType06.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType07()
		{
			DoTest("bindType07.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType08()
		{
			DoTest("bindType08.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType09()
		{
			DoTest("bindType09.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType10()
		{
			DoTest("bindType10.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType11()
		{
			DoTest("bindType11.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType12()
		{
			DoTest("bindType12.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType13()
		{
			DoTest("bindType13.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType14()
		{
			DoTest("bindType14.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType15()
		{
			DoTest("bindType15.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType16()
		{
			DoTest("bindType16.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType17()
		{
			DoTest("bindType17.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType18()
		{
			DoTest("bindType18.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType19()
		{
			DoTest("bindType19.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType20()
		{
			DoTest("bindType20.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType21()
		{
			DoTest("bindType21.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType22()
		{
			DoTest("bindType22.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType23()
		{
			DoTest("bindType23.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType24()
		{
			DoTest("bindType24.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType25()
		{
			DoTest("bindType25.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType26()
		{
			DoTest("bindType26.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType27()
		{
			DoTest("bindType27.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType28()
		{
			DoTest("bindType28.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType29()
		{
			DoTest("bindType29.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType30()
		{
			DoTest("bindType30.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType31()
		{
			DoTest("bindType31.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType32()
		{
			DoTest("bindType32.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType33()
		{
			DoTest("bindType33.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType34()
		{
			DoTest("bindType34.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for type references
		/// </summary>
		[Test]
		public void testBindType35()
		{
			DoTest("bindType35.cs", new TestProcessor(BindProcessor));
		}
		#endregion
		#region Variable Bind Tests
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable01()
		{
			// The variable tests also use BindProcessor. Each input file decides which reference
			// is bound and to which declaration.
			DoTest("bindStaticVariable01.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable02()
		{
			DoTest("bindStaticVariable02.cs", new TestProcessor(BindProcessor));
		}				
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable03()
		{
			DoTest("bindStaticVariable03.cs", new TestProcessor(BindProcessor));
		}				
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable04()
		{
			DoTest("bindStaticVariable04.cs", new TestProcessor(BindProcessor));
		}				

		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable05()
		{
			DoTest("bindStaticVariable05.cs", new TestProcessor(BindProcessor));
		}				

		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable06()
		{
			DoTest("bindStaticVariable06.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable07()
		{
			DoTest("bindStaticVariable07.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindStaticVariable08()
		{
			DoTest("bindStaticVariable08.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable01()
		{
			DoTest("bindVariable01.cs", new TestProcessor(BindProcessor));
		}					
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable02()
		{
			DoTest("bindVariable02.cs", new TestProcessor(BindProcessor));
		}					
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable03()
		{
			DoTest("bindVariable03.cs", new TestProcessor(BindProcessor));
		}							
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable04()
		{
			DoTest("bindVariable04.cs", new TestProcessor(BindProcessor));
		}	
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable05()
		{
			DoTest("bindVariable05.cs", new TestProcessor(BindProcessor));
		}		

		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable06()
		{
			DoTest("bindVariable06.cs", new TestProcessor(BindProcessor));
		}	
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable07()
		{
			DoTest("bindVariable07.cs", new TestProcessor(BindProcessor));
		}		

		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable08()
		{
			DoTest("bindVariable08.cs", new TestProcessor(BindProcessor));
		}	
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable09()
		{
			DoTest("bindVariable09.cs", new TestProcessor(BindProcessor));
		}	
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable10()
		{
			DoTest("bindVariable10.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable11()
		{
			DoTest("bindVariable11.cs", new TestProcessor(BindProcessor));
		}				
		
		/// <summary>
        /// Method for variable references
		/// </summary>
		[Test]
		public void testBindVariable12()
		{
			DoTest("bindVariable12.cs", new TestProcessor(BindProcessor));
		}					
		#endregion
		#region Namespace Bind Tests
		/// <summary>
        /// Method for namespace references
		/// </summary>
		[Test]
		public void testBindNamespace01()
		{
			// Namespace references go through the same processor, so an import change is driven by
			// the optional first-line settings.
			DoTest("bindNamespace01.cs", new TestProcessor(BindProcessor));
		}

		#endregion
		#region Method Bind Tests

		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindStaticMethod01()
		{
			DoTest("bindStaticMethod01.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindStaticMethod02()
		{
			DoTest("bindStaticMethod02.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindStaticMethod03()
		{
			DoTest("bindStaticMethod03.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindStaticMethod04()
		{
			DoTest("bindStaticMethod04.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod01()
		{
			DoTest("bindMethod01.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod02()
		{
			DoTest("bindMethod02.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod03()
		{
			DoTest("bindMethod03.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod04()
		{
			DoTest("bindMethod04.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod05()
		{
			DoTest("bindMethod05.cs", new TestProcessor(BindProcessor));
		}	
			
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod06()
		{
			DoTest("bindMethod06.cs", new TestProcessor(BindProcessor));
		}	
		
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod07()
		{
			DoTest("bindMethod07.cs", new TestProcessor(BindProcessor));
		}	
		
		/// <summary>
        /// Method for method references
		/// </summary>
		[Test]
		public void testBindMethod08()
		{
			DoTest("bindMethod08.cs", new TestProcessor(BindProcessor));
		}	

		#endregion
		#region Resolving method overloads (Signature) Tests

		/// <summary>
        /// Method for method overload references
		/// </summary>
		[Test]
		public void testBindSignature01()
		{
			// Overload cases rely on the caret placement to pick the exact overload declaration as
			// the target.
			DoTest("bindSignature01.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method overload references
		/// </summary>
		[Test]
		public void testBindSignature02()
		{
			DoTest("bindSignature02.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method overload references
		/// </summary>
		[Test]
		public void testBindSignature03()
		{
			DoTest("bindSignature03.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method overload references
		/// </summary>
		[Test]
		public void testBindSignature04()
		{
			DoTest("bindSignature04.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for method overload references
		/// </summary>
		[Test]
		public void testBindSignature05()
		{
			DoTest("bindSignature05.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for method overload references
		/// </summary>
		[Test]
		public void testBindSignature06()
		{
			DoTest("bindSignature06.cs", new TestProcessor(BindProcessor));
		}

		#endregion
		#region Indexer Bind Tests
		
		/// <summary>
        /// Method for indexer references
		/// </summary>
		[Test]
		public void testBindIndexer01()
		{
			DoTest("bindIndexer01.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for indexer references
		/// </summary>
		[Test]
		public void testBindIndexer02()
		{
			DoTest("bindIndexer02.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for indexer references
		/// </summary>
		[Test]
		public void testBindIndexer03()
		{
			DoTest("bindIndexer03.cs", new TestProcessor(BindProcessor));
		}

		#endregion
		#region DocCommend Bind Tests

		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment01()
		{
			// Doc comment files can yield several references at the caret. Those cases use the doc
			// comment branch of the processor.
			DoTest("bindDocComment01.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment02()
		{
			DoTest("bindDocComment02.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment03()
		{
			DoTest("bindDocComment03.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment04()
		{
			DoTest("bindDocComment04.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment05()
		{
			DoTest("bindDocComment05.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment06()
		{
			DoTest("bindDocComment06.cs", new TestProcessor(BindProcessor));
		}
		
		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment07()
		{
			DoTest("bindDocComment07.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment08()
		{
			DoTest("bindDocComment08.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for DocComments
		/// </summary>
		[Test]
		public void testDocComment09()
		{
			DoTest("bindDocComment09.cs", new TestProcessor(BindProcessor));
		}
		#endregion
		#region Label Bind Tests

		/// <summary>
        /// Method for Labels
		/// </summary>
		[Test]
		public void testLabel01()
		{
			DoTest("bindLabel01.cs", new TestProcessor(BindProcessor));
		}
		#endregion
		#region Parameter Bind Test

		/// <summary>
        /// Method for Parameters
		/// </summary>
		[Test]
		public void testParameter01()
		{
			DoTest("bindParameter01.cs", new TestProcessor(BindProcessor));
		}
		#endregion
		#region ComponentName Bind Test
		/// <summary>
        /// Method for ComponentNames
		/// </summary>
		[Test]
		public void testComponentName01()
		{
			DoTest("bindComponentName01.cs", new TestProcessor(BindProcessor));
		}

		#endregion
		#region Property Bind Tests
		/// <summary>
        /// Method for properties
		/// </summary>
		[Test]
		public void testProperty01()
		{
			DoTest("bindProperty01.cs", new TestProcessor(BindProcessor));
		}

		/// <summary>
        /// Method for properties
		/// </summary>
		[Test]
		public void testProperty02()
		{
			DoTest("bindProperty02.cs", new TestProcessor(BindProcessor));
		}
		#endregion
	}
}
