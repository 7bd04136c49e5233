using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using System.Reflection;
using System.Security.Permissions;

namespace MelbeTra
{
    /// <summary>
    /// Builds stdole.IPictureDisp objects for Office command bar button faces. Most paths return
    /// null on failure instead of throwing.
    /// </summary>
    public class TransparentPicture
    {
        
        [DllImport("user32.dll")]
        static extern IntPtr LoadBitmap(IntPtr hInstance, IntPtr iBitmapIndex);


        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode)]
        static extern void OleLoadPictureFile(
            object varFileName,
            [MarshalAs(UnmanagedType.IDispatch)] ref object lpIPictureDisp);

        [DllImport("olepro32.dll")]
        static extern int OleCreatePictureIndirect(
            ref PICTDESC pPictDesc,
            ref Guid riid,
            int fOwn,
            [MarshalAs(UnmanagedType.IDispatch)] ref object ppvObj);


        /// <summary>
        /// Returns null when the control is null, is not a CommandBarButton, or yields no picture.
        /// The coordinates pick the pixel whose colour is treated as transparent.
        /// </summary>
        public static stdole.IPictureDisp GetTransparentIPictureDispFromCommandBarControl(
            CommandBarControl objCommandBarControl,
            int iTransparentPixelXCoord,
            int iTransparentPixelYCoord)
        {
            //retrieves one of the commandbar buttonfaces
            //sets all pixels of a buttonface bitmap with a certain color as transparent
            //returns the bitmap as IPictureDisp object

            stdole.IPictureDisp objTransparentIPictureDisp = null;
            CommandBarButton objCommandBarButton = null;
            stdole.IPictureDisp objOffice2007IPictureDisp = null;

            if (objCommandBarControl != null)
            {
                if (objCommandBarControl is CommandBarButton)
                {
                    objCommandBarButton = (CommandBarButton)objCommandBarControl;

                    // Any exception from the Picture getter is swallowed and leads to a null
                    // result.
                    try
                    {
                        objOffice2007IPictureDisp = objCommandBarButton.Picture;
                    }
                    catch
                    {
                    }

                    if (objOffice2007IPictureDisp != null)
                    {
                        objTransparentIPictureDisp =
                            GetTransparentIPictureDispFromIPictureDisp(
                                objOffice2007IPictureDisp,
                                iTransparentPixelXCoord,
                                iTransparentPixelYCoord);
                    }
                }
            }

            return objTransparentIPictureDisp;
        }

        /// <summary>
        /// Returns null for a zero module handle or when LoadBitmap returns 0. The loaded bitmap
        /// goes through unchanged, with no colour remapped.
        /// </summary>
        public static stdole.IPictureDisp GetTransparentIPictureDispFromDLLResource(
            IntPtr iDLLHandle,
            int iResourceIndex)
        {
            //retrieves resource from a DLL as IPictureDisp
            //source of system resource, i.e msaccess.exe -> 5126
            //has the advantage of resizing better than the procedure GetTransparentIPictureDispFromCommandBarControl()

            IntPtr iBitmapHandle = IntPtr.Zero;
            stdole.IPictureDisp objTransparentIPictureDisp = null;

            if (iDLLHandle != IntPtr.Zero)
            {
                iBitmapHandle = LoadBitmap(iDLLHandle, new IntPtr(iResourceIndex));

                if (iBitmapHandle != IntPtr.Zero)
                {
                    objTransparentIPictureDisp =
                        GetTransparentIPictureDispFromBitmapHandle(iBitmapHandle);
                }
            }

            return objTransparentIPictureDisp;
        }

        public static stdole.IPictureDisp GetTransparentIPictureDispFromEmbeddedResource(string sResourceFullName)
        {
            //retrieves resource embedded in an assembly as IPictureDisp
            //returns bitmap as IPictureDisp object
            //sResourceFullName example: 
            //'VSTO_AppExcel.toolbarbitmaps.bmp' where format 
            //is 'assemblyprojectname.folder.filename'

            stdole.IPictureDisp objTransparentIPictureDisp = null;
            Assembly objAssembly = null;
            Stream objEmbeddedBitmapStream = null;
            Image objEmbeddedBitmap = null;

            objAssembly = Assembly.GetExecutingAssembly();

            try
            {
                // An unknown name gives null, and exceptions here are swallowed. Both end in the
                // ApplicationException below.
                objEmbeddedBitmapStream = objAssembly.GetManifestResourceStream(sResourceFullName);
            }
            catch
            {
            }

            if (objEmbeddedBitmapStream != null)
            {
                objEmbeddedBitmap = Image.FromStream(objEmbeddedBitmapStream);
            }
            else
            {
                throw new ApplicationException("Failed to load embedded resource " +
                sResourceFullName +
                ". Ensure you have changed in the Properties window the Build Action for the bitmap file from Content to Embedded Resource.");
            }

            objTransparentIPictureDisp = GetTransparentIPictureDispFromImage(objEmbeddedBitmap);

            return objTransparentIPictureDisp;
        }

        /// <summary>
        /// The import is declared void, so its HRESULT is discarded. On failure objNewPicture stays
        /// null and null is returned.
        /// </summary>
        public static stdole.IPictureDisp GetTransparentIPictureDispFromFile(string sFileName)
        {
            //constructs a picture  or IPictureDisp object from an image file, BMP, GIF, ICO, WMF, ...
            
            object objNewPicture = null;
            stdole.IPictureDisp objTransparentIPictureDisp = null;

            OleLoadPictureFile(sFileName, ref objNewPicture);

            objTransparentIPictureDisp = (stdole.IPictureDisp)objNewPicture;

            return objTransparentIPictureDisp;
        }

        /// <summary>
        /// Goes through a temporary BMP file because the OLE loader reads from a file. The picture
        /// is loaded before the file is deleted.
        /// </summary>
        public static stdole.IPictureDisp 
          GetTransparentIPictureDispFromImage(Image objImage)
        {
            //converts a bitmap in memory to an IPictureDisp object

            string sTempBitmapFileName = string.Empty;
            stdole.IPictureDisp objTransparentIPictureDisp = null;

            if (objImage != null)
            {
                // GetTempFileName creates a unique empty file, which Save then overwrites.
                sTempBitmapFileName = System.IO.Path.GetTempFileName();

                objImage.Save(
                    sTempBitmapFileName,
                    System.Drawing.Imaging.ImageFormat.Bmp);

                objTransparentIPictureDisp = GetTransparentIPictureDispFromFile(sTempBitmapFileName);

                File.Delete(sTempBitmapFileName);
            }

            return objTransparentIPictureDisp;
        }

        public static stdole.IPictureDisp 
          GetTransparentIPictureDispFromBitmapHandle(System.IntPtr hIntPtr)
        {
            //constructs an IPictureDisp object from a bitmap handle
            //http://support.microsoft.com/kb/322348
            
            object objIPictureDisp = null;

            // IID_IDispatch, matching the IDispatch marshalling of the out parameter.
            Guid objIID = new Guid("00020400-0000-0000-C000-000000000046");
            PICTDESC objPICTDESC = new PICTDESC(hIntPtr);

            // fOwn = 1 hands the bitmap handle to the picture object, which frees it on release,
            // so callers must not delete it. The returned HRESULT is ignored, and on failure the
            // cast yields null.
            OleCreatePictureIndirect(
                ref objPICTDESC,
                ref objIID,
                1,
                ref objIPictureDisp);

            return (stdole.IPictureDisp)objIPictureDisp;
        }

        /// <summary>
        /// Any exception, including a null from the converter, is shown in a message box and null
        /// is returned. Both intermediate images are always disposed.
        /// </summary>
        public static stdole.IPictureDisp GetTransparentIPictureDispFromIPictureDisp(
              stdole.IPictureDisp objIPictureDisp, int iTransparentPixelXCoord, int iTransparentPixelYCoord)
        {
            //converts a picturedisp to an image and tranforms the image by mapping a color that 
            //functions as a transparent one to another color that also serves that purpose
            //uses bitmap.
            //sets all pixels of a buttonface bitmap with one specific color as transparent 
            //returns the bitmap as IPictureDisp object
            //required to create transparent buttonfaces/images on commandbars

            stdole.IPictureDisp objRemappedTransparentIPictureDisp = null;

            ImageToPictureDispConverter objImageToPictureDispConverter = null;

            System.Drawing.Image objOriginalImage = null;
            System.Drawing.Image objReMappedImage = null;

            try
            {
                //create helper object to convert from an IPictureDisp object to an image
                objImageToPictureDispConverter =
                  new ImageToPictureDispConverter();

                //convert the office 2007 look and feel image with transparency to an image object
                //actually the picture as rectangular bitmap
                objOriginalImage =
                  objImageToPictureDispConverter.
                  GetImageFromIPictureDisp(objIPictureDisp);

                //remap the transparent pixel to the standard transparent color
                objReMappedImage = RemapImageTransparentColorToGreenColor(
                    objOriginalImage, 
                    iTransparentPixelXCoord, 
                    iTransparentPixelYCoord);

                //construct IPictureDisp image from remapped image
                objRemappedTransparentIPictureDisp =
                   GetTransparentIPictureDispFromImage(objReMappedImage);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                if (objOriginalImage != null)
                {
                    objOriginalImage.Dispose();
                }

                if (objReMappedImage != null)
                {
                    objReMappedImage.Dispose();
                }
            }

            return objRemappedTransparentIPictureDisp;
        }

        /// <summary>
        /// Copies the image into a new 24bpp bitmap, replacing every pixel that equals the colour
        /// at the given coordinate with RGB(0,254,0). Example: if (1,1) is magenta in a 16x16 face,
        /// all magenta pixels become that green. The coordinate must lie inside the image, or
        /// GetPixel throws.
        /// </summary>
        private static System.Drawing.Image RemapImageTransparentColorToGreenColor(
          System.Drawing.Image objInputImage,
          int iTransparentPixelXCoord, int iTransparentPixelYCoord)
        {
            //set the transparent color to standard color
            //based on http://support.microsoft.com/kb/324567

            System.Drawing.Graphics objGraphics = null;
            System.Drawing.Imaging.ColorMap objColorMap = null;
            System.Drawing.Imaging.ColorMap[] objArraycolorMap =
              new System.Drawing.Imaging.ColorMap[1];

            System.Drawing.Imaging.ImageAttributes objImageAttributes = null;
            System.Drawing.Rectangle objSourceRect;
            System.Drawing.Bitmap objTargetBitmap = null;
            int iWidth = 0;
            int iHeight = 0;

            //based on the input image identify the pixel that represents the transparent color
            //of the input image, iTransparentPixelXCoord = 1, iTransparentPixelYCoord = 1 usually

            System.Drawing.Bitmap objInputImageBitmap =
              new System.Drawing.Bitmap(objInputImage);

            // Image has no GetPixel, so a Bitmap copy is read and then disposed below.
            System.Drawing.Color objInputImageTransparentTerritoriumColor =
              objInputImageBitmap.GetPixel(iTransparentPixelXCoord, iTransparentPixelYCoord);

            //Standard color green with dark blue line is only one used to create transparent image
            //... and  support transparency when there are only 16 colors used
            System.Drawing.Color objStandardTransparentColor =
               System.Drawing.Color.FromArgb(
                  255,//alpha
                  0,//red
                  254,//green
                  0//blue
               );

            //create target bitmap to map territorium color of source image to territorium
            //color of target image
            iWidth = objInputImage.Width;
            iHeight = objInputImage.Height;
   
            // 24bpp has no alpha channel, so every pixel of the result is opaque in the bitmap
            // itself.
            objTargetBitmap =
              new System.Drawing.Bitmap(
                  iWidth, 
                  iHeight,
                  System.Drawing.Imaging.PixelFormat.Format24bppRgb
               );

            //create graphics object for updating the target transparent image
            objGraphics = 
              System.Drawing.Graphics.FromImage(objTargetBitmap);

            //create object which maps source transparent color to target
            //transparent color
            objColorMap = new System.Drawing.Imaging.ColorMap();
            // ColorMap matches whole colour values, so a pixel that differs even slightly from the
            // sampled one is drawn unchanged.
            objColorMap.OldColor = objInputImageTransparentTerritoriumColor;
            objColorMap.NewColor = objStandardTransparentColor;

            //associative array of colormaps
            objArraycolorMap[0] = objColorMap;

            //object by which a given color can be mapped to another given color
            objImageAttributes =
                new System.Drawing.Imaging.ImageAttributes();

            //set the remap color for objImageAttributes
            objImageAttributes.
              SetRemapTable(
               objArraycolorMap,
               System.Drawing.Imaging.
               ColorAdjustType.Bitmap);

            //make a rectangle with width and height identical to input image
            objSourceRect =
              new System.Drawing.Rectangle(
                  0,
                  0,
                  iWidth,
                  iHeight);

            //draw image from input image to target image
            objGraphics.DrawImage(
                  objInputImage,
                  objSourceRect,
                  0,
                  0,
                  objSourceRect.Width,
                  objSourceRect.Height,
                  System.Drawing.GraphicsUnit.Pixel,
                  objImageAttributes);

            // The target bitmap passes to the caller, which must dispose it.
            objGraphics.Dispose();
            objInputImageBitmap.Dispose();
            return objTargetBitmap;
        }

    #region ImageToPictureDispConverter object  
        /// <summary>
        /// Derives from AxHost only to reach its protected static picture converters. The class ID
        /// is passed only to the base constructor.
        /// </summary>
        private class ImageToPictureDispConverter : AxHost
        {
            internal ImageToPictureDispConverter() : base("{63109182-966B-4e3c-A8B2-8BC4A88D221C}")
            {
            }

            internal stdole.IPictureDisp
              GetIPictureDispFromImage(System.Drawing.Image objImage)
            {
                stdole.IPictureDisp objIPictureDisp = null;

                try
                {
                    objIPictureDisp =
                      (stdole.IPictureDisp)
                      AxHost.GetIPictureDispFromPicture(objImage);
                }
                catch
                {
                }

                return objIPictureDisp;
            }

            /// <summary>
            /// Returns null when the conversion throws.
            /// </summary>
            internal System.Drawing.Image GetImageFromIPictureDisp(
                  stdole.IPictureDisp objIPictureDisp)
            {
                System.Drawing.Image objImage = null;

                try
                {
                    objImage =
                      AxHost.GetPictureFromIPicture(
                      (object)objIPictureDisp);
                }
                catch
                {
                }

                return objImage;
            }

        }
    #endregion

    #region PICTDESC structure object
        /// <summary>
        /// SizeOfStruct comes from Marshal.SizeOf, so it always matches this layout, Padding
        /// included. Hpal is zero, meaning no palette is passed.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct PICTDESC
        {
            internal int SizeOfStruct;
            internal int PicType;
            internal System.IntPtr Hbitmap;
            internal System.IntPtr Hpal;
            internal int Padding;

            internal PICTDESC(System.IntPtr hBmp)
            {
                SizeOfStruct =
                  Marshal.SizeOf(typeof(PICTDESC));
                PicType = 1; //PICTYPE_BITMAP
                Hbitmap = hBmp;
                Hpal = System.IntPtr.Zero;
                Padding = 0;
            }
        }
    #endregion
    }
}
