/*
 * Product identity, legal and version text are kept as compile-time constants for other code to
 * read.
 */
using System;
namespace MelbeTra
{
    class ProductInformation
    {
        /// <summary>
        /// Const values are compiled into each caller, so changing one means rebuilding those
        /// callers.
        /// </summary>
        public const string Product = "Melbetra";
        public const string Copyright = "Copyright © 2003-2007 JetBrains s.r.o. All rights reserved.";
        public const string Company = "JetBrains s.r.o.";
        public const string Configuration = "Visual Studio 2005";
        public const string Version = "2.5.376.1";
        public const string FileVersion = "2.5.376.1";
    }
}
