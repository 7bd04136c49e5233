/*
 * Carries the string pool used when PSI is stored or restored, plus an optional handler and
 * AppDomain that receive exceptions raised during that work.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;
namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	// Context of deserialization.
    internal struct SerializationContext
    {
        /// <summary>
        /// Only this form lets exceptions reach a handler.
        /// </summary>
        public SerializationContext(StringPool stringPool, AppDomain appDomain, LibraryEventHandler handler)
        {
            myStringPool = stringPool;
            myAppDomain = appDomain;
            myHandler = handler;
        }

        /// <summary>
        /// Without a handler, LogExceptionSilently does nothing.
        /// </summary>
        public SerializationContext(StringPool sp)
        {
            myStringPool = sp;
            myHandler = null;
            myAppDomain = null;
        }

        public StringPool StringPool
        {
            get
            {
                return myStringPool;
            }
        }

        public void LogExceptionSilently(Exception e)
        {
            if (myHandler != null)
            {
                myHandler.RaiseLogExceptionSilently(e, myAppDomain);
            }
        }

        #region Private Members

        private StringPool myStringPool;
        private AppDomain myAppDomain;
        private LibraryEventHandler myHandler;
        #endregion
    }
}
