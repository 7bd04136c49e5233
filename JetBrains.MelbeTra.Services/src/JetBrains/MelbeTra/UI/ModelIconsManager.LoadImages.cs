/*
 * Fills myCache with one base image per NodeType, symbol kinds through LoadSymbolImage and file
 * kinds through LoadFileImage. It then scans the cache to work out the typical sizes from those
 * images, so the sizes depend on every image being loaded first.
 */
namespace JetBrains.MelbeTra.UI
{
	using System;
	using System.Collections;
	using System.Drawing;

	public partial class ModelIconsManager
	{
		/// <summary>
		/// Loads the base image of each symbol and file kind into the cache under its node type,
		/// from the icon set UseVsIcons chooses, and takes the typical sizes from them: the largest
		/// base image, widened by the 6 pixels the access overlay adds outside the VS set.
		/// </summary>
		private void LoadImages()
		{
			myCache[NodeType.Class]             = LoadSymbolImage("class");
			myCache[NodeType.Structure]         = LoadSymbolImage("struct");
			myCache[NodeType.Interface]         = LoadSymbolImage("interface");
			myCache[NodeType.Field]             = LoadSymbolImage("field");
			myCache[NodeType.Method]            = LoadSymbolImage("method");
			myCache[NodeType.Delegate]          = LoadSymbolImage("delegate");
			myCache[NodeType.Event]             = LoadSymbolImage("event");
			myCache[NodeType.Namespace]         = LoadSymbolImage("namespace");
			myCache[NodeType.Property]          = LoadSymbolImage("property");
			myCache[NodeType.Indexer]           = LoadSymbolImage("indexer");
			myCache[NodeType.Enum]              = LoadSymbolImage("enum");
			myCache[NodeType.Constructor]       = LoadSymbolImage("constructor");
			myCache[NodeType.Destructor]        = LoadSymbolImage("destructor");
			myCache[NodeType.EnumMember]        = LoadSymbolImage("enumMember");
			myCache[NodeType.Operator]          = LoadSymbolImage("operator");
			myCache[NodeType.LocalVariable]     = LoadSymbolImage("localVariable");
			myCache[NodeType.Constant]          = LoadSymbolImage("constant");
			myCache[NodeType.Parameter]         = LoadSymbolImage("parameter");
			myCache[NodeType.PropertyRead]      = LoadSymbolImage("propertyRead");
			myCache[NodeType.PropertyWrite]     = LoadSymbolImage("propertyWrite");
			myCache[NodeType.PropertyReadWrite] = LoadSymbolImage("propertyReadWrite");

			myCache[NodeType.CSharpFile]        = LoadFileImage("csharp");
			myCache[NodeType.AspNetFile]        = LoadFileImage("aspnet");
			myCache[NodeType.XmlFile]           = LoadFileImage("xml");
			myCache[NodeType.UnknownFile]       = LoadFileImage("unknown");
			myCache[NodeType.Directory]         = LoadFileImage("directory");

			int width = 0;
			int height = 0;
			foreach (DictionaryEntry entry in myCache)
			{
				// Only entries keyed by a NodeType are measured; entries under any other key type
				// are skipped. A value under a NodeType key that is not an Image makes the cast
				// below throw.
				if (!(entry.Key is NodeType))
					continue;
				width = Math.Max(width, ((Image)entry.Value).Width);
				height = Math.Max(height, ((Image)entry.Value).Height);
			}
			// Each dimension is maximised on its own, so the size can combine the width of one
			// image with the height of another. For example, 16x18 and 20x16 give 20x18.
			myTypicalSizeWithoutExtensions = new Size(width, height);
			// Only the width grows for the overlay. With 20x18 and UseVsIcons false, the result is
			// 26x18; with UseVsIcons true it stays 20x18.
			myTypicalSize = new Size(width + (UseVsIcons ? 0 : 6), height);
		}
	}
}
