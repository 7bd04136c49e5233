/*
 * Base for methods and accessors read from metadata. The constructor fills the inherited
 * decoration from the method's metadata flags and builds a Parameter child for each metadata
 * parameter, with this element as parent. Parameters are held in an array that stays null when
 * there are none and is replaced by an empty array on first read. The string-pool steps and
 * Restore run on the member first and then on every parameter. The parameter list is serialized
 * through the Element helpers.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using System.Collections;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
			
	[Serializable]
    internal abstract class MethodBase : Member {
		
		/// <summary>
		/// Null when the method has no parameters, both after construction and after
		/// deserialization; read it through MyParameters.
		/// </summary>
		private Parameter[] myParameters;

        public MethodBase(Element parent, MDMethodInfo methodBase)
            : base(parent, methodBase) {
            ArrayList parameters = new ArrayList();
            ReadAttributes(methodBase, ref myDecoration);
            ReadParameters(this, methodBase, parameters);
            if (parameters.Count > 0) {
                this.myParameters = new Parameter[parameters.Count];
                parameters.CopyTo(this.myParameters);
            }
        }
		
		private Parameter[] MyParameters {
			get {
				// Locks so that concurrent first reads create only one empty array.
				lock(this) {
					if (myParameters == null) {
						myParameters = new Parameter[0];
					}
					return myParameters;
				}
			}
		}

        public static void ReadAttributes(MDMethodInfo methodInfo, ref MemberDecoration decoration) {
            // Flags are ORed into the given decoration, so calling this for several accessors
            // merges their flags. A virtual method that does not take a new slot gets OVERRIDE. A
            // new-slot virtual gets VIRTUAL unless it is abstract, in which case ABSTRACT stands
            // alone. For access, only the first matching check applies: family-or-assembly maps to
            // PROTECTED and INTERNAL together, and family-and-assembly maps to INTERNAL.
            if (methodInfo.IsFinal)
                decoration.myModifiers |= MemberDecoration.Modifiers.SEALED;
            if (methodInfo.IsStatic)
                decoration.myModifiers |= MemberDecoration.Modifiers.STATIC;
            bool isAbstract = methodInfo.IsAbstract;
            if (isAbstract)
                decoration.myModifiers |= MemberDecoration.Modifiers.ABSTRACT;
            if (methodInfo.IsVirtual) {
                if (!methodInfo.IsNewSlot)
                    decoration.myModifiers |= MemberDecoration.Modifiers.OVERRIDE;
                else if (!isAbstract)
                    decoration.myModifiers |= MemberDecoration.Modifiers.VIRTUAL;
            }
            if (methodInfo.IsPublic)
                decoration.myModifiers |= MemberDecoration.Modifiers.PUBLIC;
            else if (methodInfo.IsPrivate)
                decoration.myModifiers |= MemberDecoration.Modifiers.PRIVATE;
            else if (methodInfo.IsFamily)
                decoration.myModifiers |= MemberDecoration.Modifiers.PROTECTED;
            else if (methodInfo.IsFamilyOrAssembly)
                decoration.myModifiers |= MemberDecoration.Modifiers.PROTECTED | MemberDecoration.Modifiers.INTERNAL;
            else if (methodInfo.IsFamilyAndAssembly)
                decoration.myModifiers |= MemberDecoration.Modifiers.INTERNAL;
            else if (methodInfo.IsAssembly)
                decoration.myModifiers |= MemberDecoration.Modifiers.INTERNAL;
        }        

        public static void ReadParameters(Element parent, MDMethodInfo methodInfo, ArrayList parameters) {
            // Adds to the caller's list in metadata order, so list indexes match parameter
            // positions.
            foreach (MDParameterInfo paramInfo in methodInfo.GetParameters())
                parameters.Add(new Parameter(parent, paramInfo));
        }
        
        public static void ReadParameters(SerializationContext context, Element parent, System.Reflection.MethodBase methodBase, ArrayList parameters) {
            // Same as the overload above, but for a System.Reflection method, and it passes the
            // serialization context to each parameter.
            foreach (ParameterInfo paramInfo in methodBase.GetParameters())
                parameters.Add(new Parameter(context, parent, paramInfo));
        }                
				
    	public IParameter[] Parameters {
            get { return MyParameters; }
        }
		
        /**
         * Gets element index in edits parameters list.
         * @return Index in 0..(paramsCount-1) range or -1 in case of invalid parameter.
         */
        public int GetParameterIndex(IParameter parameter) {
            // Gives -1 when the parameter is not one of this method's.
            return Array.IndexOf(MyParameters, parameter);
        }
        
        public bool IsPredefined {
            get { return false; }
        }

        public override void Restore(SerializationContext context, Element parent) {
            base.Restore(context, parent);
            // Parameters get this method as their parent, since their own parent link is not
            // serialized.
            foreach (Element param in MyParameters)
                param.Restore(context, this);
        }      
        
        public override void StoreStrings(SerializationContext context) {
            base.StoreStrings(context);
            foreach (Element param in MyParameters)
                param.StoreStrings(context);            
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);            
            // Writes the raw field, not MyParameters, so a null list is saved as count 0.
            GetObjectDataForParameters(info, context, myParameters);
        }          

        protected MethodBase(SerializationInfo info, StreamingContext context)
            : base(info, context) {            
            myParameters = FromObjectDataForParameters(info, context);
        }
    }
}
