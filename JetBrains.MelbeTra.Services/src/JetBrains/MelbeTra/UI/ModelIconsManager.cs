/*
 * Supplies icons for code symbols, files and project model items, layering modifier and access
 * marks on a base image and caching the results. Elements and element kinds are first mapped to a
 * NodeType flag value. Its low bits pick the base image, and its higher flags mark access rights,
 * static, abstract or virtual. GetImage looks that value up in one Hashtable cache. When marks are
 * wanted, it overlays each flagged mark with Combine, pads the result to the typical size and
 * stores it. Changing UseVsIcons clears the cache and reloads the images, so composites built
 * under the old setting are dropped.
 */
namespace JetBrains.MelbeTra.UI
{
	using System;
    using System.IO;
	using System.Drawing;
    using System.Collections;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

	using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.ProjectModel;
    using JetBrains.MelbeTra.Psi;
    using JetBrains.MelbeTra.Resources;
    using JetBrains.MelbeTra.Settings;

    public partial class ModelIconsManager : IModelIconsManager, IShellComponent
    {
        /// <summary>
        /// The shell's icons manager.
        /// </summary>
        public static ModelIconsManager Instance
        {
            get { return (ModelIconsManager) Shell.Instance.ModelIconsManager; }
        }

        /// <summary>
        /// Setting this bit in a cache key keeps a composite with marks apart from the plain image
        /// of the same node type.
        /// </summary>
        private const uint DRAW_EXTENSIONS_BIT = 0x80000000;

        /// <summary>
        /// These are the sizes composites are padded to: ExtendToTypicalSize right-aligns into
        /// myTypicalSize, and GetDummyImage sizes its blank bitmap from the size without
        /// extensions.
        /// </summary>
        private Size myTypicalSize;
        private Size myTypicalSizeWithoutExtensions;

		private Image myPublicNodeImage    = ResourceLoader.GetImage("symbols.modifiers.public.gif")   ;
        private Image myPrivateNodeImage   = ResourceLoader.GetImage("symbols.modifiers.private.gif")  ;
		private Image myProtectedNodeImage = ResourceLoader.GetImage("symbols.modifiers.protected.gif");
        private Image myProtectedInternalNodeImage = ResourceLoader.GetImage("symbols.modifiers.protectedInternal.gif");
        private Image myInternalNodeImage  = ResourceLoader.GetImage("symbols.modifiers.internal.gif") ;
		private Image myStaticNodeImage    = ResourceLoader.GetImage("symbols.modifiers.static.gif")   ;
		private Image myAbstractNodeImage  = ResourceLoader.GetImage("symbols.modifiers.abstract.gif") ;
        private Image myVirtualNodeImage   = ResourceLoader.GetImage("symbols.modifiers.virtual.gif")  ;

        /// <summary>
        /// Keys are node type values, with DRAW_EXTENSIONS_BIT set for composites, and values are
        /// Images.
        /// </summary>
        private Hashtable myCache = new Hashtable();

        public bool UseVsIcons
        {
            get { return GlobalSettingsProvider.Instance.GetBoolean("USE_VS_ICONS", true); }
            // The cache is cleared before LoadImages, so no composite built from the previous icon
            // set survives.
            set { GlobalSettingsProvider.Instance.SetBoolean("USE_VS_ICONS", value); myCache.Clear(); LoadImages(); }
        }

        private Image LoadSymbolImage(string name)
        {
            // Symbol images come from one set only; unlike LoadFileImage, there is no fallback
            // when a VS image is absent.
            if (UseVsIcons)
            {
                string vsImageName = "symbols.vs." + name + ".gif";
                return ResourceLoader.GetImage(vsImageName);
            }
            else
                return ResourceLoader.GetImage("symbols." + name + ".gif");
        }

        private Image LoadFileImage(string name)
        {
            if (UseVsIcons)
            {
                string vsImageName = "files.vs." + name + ".gif";
                // A VS file image falls back to the plain set when the VS variant is not among the
                // resources.
                if (ResourceLoader.HasImage(vsImageName))
                    return ResourceLoader.GetImage(vsImageName);
            }
            return ResourceLoader.GetImage("files." + name + ".gif");
        }

        public Size TypicalImageSize { get {  return myTypicalSize; } }

        public Size TypicalImageSizeWithoutExtensions { get { return myTypicalSizeWithoutExtensions; } }

        public Image GetImage(DeclaredElementType type)
        {
            return GetImage( GetNodeType(type) );
        }
        
        public Image GetFileImage(string fileName)
        {
            return GetImage(GetFileNodeType(fileName));
        }

        public NodeType GetFileNodeType(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            LanguageType type = JetBrains.MelbeTra.Psi.LanguageService.GetLanguageTypeByFileExtension(extension);
            // A class with one instance a language, no constant a switch could take.
            if (type == LanguageType.CSHARP)
                return NodeType.CSharpFile;
            // Files with no extension, or in any language other than C#, get the generic file
            // icon.
            return NodeType.UnknownFile;
        }

