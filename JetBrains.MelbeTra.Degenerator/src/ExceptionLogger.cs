/*
 * Provides exception reporting as a shell component. ArgumentCollectionException carries the
 * element that failed and rebuilds its message with that element's line, column and text.
 * ExceptionLogger counts minor exceptions, prints them and hands them to Logger, while critical
 * exceptions are printed and then thrown again.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Degenerator
{
    class ArgumentCollectionException : Exception
    {
        private readonly IElement myElement;

        public ArgumentCollectionException(string message,Exception innerException,IElement element) : base(message , innerException)
        {
            myElement = element;
        }

        public IElement Element
        {
            get { return myElement; }
        }

        public override string Message
        {
            get
            {
                long offset = Element.GetTreeStartOffset();
                String[] lines = new String(Element.GetContainingFile().CachingLexer.Buffer, 0, (int)offset).Split('\n');
                int line = lines.Length;
                int pos = lines[line - 1].Length;
                

                return String.Format("Exception Message: {0}\nNode Dump at offset{1} (line:{2} pos:{3}):\n{4}\n\n"
                                     , base.Message
                                     , offset
                                     , line
                                     , pos                                     
                                     , Element.GetText());
            }
        }
    }
    [ShellComponentImplementation]
    [ShellComponentInterfaceAttribute(ProgramConfigurations.ALL)]
    class ExceptionLogger : IShellComponent
    {
        /// <summary>
        /// Looks the instance up among the shell's components on every access; nothing is cached
        /// here.
        /// </summary>
        public static ExceptionLogger Instance
        {
            get
            {
                return (ExceptionLogger)JetBrains.MelbeTra.Shell.Shell.Instance.GetComponent(
                    typeof(ExceptionLogger));
            }
        }

        /// <summary>
        /// Counts minor exceptions only; LogCriticalException does not change it.
        /// </summary>
        private int myExceptionCount = 0;
        
        public int ExceptionCount
        {
            get { return myExceptionCount; }
        }

        /// <summary>
        /// Fixed to true, so minor exceptions always go to Logger.LogExceptionSilently.
        /// </summary>
        public bool IgnoreResolveErrors { get { return true; } }

        public void LogMinorException(ArgumentCollectionException e)
        {            
            myExceptionCount++;
            // Reads the inner exception's stack trace, so a minor exception needs a non-null inner
            // exception.
            Console.Out.WriteLine("Minor Exception: {0}\n{1}\n\n", e.Message, e.InnerException.StackTrace);

            if (!IgnoreResolveErrors)
                Logger.LogException(e);
            else
                Logger.LogExceptionSilently(e);
        }

        public void LogCriticalException(Exception e)
        {
            Console.Out.WriteLine("Critical Exception: {0}\n{1}\n\n", e.Message, e.StackTrace);

            // Throws after printing, so control never returns to the caller of
            // LogCriticalException.
            throw e;
        }
    
        public void DebugThrowException(Exception e)
        {
            throw e;
        }

        public void Init()
        { }

        public void Dispose()  { }
    }
}
