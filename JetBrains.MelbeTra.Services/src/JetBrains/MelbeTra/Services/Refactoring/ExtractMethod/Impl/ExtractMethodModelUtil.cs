/*
 * Looks up the model's return-value entry and derives the extracted method's return type from it,
 * falling back to void.
 */
using System;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl 
{
    public sealed class ExtractMethodModelUtil 
    {
        private ExtractMethodModelUtil() 
        {   
        }

        /// <summary>
        /// Returns the first entry whose TransferType equals ReturnValue exactly, or null when
        /// there is none. This is an equality test, not a flag test.
        /// </summary>
        public static IExtractMethodParameter GetReturnExtractMethodParameter(IExtractMethodModel extractMethodModel)
        {
            foreach (IExtractMethodParameter extractMethodParameter in extractMethodModel.ExtractMethodParameters)
            {
                if (extractMethodParameter.TransferType == TransferType.ReturnValue)
                {
                    return extractMethodParameter;
                }
            }

            return null;
        }

        public static IType GetReturnType(IExtractMethodModel extractMethodModel)
        {
            IExtractMethodParameter parameter = GetReturnExtractMethodParameter(extractMethodModel);
            if (parameter != null)
            {
                return parameter.Type;
            }

            // With no return-value entry, the extracted method returns the language's predefined
            // void type.
            return extractMethodModel.FunctionDeclaration.GetManager().Predefined.Type.Void;
        }
    }
}
