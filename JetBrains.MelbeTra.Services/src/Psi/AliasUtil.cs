/*
 * Collects the alternative names a type may be written under in C# source: a shortened attribute
 * name, a predefined-type keyword, and names introduced by using-alias directives.
 * GetAllPossibleAliases seeds a set with the given names and lets a FileProcessor scan the file's
 * imports and those of every nested namespace declaration, adding each alias linked to a name
 * already in the set. The set is shared state that grows while the scan runs, so a directive is
 * judged against the names gathered before it.
 */
using JetBrains.MelbeTra.Util;
using System;

namespace JetBrains.MelbeTra.Psi {
	using StringPair = JetBrains.MelbeTra.Util.StringPair;
	using Logger = JetBrains.MelbeTra.Util.Logger;

	public class AliasUtil {
		private static StringPair GetAliasedPair(IUsingAliasDirective directive) {
			var name = directive.AliasName;
			var displayName = directive.ImportedSymbol != null ? directive.ImportedSymbol.ShortName : null;
			return new StringPair(name, displayName);
		}

		public static string[] GetPossibleAliasesForElement(IDeclaredElementInfo elementInfo) {
			var symbolType = elementInfo.GetSymbolType();
			// Attribute classes may be written without the suffix, e.g. FooAttribute yields Foo;
			// such classes return only that name and skip the keyword check.
			if (symbolType == DeclaredElementType.CLASS && elementInfo.ShortName.EndsWith("Attribute"))
				return new[] {StringUtil.TrimFromEnd(elementInfo.ShortName, "Attribute")};
			switch (symbolType) {
			case DeclaredElementType.CLASS:
			case DeclaredElementType.DELEGATE:
			case DeclaredElementType.ENUM:
			case DeclaredElementType.INTERFACE:
			case DeclaredElementType.STRUCT:
				// For type kinds, the predefined-type table is asked for a keyword matching the
				// qualified name; a null answer means there is none and leads to the empty array.
				var typeKeyword = elementInfo.GetManager().Predefined.Type.GetTypeKeyword(elementInfo.QualifiedName);
				if (typeKeyword != null)
					return new[] {typeKeyword};
				break;
			}
			return EMPTY_STRING_ARRAY;
		}

		public delegate void ProcessAliasPair(IUsingAliasDirective directive, StringPair pair);

		public static void ProcessImportsList(IUsingDirective[] directives, ProcessAliasPair process) {
			foreach (var directive_ in directives) {
				var directive = directive_ as IUsingAliasDirective;
				if (directive != null) {
					var aliasedPair = GetAliasedPair(directive);
					// Directives whose imported symbol did not resolve have a null second name and
					// are not passed on.
					if (aliasedPair.Second != null)
						process(directive, aliasedPair);
				}
			}
		}

		private class FileProcessor {
			private HashSet myAliases;

			public FileProcessor(HashSet aliases) {
				myAliases = aliases;
			}

			/// <summary>
			/// Adds alias to the set and, once per ident tracked in visited, recurses over every
			/// other name in the set and then in the reverse direction, so names joined through a
			/// chain of aliases end up in the set together.
			/// </summary>
			private void AddAlias(string ident, string alias, HashSet visited) {
				if (!myAliases.Contains(alias))
					myAliases.Add(alias);
				if (visited.Contains(ident))
					return;
				visited.Add(ident);
				foreach (string key in myAliases) {
					if (key != ident)
						this.AddAlias(key, alias, visited);
				}
				this.AddAlias(alias, ident, visited);
			}

			private void AddAlias(IUsingAliasDirective usingAliasDirective) {
				if (usingAliasDirective.ImportedSymbol != null) {
					string ident = usingAliasDirective.ImportedSymbol.ShortName;
					string alias = usingAliasDirective.AliasName;
					// Only an alias touching a name already in the set is followed; an unrelated
					// alias directive adds nothing.
					if (myAliases.Contains(ident) || myAliases.Contains(alias))
						this.AddAlias(ident, alias, new HashSet());
				}
			}

			private void ProcessImportList(IUsingDirective[] usingDirectives) {
				foreach (var directive in usingDirectives) {
					var directive_ = directive as IUsingAliasDirective;
					if (directive_ != null)
						this.AddAlias(directive_);
				}
			}

			private void ProcessNamespaceDeclaration(INamespaceDeclaration sourceNamespaceDeclaration) {
				this.ProcessImportList(sourceNamespaceDeclaration.Imports);
				foreach (INamespaceDeclaration namespaceDeclaration in sourceNamespaceDeclaration.NamespaceDeclarations)
					this.ProcessNamespaceDeclaration(namespaceDeclaration);
			}

			public void ProcessFile(IFile sourceFile) {
				this.ProcessImportList(sourceFile.Imports);
				foreach (INamespaceDeclaration namespaceDeclaration in sourceFile.NamespaceDeclarations)
					this.ProcessNamespaceDeclaration(namespaceDeclaration);
			}
		}

		public static string[] GetAllPossibleAliases(string[] names, IFile inFile) {
			// The set starts with the given names, so they are always part of the result.
			var hashSet = new HashSet(names);
			new FileProcessor(hashSet).ProcessFile(inFile);
			return (string[]) hashSet.ToArray(typeof (string));
		}

		private static string[] EMPTY_STRING_ARRAY = new string[0];
	}
}
