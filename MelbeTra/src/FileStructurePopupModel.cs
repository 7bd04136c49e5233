/*
 * Drives the popup list. It keeps one container element (a file, namespace or member-owning type)
 * and two parallel arrays: its children and their list descriptors. Descriptors are mapped back to
 * elements by reference through Find. GetListItems can move the container into a chosen child or
 * up through a "..." parent row placed at index 0. Filtering keeps only children whose short name
 * starts with the typed text, case-insensitively, and hides the parent row.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.IDE;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra;

namespace MelbeTra
{
    public class FileStructurePopupModel : IListFilter
    {
        /// <summary>
        /// Orders declarations by declared-element kind, then by start offset in the file; nulls
        /// sort first.
        /// </summary>
        private class DeclarationComparer : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                IDeclaration dx = x as IDeclaration;
                IDeclaration dy = y as IDeclaration;

                if (dx == null && dy == null) return 0;
                if (dx == null) return -1;
                if (dy == null) return 1;

                // Kinds compare by their enum values; only equal kinds fall through to source
                // position.
                int delta = (int)dx.DeclaredElement.GetElementType() - (int)dy.DeclaredElement.GetElementType();
                if (delta != 0)
                {
                    return delta;
                }

                return dx.ToTreeNode().GetStartOffset() - dy.ToTreeNode().GetStartOffset();
            }

            #endregion
        }

        /// <summary>
        /// One presenter shared by every model, configured once in the static constructor: short
        /// names, full types, parameter types and explicit interface qualification.
        /// </summary>
        internal static DeclaredElementPresenter Presenter
        {
            get { return myPresenter; }
        }

        static FileStructurePopupModel()
        {
            myPresenter = new DeclaredElementPresenter();
            myPresenter.ShowName = NameStyle.SHORT_NAME;
            myPresenter.ShowType = TypeStyle.FULL;
            myPresenter.ShowParameterTypes = true;
            myPresenter.NoSpaceAfterComma = true;
            myPresenter.ShowExplicitInterfaceQualification = true;
        }

        /// <summary>
        /// Computes the container around the node and the member to preselect, then fills the
        /// lists.
        /// </summary>
        public FileStructurePopupModel(IEditor editor, ITreeNode activeNode, out int index)
        {
            IElement tmpElement;
            myActiveElement = CalculateActiveElement(activeNode, out tmpElement);
            myEditor = editor;
            myActiveDescriptor = MakeDescriptor(myActiveElement);
            // With a null current descriptor Find finds nothing, so the container stays as
            // computed.
            GetListItems(null, out index, string.Empty);
            // The index from GetListItems is replaced by the position of the member under the
            // caret; when there is none, row 0 is used.
            for (int i = 0; i < myInnerElements.Length; i++)
            {
                if (myInnerElements[i] == tmpElement)
                {
                    index = i;
                }
            }

            if (index == -1)
            {
                index = 0;
            }
        }

        public string TopLevelElementName
        {
            get
            {
                // Path of the file that holds the active element, as the project shows it.
                return myActiveElement.GetContainingFile().ProjectItem.GetPresentableProjectPath();
            }
        }

        public string CurrentElementName
        {
            get
            {
                return myActiveDescriptor.QualifiedText;
            }
        }

        public IListItemDescriptor[] RefreshListItems(IListItemDescriptor current, out int index, string filter)
        {
            // The current item is resolved before the rebuild, while the old descriptors still map
            // to their elements.
            IElement tmpCurrent = current != null ? Find(current) : myActiveElement;
            // Passing the active descriptor keeps the container and only reapplies the filter; the
            // selection becomes the current item's new row, or 0 if the filter removed it.
            IListItemDescriptor[] result = GetListItems(myActiveDescriptor, out index, filter);
            index = 0;
            for (int i = 0; myInnerElements != null && i < myInnerElements.Length; i++)
            {
                if (myInnerElements[i] == tmpCurrent)
                {
                    index = i;
                }
            }

            return result;
        }
        /// <summary>
        /// When the current descriptor is not the active one and is found among the rows, its
        /// element becomes the new container. Index then points at the previous container in the
        /// new list, so going up through "..." preselects the child just left. If that child is not
        /// listed, index stays -1.
        /// </summary>
        public IListItemDescriptor[] GetListItems(IListItemDescriptor current, out int index, string filter)
        {
            index = -1;

            IElement tmpCurrent = myActiveElement;
            if (current != myActiveDescriptor)
            {
                IElement found = Find(current);
                if (found != null)
                {
                    myActiveElement = found;
                    myActiveDescriptor = MakeDescriptor(myActiveElement);
                }
            }

            RebuildMemberElements(myActiveElement, filter);

            if (myInnerElements == null)
            {
                myInnerDescriptors = null;
            }
            else
            {
                myInnerDescriptors = new NameListItemDescriptor[myInnerElements.Length];
                int i = 0;
                // With a parent row present, slot 0 gets the "..." descriptor instead of the
                // parent's own name.
                if (myParentShow)
                {
                    myInnerDescriptors[0] = MakeParentDescriptor();
                    if (tmpCurrent == myInnerElements[0])
                    {
                        index = 0;
                    }
                    ++i;
                }
                for (; i < myInnerElements.Length; ++i)
                {
                    myInnerDescriptors[i] = MakeDescriptor(myInnerElements[i]);
                    if (tmpCurrent == myInnerElements[i])
                    {
                        index = i;
                    }
                }
            }

            return myInnerDescriptors;
        }

        public bool GotoElement(IListItemDescriptor descriptor)
        {
            // A null descriptor means the container itself; QFind maps the "..." row to the
            // container too.
            IDeclaration d = (descriptor == null ? myActiveElement : QFind(descriptor)) as IDeclaration;
            if (d == null)
                return false;

            // Type members use NavigateIntoElement; types, namespaces and files use
            // NavigateToElement.
            if (d is ITypeMemberDeclaration && !(d is ITypeDeclaration))
                IDE.NavigationUtil.NavigateIntoElement(myEditor, d.ToTreeNode());
            else
                IDE.NavigationUtil.NavigateToElement(myEditor, d.ToTreeNode());

            return true;
        }

        public bool TestElement(object tag, string filter)
        {
            // An empty filter accepts every row, including "...", without resolving the tag.
            if (filter == string.Empty)
            {
                return true;
            }

            IListItemDescriptor descriptor = (IListItemDescriptor)tag;
            IDeclaration d = Find(descriptor) as IDeclaration;

            // Rows whose tag does not map to a declaration never match a non-empty filter.
            return d != null && StringUtil.ShortName(d.DeclaredName).ToLower().StartsWith(filter.ToLower());
        }

        public bool IsFilterValid(string filter)
        {
            string lfilter = filter.ToLower();
            int i = 0;
            // The parent row is skipped so "..." never counts as a match.
            if (myParentShow) ++i;
            for (; i < myInnerElements.Length; ++i)
            {
                IDeclaration d = (IDeclaration)myInnerElements[i];
                if (StringUtil.ShortName(d.DeclaredName).ToLower().StartsWith(lfilter))
                {
                    return true;
                }
            }
            return false;
        }

        private static IListItemDescriptor MakeDescriptor(IDeclaredElement element)
        {
            // A null element yields a row with the placeholder text "???".
            string elword = element == null ? "???" : myPresenter.Format(element);
            StringPair sp = new StringPair(elword, null);
            return new NameListItemDescriptor(sp, element);
        }

        /// <summary>
        /// Walks up from the node; the first member owner or namespace found is the container. On
        /// the way up, toSearch keeps the last type-member declaration met, the one closest to the
        /// container.
        /// </summary>
        private IElement CalculateActiveElement(ITreeNode node, out IElement toSearch)
        {
            toSearch = null;

            ITreeNode tmpNode = node;
            while (tmpNode != null)
            {
                if (tmpNode is IMemberOwnerDeclarationNode)
                    return tmpNode.ToElement();
                if (tmpNode is INamespaceDeclarationNode)
                    return tmpNode.ToElement();
                if (tmpNode is ITypeMemberDeclarationNode)
                    toSearch = tmpNode.ToElement();
                tmpNode = tmpNode.Parent;
            }

            // With no container above the node, a file holding exactly one top-level type, or
            // exactly one namespace with exactly one type, opens at that type; otherwise the file
            // itself is used.
            IFile file = node.ToElement().GetContainingFile();

            if (file.NamespaceDeclarations.Length == 0 && file.TypeDeclarations.Length == 1
                && file.TypeDeclarations[0] is IMemberOwnerDeclaration)
            {
                toSearch = null;
                return file.TypeDeclarations[0];
            }

            if (file.NamespaceDeclarations.Length == 1 && file.NamespaceDeclarations[0].TypeDeclarations.Length == 1
                && file.NamespaceDeclarations[0].TypeDeclarations[0] is IMemberOwnerDeclaration)
            {
                toSearch = null;
                return file.NamespaceDeclarations[0].TypeDeclarations[0];
            }

            toSearch = null;
            return file;
        }

        private IElement QFind(IListItemDescriptor descriptor)
        {
            return myParentShow && descriptor == myInnerDescriptors[0]
                ? myActiveElement : Find(descriptor);
        }

        /// <summary>
        /// A file row shows the file name with its project path and an icon chosen by file name;
        /// any other element is cast to a declaration, and a null one gives the "???" row.
        /// </summary>
        private static IListItemDescriptor MakeDescriptor(IElement sourceElement)
        {
            if (sourceElement is IFile)
            {
                IProjectItem fileItem = sourceElement.GetContainingFile().ProjectItem;
                NodeType fileType = Shell.Instance.ModelIconsManager.GetFileNodeType(fileItem.Name);
                return new NameListItemDescriptor(new StringPair(fileItem.Name,
                    fileItem.GetPresentableProjectPath()), fileType, true);
            }
            else
            {
                IDeclaration d = (IDeclaration)sourceElement;
                return MakeDescriptor(d == null ? null : d.DeclaredElement);
            }
        }

        private static IListItemDescriptor MakeParentDescriptor()
        {
            string additional = null;
            return new NameListItemDescriptor(new StringPair("...", additional), NodeType.NULL, true);
        }

        /// <summary>
        /// Matching is by reference, and a descriptor at row i maps to the element at row i.
        /// </summary>
        private IElement Find(IListItemDescriptor descriptor)
        {
            if (descriptor == myActiveDescriptor)
            {
                return myActiveElement;
            }

            if (myInnerDescriptors != null)
            {
                for (int i = 0; i < myInnerDescriptors.Length; i++)
                {
                    if (descriptor == myInnerDescriptors[i])
                    {
                        return myInnerElements[i];
                    }
                }
            }


            return null;
        }

        private void RebuildMemberElements(IElement element, string filter)
        {
            ArrayList tmp = new ArrayList();
            // The parent row appears only below file level and only when no filter is set.
            myParentShow = !(myActiveElement is IFile) && filter == string.Empty;
            // File-level children keep source order, namespaces before types, and are not sorted.
            if (element is IFile)
            {
                IFile file = (IFile)element;
                tmp.AddRange(file.NamespaceDeclarations);
                tmp.AddRange(file.TypeDeclarations);
                Filter(tmp, filter);
            }
            else if (element is INamespaceDeclaration)
            {
                INamespaceDeclaration namespaceDecl = (INamespaceDeclaration)element;
                tmp.AddRange(namespaceDecl.NamespaceDeclarations);
                tmp.AddRange(namespaceDecl.TypeDeclarations);
                Filter(tmp, filter);
                // Sorting happens before the parent is inserted, so the parent row stays at index
                // 0.
                tmp.Sort(myComparer);
                if (myParentShow)
                {
                    if (namespaceDecl.GetContainingNamespaceDeclaration() != null)
                        tmp.Insert(0, namespaceDecl.GetContainingNamespaceDeclaration());
                    else
                        tmp.Insert(0, namespaceDecl.GetContainingFile());
                }
            }
            else if (element is IMemberOwnerDeclaration)
            {
                IMemberOwnerDeclaration typeDecl = (IMemberOwnerDeclaration)element;
                tmp.AddRange(typeDecl.MemberDeclarations);
                Filter(tmp, filter);
                tmp.Sort(myComparer);
                if (myParentShow)
                {
                    // The parent is the nearest enclosing container: the outer type, else the
                    // namespace, else the file.
                    ITypeDeclaration parentTypeDecl = element.GetContainingTypeDeclaration();
                    if (parentTypeDecl != null)
                        tmp.Insert(0, parentTypeDecl);
                    else if (element.GetContainingNamespaceDeclaration() != null)
                        tmp.Insert(0, element.GetContainingNamespaceDeclaration());
                    else
                        tmp.Insert(0, element.GetContainingFile());
                }
            }
            else
            {
                // Any other element kind leaves no rows.
                myInnerElements = null;
                return;
            }
            myInnerElements = (IElement[])tmp.ToArray(typeof(IElement));
        }

        static private void Filter(ArrayList sourceElements, string theFilter)
        {
            // Removes non-matching entries in place, advancing only past kept ones; with filter
            // "ge", "GetValue" stays and "SetValue" is dropped. A null or empty filter leaves the
            // list unchanged.
            if (theFilter != null && theFilter != string.Empty)
            {
                string cf = theFilter.ToLower();
                int i = 0;
                while (i < sourceElements.Count)
                {
                    IDeclaration d = (IDeclaration)sourceElements[i];
                    string name = d.DeclaredElement.ShortName;
                    if (name != null && name.ToLower().StartsWith(cf))
                        ++i;
                    else
                        sourceElements.RemoveAt(i);
                }
            }
        }

        private IComparer myComparer = new DeclarationComparer();

        private IEditor myEditor;
        private IElement myActiveElement;
        private IListItemDescriptor myActiveDescriptor;
        private IElement[] myInnerElements;
        private IListItemDescriptor[] myInnerDescriptors;

        private bool myParentShow;
        private static DeclaredElementPresenter myPresenter;
    }
}
