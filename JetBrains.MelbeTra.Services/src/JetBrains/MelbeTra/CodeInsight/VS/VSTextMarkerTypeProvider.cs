/*
 * Supplies Visual Studio with package-defined text marker types described by XML highlighter
 * elements, and exposes itself as a COM service. ConfigureFromXml works in one of two modes. With
 * no registry info, it builds a VSSimpleTextMarkerType per highlighter, keys it by GUID, asks the
 * text manager for the marker ID Visual Studio assigned, and records a two-way mapping between
 * HighlightInfoType values and those IDs. With registry info, it only writes default custom colors
 * and font flags under the editor's FontAndColors key, and never overwrites values already there.
 * TextManager must be set before the first mode runs; otherwise the ID lookup throws inside its
 * try block, is only logged, and the maps stay empty.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

using JetBrains.MelbeTra.Util.DataStructures;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.VSIP.Helper;
using Microsoft.Win32;

namespace JetBrains.MelbeTra.CodeInsight.VS
{
	[ComVisible(true)]
	[Guid("0DB04B1D-DAE0-4d70-800F-6CAA5BD182FA")]
	[ProgId("MelbeTra.TextMarkerTypeProvider")]
	public class VSTextMarkerTypeProvider : IVsTextMarkerTypeProvider, Microsoft.VisualStudio.OLE.Interop.IServiceProvider, IDisposable
	{
		#region Xml attributes

		private const string HIGHLIGHTER = "highlighter";
		private const string BACKGROUND  = "background";
		private const string FOREGROUND  = "foreground";
		private const string TYPE        = "type";
		private const string DESCRIPTION = "description";
		private const string GUID        = "guid";
		private const string HIGHLIGHT_TYPE = "highlightType";
		private const string FONT        = "font";
		private const string UNDERLINE   = "underline";
		private const string PRIORITY    = "priority";
		private const string CUSTOM			 = "custom";

		private const string PAINTER			= "painter";
		private const string PAINTER_METHOD = "method";


		private const string TYPE_SIMPLE    = "simple";
		private const string TYPE_BORDER    = "border";
		private const string TYPE_SIMPLE_GLYPH    = "simpleGlyph";

		#endregion

		#region Registry keys

		/// <summary>
		/// Joined with ourFontAndColorsKeyName to form the subkey path opened under the HKCU key in
		/// ConfigureFromXml.
		/// </summary>
		private static string ourTextEditorKeyName    = "{A27B4E24-A735-4D1D-B8E7-9716E1E3D8E0}";
		private static string ourFontAndColorsKeyName = "FontAndColors";

		#endregion


		#region fields

		/// <summary>
		/// Cookie returned by ProfferService; RevokeService needs the same value, so
		/// RegisterService must run before UnregisterService.
		/// </summary>
		private uint myServiceCookie = 0;
		/// <summary>
		/// Marker GUID to marker type object; filled only in the no-registry mode, read by
		/// GetTextMarkerType, and its values are disposed in Dispose.
		/// </summary>
		private Hashtable myGuidToTextMarkerTypeMap = new Hashtable();
		/// <summary>
		/// HighlightInfoType (as int) to the marker ID Visual Studio registered;
		/// myTypeToHighlightInfoMap below holds the reverse pairs.
		/// </summary>
		private IntHashTableOfInt myHighlightInfoToTypeMap = new IntHashTableOfInt(20);
		private IntHashTableOfInt myTypeToHighlightInfoMap = new IntHashTableOfInt(20);
		/// <summary>
		/// The class GUID from the Guid attribute; it is the service GUID this object is proffered
		/// under.
		/// </summary>
		private Guid ourGuid = typeof(VSTextMarkerTypeProvider).GUID;
		private IVsTextManager myTextManager;
		/// <summary>
		/// Every registered marker ID added by ConfigureFromXml, queried by IsOurMarkerType.
		/// </summary>
		private HashSet myMarkerTypes = new HashSet();

		#endregion

		#region [un]register service
		public void RegisterService( ServiceProvider sp ) 
		{
			IProfferService ps = (IProfferService) sp.GetService( typeof(IProfferService) );
			ps.ProfferService( ref ourGuid, this, out myServiceCookie );
		}
    
		public void UnregisterService( ServiceProvider sp )
		{
			IProfferService ps = (IProfferService) sp.GetService( typeof(IProfferService) );
			ps.RevokeService( myServiceCookie );
		}
		#endregion

		/// <summary>
		/// A GUID that was never configured leaves ppMarkerType null, but S_OK is still returned.
		/// </summary>
		public int GetTextMarkerType( ref Guid  pguidMarker, out IVsPackageDefinedTextMarkerType ppMarkerType )
		{
			IVsPackageDefinedTextMarkerType result =
        myGuidToTextMarkerTypeMap[ pguidMarker ] as IVsPackageDefinedTextMarkerType;
        
			ppMarkerType = result;
			return Microsoft.VisualStudio.VSConstants.S_OK;
		}

		/// <summary>
		/// guidService is not inspected: any request is answered by QueryInterface on this object's
		/// own IUnknown. The Release balances the reference added by GetIUnknownForObject.
		/// </summary>
		public int QueryService( ref Guid guidService, ref Guid riid, out IntPtr ppvObject )
		{
			IntPtr up = Marshal.GetIUnknownForObject (this);
      
			int hr = Marshal.QueryInterface (up, ref riid, out ppvObject);
			Marshal.Release (up);

			return hr;
		}

		public IVsTextManager TextManager
		{
			set { myTextManager = value; }
		}

		/// <summary>
		/// For a type never registered this returns the map's missing-key value, the same
		/// IntHashTableOfInt.MissingKeyValue that GetHighlightInfoType checks for.
		/// </summary>
		public int GetVSTextMarkerType(HighlightInfoType infoType)
		{
			return myHighlightInfoToTypeMap[(int)infoType];
		}

		public HighlightInfoType GetHighlightInfoType(int vsTextMarkerType)
		{
			object o = myTypeToHighlightInfoMap[vsTextMarkerType];
			if ((int) o == IntHashTableOfInt.MissingKeyValue)
				return HighlightInfoType.NONE;

			return (HighlightInfoType)o;
		}

    
		private static COLORINDEX GetVSColorByName( string name ) 
		{
			// The name must be one of the keys added in the static constructor; lookups are
			// case-sensitive.
			return (COLORINDEX) ourColorNameToColorIndexMap[name];
		}

		private static LINESTYLE GetVSLineStyleByName( string name ) 
		{
			return LINESTYLE.LI_SQUIGGLY;
		}
    
		/// <summary>
		/// Only "bold" and "strikethrough" are mapped.
		/// </summary>
		private static FONTFLAGS GetVSFontFlagsByName( string name )
		{
			return (FONTFLAGS) ourFontToFontFlagsMap[ name ];
		}

		public bool IsOurMarkerType( int markerType )
		{
			return myMarkerTypes.Contains( markerType );
		}


		/// <summary>
		/// Each highlighter needs type, guid, description, foreground, background and highlightType
		/// children; font, underline and priority are optional.
		/// </summary>
		public void ConfigureFromXml(XmlElement element, IDictionary regInfo)
		{
			RegistryKey settingsKey = null;
			if (regInfo != null)
			{
				try
				{
					// Any failure opening the key is swallowed, leaving settingsKey null, so the
					// registry branch below writes nothing.
					RegistryKey key = VSShell.GetHKCUKey(regInfo);
					settingsKey = key.CreateSubKey(ourFontAndColorsKeyName + "\\" + ourTextEditorKeyName);
				}
				catch
				{
				}
			}
			foreach( XmlElement highlighterElement in element.SelectNodes(HIGHLIGHTER) )
			{
				string typeStr        = highlighterElement.SelectSingleNode( TYPE ).InnerText;
				string guidStr        = highlighterElement.SelectSingleNode( GUID ).InnerText;
				string descriptionStr = highlighterElement.SelectSingleNode( DESCRIPTION ).InnerText;
				string foreStr        = highlighterElement.SelectSingleNode( FOREGROUND ).InnerText;
				string backStr        = highlighterElement.SelectSingleNode( BACKGROUND ).InnerText;
				string hltypeStr      = highlighterElement.SelectSingleNode( HIGHLIGHT_TYPE ).InnerText;
				string fontStr = null;
				string underlineStr = null;
				string priorityStr = null;
				XmlElement fontElement   = highlighterElement.SelectSingleNode( FONT ) as XmlElement;
				XmlElement underlineElement = highlighterElement.SelectSingleNode( UNDERLINE ) as XmlElement;
				XmlElement priorityElement = highlighterElement.SelectSingleNode( PRIORITY ) as XmlElement;
				if (fontElement != null)
				{
					fontStr = fontElement.InnerText;
				}
				if (underlineElement != null)
				{
					underlineStr = underlineElement.InnerText;
				}
				if (priorityElement != null)
				{
					priorityStr = priorityElement.InnerText;
				}
				// No font element gives an empty mask, so no font flags are set.
				FONTFLAGS fontMask = fontStr == null ? 0 : GetVSFontFlagsByName(fontStr);

				if ( regInfo == null )
				{
					IVsPackageDefinedTextMarkerType markerType;
					// Any type string other than "border" or "simpleGlyph", including "simple",
					// takes the final branch.
					if ( typeStr == TYPE_BORDER)
					{
						markerType = 
							new VSSimpleTextMarkerType( descriptionStr,
							GetVSColorByName(foreStr),
							GetVSColorByName(backStr),
							(MARKERVISUAL) MARKERVISUAL2.MV_ROUNDEDBORDER, priorityStr == null ? -1 : int.Parse(priorityStr));
					}
					else if ( typeStr == TYPE_SIMPLE_GLYPH)
					{
						XmlElement painterElement = highlighterElement.SelectSingleNode( PAINTER ) as XmlElement;
						// The painter type is resolved by reflection from the painter element and
						// must implement ICustomMarkerPainter.
						Type painterType = ReflectionUtil.GetType(painterElement);
						Logger.Assert(painterType != null);

						ICustomMarkerPainter painter = ReflectionUtil.CreateInstance(painterType) as ICustomMarkerPainter;
						Logger.Assert(painter != null);

						// A missing priority becomes -1; "5" becomes 5. A non-numeric value throws
						// FormatException, which is not caught here.
						int priority =  priorityStr == null ? -1 : int.Parse(priorityStr);
						markerType = new VSSimpleTextMarkerType(descriptionStr, GetVSColorByName(foreStr), GetVSColorByName(backStr), painter, priority);

					}
					else
					{
						markerType = 
							new VSSimpleTextMarkerType( descriptionStr,
							GetVSColorByName(foreStr),
							GetVSColorByName(backStr),
							fontMask,
							underlineStr == null ? LINESTYLE.LI_NONE : GetVSLineStyleByName(underlineStr), priorityStr == null ? -1 : int.Parse(priorityStr));
					}

					// The type is stored under its GUID before registration, so GetTextMarkerType
					// can find it even if the ID lookup below fails.
					Guid guid = new Guid(guidStr);
					myGuidToTextMarkerTypeMap[guid] = markerType;

					// hltypeStr must name exactly one member of HighlightInfoType. Enum values are
					// static fields, which is why GetValue(null) below yields the boxed value.
					MemberInfo[] infoTypeMembers = typeof(HighlightInfoType).GetMember(hltypeStr);
					Logger.Assert (infoTypeMembers.Length==1);
					FieldInfo member = infoTypeMembers[0] as FieldInfo;
					if ( member != null )
					{
						try
						{
							int registeredType;
							// The cast on the next line holds because every branch above creates a
							// VSSimpleTextMarkerType.
							myTextManager.GetRegisteredMarkerTypeID( ref guid,  out registeredType );
							((VSSimpleTextMarkerType)markerType).VsMarkerType = registeredType;

							object highlightInfoType = member.GetValue(null);

							// If a highlight type is assigned ID 42, both maps gain the pair, so
							// lookups work in either direction.
							myHighlightInfoToTypeMap[(int) highlightInfoType] = registeredType;
							myTypeToHighlightInfoMap[registeredType] = (int) highlightInfoType;
							
							myMarkerTypes.Add(registeredType);
						}
						catch (Exception e )
						{
						  // Only this highlighter's mapping is skipped; the loop goes on with the
						  // rest.
						  Logger.LogException( e );
						}
					}
				}
				else if ( settingsKey != null &&
					HasCustomAttributes(highlighterElement) )
				{
					// Value names derive from the description: "Error" gives "Error Foreground",
					// "Error Background" and "Error FontFlags".
					SetCustomColor( (XmlElement)highlighterElement.SelectSingleNode(FOREGROUND), descriptionStr + " Foreground", settingsKey );
					SetCustomColor((XmlElement) highlighterElement.SelectSingleNode(BACKGROUND), descriptionStr + " Background", settingsKey );
					SetCustomFont( fontMask, descriptionStr + " FontFlags", settingsKey );
				}
			}
		}
    
		/// <summary>
		/// True when foreground or background carries a non-empty custom attribute; GetAttribute
		/// returns an empty string when the attribute is absent.
		/// </summary>
		private static bool HasCustomAttributes( XmlElement highlighterElement )
		{
			XmlElement foregroundElement = (XmlElement)highlighterElement.SelectSingleNode(FOREGROUND);
			if (foregroundElement.GetAttribute(CUSTOM) != string.Empty)
				return true;
			XmlElement backgroundElement = (XmlElement)highlighterElement.SelectSingleNode(BACKGROUND);
			if (backgroundElement.GetAttribute(CUSTOM) != string.Empty)
				return true;
			return false;
		}
    
		private static bool SetCustomColor( XmlElement colorElement, string valueName,
      RegistryKey regKey )
		{
			string customColorStr = colorElement.GetAttribute(CUSTOM);
			// don't replace user color.
			if (regKey.GetValue(valueName) != null)
				return false;
			try
			{
				// The custom attribute is parsed as hex, so "FF0000" gives 0xFF0000. An empty
				// attribute falls back to ourDefaultColor; a parse failure is logged and returns
				// false.
				int colorValue = customColorStr != string.Empty ? int.Parse(customColorStr, NumberStyles.AllowHexSpecifier) :
					ourDefaultColor;
				regKey.SetValue(valueName, (object) colorValue );
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}
		}

		private static bool SetCustomFont( FONTFLAGS font, string valueName, RegistryKey key )
		{
			// don't replace user font.
			if (key.GetValue(valueName) != null)
				return false;
			try
			{
				// Any non-empty flag set collapses to 1, so bold and strikethrough store the same
				// value.
				int fontValue = (int)font == 0 ? 0 : 1;
				key.SetValue(valueName, (object) fontValue); 
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}
		}
		#region Dispose, maps, etc.


		#region [dis]connect
		public void Dispose()
		{
			// Only values that implement IDisposable are disposed; the map itself is not cleared.
			foreach (object o in myGuidToTextMarkerTypeMap.Values)
			{
				IDisposable d = o as IDisposable;
				if (d != null)
					d.Dispose();
			}   
		}
		#endregion
		#endregion


		#region Maps
		/// <summary>
		/// Static field initializers run before this body regardless of where they appear in the
		/// file, so both maps already exist here.
		/// </summary>
		static VSTextMarkerTypeProvider()
		{
			//init colors
			ourColorNameToColorIndexMap[ "red" ]              = COLORINDEX.CI_RED;
			ourColorNameToColorIndexMap[ "blue" ]             = COLORINDEX.CI_BLUE;
			ourColorNameToColorIndexMap[ "brown" ]            = COLORINDEX.CI_BROWN;
			ourColorNameToColorIndexMap[ "system-background"] = COLORINDEX.CI_USERTEXT_BK;
			ourColorNameToColorIndexMap[ "system-foreground"] = COLORINDEX.CI_USERTEXT_FG;
			ourColorNameToColorIndexMap[ "black" ]            = COLORINDEX.CI_BLACK;
			ourColorNameToColorIndexMap[ "magenta" ]          = COLORINDEX.CI_MAGENTA;
			ourColorNameToColorIndexMap[ "cyan" ]             = COLORINDEX.CI_CYAN;
			ourColorNameToColorIndexMap[ "darkblue" ]         = COLORINDEX.CI_DARKBLUE;
			ourColorNameToColorIndexMap[ "darkgreen" ]        = COLORINDEX.CI_DARKGREEN;
			ourColorNameToColorIndexMap[ "green" ]            = COLORINDEX.CI_GREEN;
			ourColorNameToColorIndexMap[ "purple" ]           = COLORINDEX.CI_PURPLE;
			ourColorNameToColorIndexMap[ "aquamarine" ]       = COLORINDEX.CI_AQUAMARINE;
			ourColorNameToColorIndexMap[ "darkgray" ]         = COLORINDEX.CI_DARKGRAY;
			ourColorNameToColorIndexMap[ "lightgray" ]        = COLORINDEX.CI_LIGHTGRAY;
			ourColorNameToColorIndexMap[ "maroon" ]           = COLORINDEX.CI_MAROON;
			ourColorNameToColorIndexMap[ "white" ]            = COLORINDEX.CI_WHITE;
			ourColorNameToColorIndexMap[ "yellow" ]           = COLORINDEX.CI_YELLOW;

			//init fonts
			ourFontToFontFlagsMap[ "bold" ]          = FONTFLAGS.FF_BOLD;
			ourFontToFontFlagsMap[ "strikethrough" ] = FONTFLAGS.FF_STRIKETHROUGH;
		}

		/// <summary>
		/// Written for whichever of foreground or background has no custom attribute, when the
		/// other one does.
		/// </summary>
		private static int ourDefaultColor = 0x02000000; //CLR_DEFAULT;

		private static Hashtable ourColorNameToColorIndexMap = new Hashtable();
		private static Hashtable ourFontToFontFlagsMap = new Hashtable();
		#endregion
	}
}