        /// <summary>
        /// Right-aligns a smaller image on a transparent canvas of the typical size: a 16x16 image
        /// on a 22x16 canvas is drawn at x = 6. An image already of exactly that size is returned
        /// unchanged, and a wider one is drawn at a negative x and clipped.
        /// </summary>
        public Image ExtendToTypicalSize(Image image)
        {
            if (image.Size == TypicalImageSize)
                return image;

            Image result = new Bitmap(TypicalImageSize.Width, TypicalImageSize.Height, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(result);
            g.DrawImage(image, TypicalImageSize.Width - image.Width, 0, image.Width, image.Height);
            return result;
        }

        public Image GetImage(NodeType nodeType)
        {
            return GetImage(nodeType, false);
        }

        public Image GetImage(NodeType nodeType, bool drawExtensions)
        {
            // Without marks, the key keeps only the low 8 bits of the node type, so modifier flags
            // do not split the plain image into separate entries.
            uint key = (uint)nodeType;
            if (drawExtensions)
                key |= DRAW_EXTENSIONS_BIT;
            else
                key = (uint)nodeType & 0xff;

            Image result = myCache[key] as Image;
            if (result != null)
                return result;

            // This is the base image for the entity part of the node type; when no base image is
            // loaded for it, the method returns null and caches nothing.
            result = (Image)myCache[nodeType & NodeType.Entity];
            if (result == null)
                return null;

            if (drawExtensions)
            {
                // Abstract, virtual and static marks are drawn only with the non-VS icon set.
                if (!UseVsIcons)
                {
                    if ((nodeType & NodeType.Abstract) != 0)
                        result = Combine(result, myAbstractNodeImage, 0);

                    if ((nodeType & NodeType.Virtual) != 0)
                        result = Combine(result, myVirtualNodeImage, 0);

                    if ((nodeType & NodeType.Static) != 0)
                        result = Combine(result, myStaticNodeImage, 0);
                }

                // With the non-VS set, each access mark is shifted 6 pixels left of the image so
                // far, which widens the composite by 6 pixels per mark.
                int accessRightShift = UseVsIcons ? 0 : -6;
                
                if ((nodeType & NodeType.Public) != 0)
                    result = Combine(result, myPublicNodeImage, accessRightShift);
                
                if ((nodeType & NodeType.Private) != 0)
                    result = Combine(result, myPrivateNodeImage, accessRightShift);
                
                if ((nodeType & NodeType.Internal) != 0)
                    result = Combine(result, myInternalNodeImage, accessRightShift);
                
                if ((nodeType & NodeType.ProtectedInternal) != 0)
                    result = Combine(result, myProtectedInternalNodeImage, accessRightShift);
                
                if ((nodeType & NodeType.Protected) != 0)
                    result = Combine(result, myProtectedNodeImage, accessRightShift);

                result = ExtendToTypicalSize(result);

                // Only composites are stored at this point; plain images are read from the base
                // entries.
                myCache[key] = result;
            }

            return result;
        }

        public Image GetImage(IDeclaredElement element, bool drawExtensions)
        {
            return GetImage(GetNodeType(element), drawExtensions);
        }

        /// <summary>
        /// With the marks of its access rights and modifiers.
        /// </summary>
        public Image GetImage(IDeclaredElement element)
        {
            return GetImage(element, true);
        }

        private Image myDummyImage;

        /// <summary>
        /// A blank image as large as the symbols' images, for rows that show none but line up with those that do.
        /// </summary>
        public Image GetDummyImage()
        {
            // The image is built once, on the first call; if the typical size is still empty at
            // that moment, the 16x16 fallback is used and then kept.
            if (myDummyImage == null)
                myDummyImage = myTypicalSizeWithoutExtensions.IsEmpty ? new Bitmap(16, 16) : new Bitmap(myTypicalSizeWithoutExtensions.Width, myTypicalSizeWithoutExtensions.Height);
            return myDummyImage;
        }

        /// <summary>
        /// A file's image by its name; any other element of the project model (solution, project, folder, assembly,
        /// reference) shows the folder image.
        /// </summary>
        public Image GetProjectModelElementImage(IProjectModelElement element)
        {
            IProjectFile file = element as IProjectFile;
            return file != null ? GetFileImage(file.Location) : GetImage(NodeType.Directory);
        }

        public void Init()
        { }

        public void OnShellStartup()
        {
            // Images are loaded at shell startup rather than in Init.
            LoadImages();
        }

        public void Dispose()
        { }
        
        /// <summary>
        /// Draws lower and then upper on a canvas wide enough for both plus the absolute shift; a
        /// negative shift moves the lower image right instead. With two 16x16 images and shift -6,
        /// the canvas is 22x16, lower sits at x = 6 and upper at x = 0. With shift 0, both sit at x
        /// = 0 on a 16x16 canvas.
        /// </summary>
        static private Image Combine(Image lower, Image upper, int shift)
        {
            // shift of upper image to the left (VS uses them)
        
            int width = Math.Max(lower.Width, upper.Width) + Math.Abs(shift);
            int height = Math.Max(lower.Height, upper.Height);
            Image result = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(result);
            graphics.DrawImage(lower, shift >= 0 ? 0 : -shift, 0, lower.Width, lower.Height);
            graphics.DrawImage(upper, shift >=0 ? shift : 0, 0, upper.Width, upper.Height);
            return result;
        }

        private NodeType AddPropertyAccessors(IDeclaredElement declaredElement)
        {
            // The element must be an IProperty, or this cast throws.
            IProperty property = (IProperty)declaredElement;
            // Readable adds 1 and writable adds 2: read-only gives 1, write-only 2 and both 3. A
            // property that is neither keeps the plain Property type.
            int sum = 0;
            if (property.IsReadable)
                sum++;
            if (property.IsWritable)
                sum += 2;

            switch (sum)
            {
                case 1:  return NodeType.PropertyRead;
                case 2:  return NodeType.PropertyWrite;
                case 3:  return NodeType.PropertyReadWrite;
                default: return NodeType.Property;
            }
        }

        /// <summary>
        /// Maps only the element kind; the element overloads add access and static flags. Both
        /// constant kinds share one icon, as do both operator kinds, and any unlisted kind gives
        /// Unknown.
        /// </summary>
        public NodeType GetNodeType(DeclaredElementType type)
        {
            switch (type)
            {
                case DeclaredElementType.CONSTRUCTOR:           return NodeType.Constructor;
                case DeclaredElementType.CONVERSION_OPERATOR:   return NodeType.Operator;
                case DeclaredElementType.DESTRUCTOR:            return NodeType.Destructor;
                case DeclaredElementType.ENUM_MEMBER:           return NodeType.EnumMember;
                case DeclaredElementType.EVENT:                 return NodeType.Event;
                case DeclaredElementType.CONSTANT:
                case DeclaredElementType.LOCAL_CONSTANT:        return NodeType.Constant;
                case DeclaredElementType.FIELD:                 return NodeType.Field;
                case DeclaredElementType.INDEXER:               return NodeType.Indexer;
                case DeclaredElementType.METHOD:                return NodeType.Method;
                case DeclaredElementType.PROPERTY:              return NodeType.Property;
                case DeclaredElementType.SIGN_OPERATOR:         return NodeType.Operator;
                case DeclaredElementType.CLASS:                 return NodeType.Class;
                case DeclaredElementType.DELEGATE:              return NodeType.Delegate;
                case DeclaredElementType.ENUM:                  return NodeType.Enum;
                case DeclaredElementType.INTERFACE:             return NodeType.Interface;
                case DeclaredElementType.STRUCT:                return NodeType.Structure;
                case DeclaredElementType.NAMESPACE:             return NodeType.Namespace;
                case DeclaredElementType.LOCAL_VARIABLE:        return NodeType.LocalVariable;
                case DeclaredElementType.PARAMETER:             return NodeType.Parameter;

                default:                                        return NodeType.Unknown;
            }
        }

        private NodeType AddAccessRights(NodeType nodeType, AccessRights accessRights)
        {
            // Access rights not listed here leave the node type unchanged.
            switch (accessRights)
            {
                case AccessRights.PUBLIC:           nodeType |= NodeType.Public; break;
                case AccessRights.INTERNAL:         nodeType |= NodeType.Internal; break;
                case AccessRights.PRIVATE:          nodeType |= NodeType.Private; break;
                case AccessRights.PROTECTED:        nodeType |= NodeType.Protected; break;
                case AccessRights.PROTECTED_INTERNAL: nodeType |= NodeType.ProtectedInternal; break;
            }
            return nodeType;
        }
        
        public NodeType GetNodeType(IDeclaredElement element)
        {
            NodeType result = GetNodeType(element.GetElementType());

            IModifiersOwner modifiers = element as IModifiersOwner;
            if (modifiers != null)
            {
                AccessRights accessRights = modifiers.GetAccessRights();
                result = AddAccessRights(result, accessRights);
            }

            ITypeMember member = element as ITypeMember;
            // Types may be static, but only members get the static mark.
            if (member != null && !(element is ITypeElement) && member.IsStatic)
                result |= NodeType.Static;

            return result;
        }

        /// <summary>
        /// Does the same mapping as the element overload but from the element info. Here access
        /// rights are added without an IModifiersOwner check, and property accessor kinds are
        /// distinguished.
        /// </summary>
        public NodeType GetNodeType(IDeclaredElementInfo declaredElementInfo)
        {
            NodeType result = GetNodeType(declaredElementInfo.GetSymbolType());
            if (result == NodeType.Property)
                result = AddPropertyAccessors(declaredElementInfo.GetDeclaredElement());
            result = AddAccessRights(result, declaredElementInfo.GetAccessRights());
            if (!declaredElementInfo.IsTypeElement && declaredElementInfo.IsStatic)
                result |= NodeType.Static;
            return result;
        }
    }
}
