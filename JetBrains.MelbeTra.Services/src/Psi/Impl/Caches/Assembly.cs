/*
 * Describes one assembly of a solution by canonical location, name and an optional strong name.
 * Identity depends on whether it is signed: two strong-named assemblies are equal when their
 * strong-name strings match, wherever they lie, and two unsigned ones are equal when their
 * canonical paths match. Equals and GetHashCode use the same key, so instances work as hashtable
 * keys.
 */
using System;
using ISolution = JetBrains.MelbeTra.ProjectModel.ISolution;
using PathUtil = JetBrains.MelbeTra.Util.PathUtil;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
    [Serializable]
    internal class Assembly : JetBrains.MelbeTra.Util.DefaultUserDataHolderImpl, JetBrains.MelbeTra.ProjectModel.IAssembly {
        private String myLocation;
        private String myStrongNameId;
        private bool myHasStrongName;

        private String myName;

        private ISolution mySolution;

        internal Assembly(
            ISolution solution, string location, bool hasStrongName, string strongNameString, string name)
        { myName = name;
          // Canonicalizing once here lets the path comparisons in Equals and GetHashCode treat two
          // spellings of the same file alike.
          myLocation = PathUtil.GetCanonicalPath(location);
          myStrongNameId = strongNameString;
          myHasStrongName = hasStrongName;
          mySolution = solution;
        }

        public ISolution GetSolution() { return mySolution; }

        /// <summary>
        /// An assembly is no part of the projects' walk: the visitor has nothing to visit in it.
        /// </summary>
        public void Accept(JetBrains.MelbeTra.ProjectModel.ProjectVisitor projectVisitor) { }

        public String Location {
            get { return myLocation; }
        }

        public String Name {
            get { return myName; }
        }

        public String StrongName {
            get {
                // An unsigned assembly reports no strong name, even if a string was passed to the
                // constructor.
                if (!myHasStrongName)
                    return null;

                return myStrongNameId;
            }
        }

        public bool HasStrongName {
            get { return myHasStrongName; }
        }

        public override bool Equals(Object obj) {
            Assembly other = obj as Assembly;
            if (other == null) // null test & instanceof test in one
                return false;

            // A signed and an unsigned assembly are never equal.
            if (myHasStrongName ^ other.myHasStrongName)
                return false;

            if (!myHasStrongName)
                return myLocation == other.myLocation;

            return myStrongNameId == other.myStrongNameId;
        }

        public override int GetHashCode() {
            if (!myHasStrongName)
                return myLocation.GetHashCode();
            else
                return myStrongNameId.GetHashCode();
        }
    }
}
