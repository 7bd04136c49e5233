/*
 * Turns a TypeElementItem into a CachedTreeItem that carries display text and an icon. The text is
 * the type's short name with its namespace as location, and a duplicate gets a bold red marker in
 * front. The icon is the type's model icon, with an overlay added when the type is the main
 * element this presenter was built for. Invalid elements produce no item.
 */
namespace JetBrains.MelbeTra.TypeHierarchy
{
	using System;
	using System.Drawing;
	using JetBrains.UI.RichText;
	using JetBrains.MelbeTra.CommonControls;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.UI;
	using JetBrains.MelbeTra.UI.Fonts;
	using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;
  using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

	internal class TypeElementCachePresenter
	{
		//images
		private static Image ourSelectedClassImage;

		//text
		private static readonly RichTextParameters ourInvalidRichTextParams = new RichTextParameters(FontsManager.Instance.DialogFont,
			new TextStyle(FontStyle.Regular, Color.Red, TextStyle.DefaultStyle.BackgroundColor));
		private static readonly RichTextParameters ourDuplicateRichTextParams = new RichTextParameters(FontsManager.Instance.DialogFont,
			new TextStyle(FontStyle.Bold, Color.Red, TextStyle.DefaultStyle.BackgroundColor));

		//private data
		private ITypeElement myRootNode;
		/// <summary>
		/// Two presenters are used: this one formats only the name, with no container, and the
		/// other formats only the namespace container, with no name.
		/// </summary>
		private DeclaredElementPresenter myNamePresenter;
		private DeclaredElementPresenter myNamespacePresenter;

		static TypeElementCachePresenter()
		{
			ourSelectedClassImage = Util.LoadImage("base.gif");
		}

		public TypeElementCachePresenter(ITypeElement rootNode)
		{
			myRootNode = rootNode;
			myNamePresenter = new DeclaredElementPresenter();
			myNamePresenter.ShowName = NameStyle.NAME;
			myNamePresenter.ShowParametersForDelegates = false;
			myNamePresenter.ShowTypeContainer = TypeContainerStyle.NONE;

			myNamespacePresenter = new DeclaredElementPresenter();
			myNamespacePresenter.ShowParametersForDelegates = false;
			myNamespacePresenter.ShowName = NameStyle.NONE;
			myNamespacePresenter.ShowTypeContainer = TypeContainerStyle.NAMESPACE;
		}
		
		public static RichText InvalidText
		{
			get
			{
				return new RichText("INVALID ", ourInvalidRichTextParams);
			}
		}

		RichText DuplicateText
		{
			get
			{
				return new RichText(" [DUPLICATE] ", ourDuplicateRichTextParams);
			}
		}

		public CachedTreeItem PresentCache(TypeElementItem element, bool isDuplicate)
		{
			if (element.TypeElement.IsValid())
			{
				RichText text = RichTextBuilder.EntityWithLocation(
					myNamePresenter.Format(element.TypeElement),
					myNamespacePresenter.Format(element.TypeElement));

				RichText new_text;
				
				if (isDuplicate)
				{
					new_text = DuplicateText;
					new_text.Append(text);
				}
				else
					new_text = text;

				CachedTreeItem item = new CachedTreeItem(element, new_text, isDuplicate);

				Image image = ModelIconsManager.Instance.GetImage(element.TypeElement);
				// Duplicates of the main element keep the plain icon, so only its non-duplicate
				// occurrence shows the overlay.
				if (element.TypeElement == myRootNode && !isDuplicate)
				{
					// The shift is minus half the overlay width, so the overlay sits to the left
					// and covers half of the type icon.
					image = Combine(image, ourSelectedClassImage, -ourSelectedClassImage.Width/2);
				}
				item.AddImage(ImagePlacement.LEFT, image, "Hierarchy Root");
				return item;
			}
			else return null;
		}

		private static Image Combine(Image lower, Image upper, int shift)
		{
			// The canvas is widened by the absolute shift. A negative shift draws the lower image
			// at -shift and the upper one at 0. Example: two 16x16 images with shift -8 give a
			// 24x16 bitmap, with lower at x=8 and upper at x=0.
			int width = Math.Max(lower.Width, upper.Width) + Math.Abs(shift);
			int height = Math.Max(lower.Height, upper.Height);
			Image image = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.DrawImage(lower, shift >= 0 ? 0 : -shift, 0, lower.Width, lower.Height);
				g.DrawImage(upper, shift >= 0 ? shift : 0, 0, upper.Width, upper.Height);
			}
			return image;
		}
	}
}
