/*
 * Declares COM interfaces over the PowerPoint object model; each member call goes through the COM
 * object and the DispId attributes give the dispatch IDs. Control runs from _Application through
 * ActivePresentation or Presentations to a _Presentation. Its Slides collection yields slides, and
 * its SlideShowSettings.Run starts a show and returns a SlideShowWindow. That window's View moves
 * through slides with GotoSlide, Next, Previous and Exit. The interfaces hold no state of their
 * own.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Collections;
using Microsoft.Office.Core;
#pragma warning disable 108

namespace Microsoft.Office.Interop.PowerPoint
{
	/// <summary>
	/// A range of slides that can be enumerated; SlideID and SlideIndex use the same DispIds as on
	/// _Slide.
	/// </summary>
	[ComImport]
	[DefaultMember("Item")]
	[Guid("9149346B-5A91-11CF-8700-00AA0060263B")]
	public interface SlideRange : IEnumerable
	{
		object Parent
		{
			[DispId(2002)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		int SlideID
		{
			[DispId(2009)]
			get;
		}

		int SlideIndex
		{
			[DispId(2018)]
			get;
		}
	}

	[ComImport]
	[Guid("9149345A-5A91-11CF-8700-00AA0060263B")]
	public interface SlideShowSettings
	{
		/// <summary>
		/// Returns the window of the started show, whose View is then used to move between slides.
		/// </summary>
		[DispId(2008)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SlideShowWindow Run();

		[DispId(2009)]
        MsoTriState LoopUntilStopped { get; set; }

		[DispId(2010)]
        PpSlideShowType ShowType { get; set; }

		[DispId(2015)]
        MsoTriState ShowScrollbar { get; set; }
	}

	[ComImport]
	[Guid("91493471-5A91-11CF-8700-00AA0060263B")]
	public interface SlideShowTransition
	{
		[DispId(2003)]
        MsoTriState AdvanceOnClick { get; set; }

		[DispId(2004)]
        MsoTriState AdvanceOnTime { get; set; }
	}

	[ComImport]
	[Guid("91493459-5A91-11CF-8700-00AA0060263B")]
	public interface SlideShowView
	{
		Slide Slide
		{
			[DispId(2004)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// When a caller omits ResetSlide, msoTrue is passed.
		/// </summary>
		[DispId(2021)]
		void GotoSlide([In] int Index, [In] MsoTriState ResetSlide = MsoTriState.msoTrue);

		void Next();

		void Previous();

		void Exit();

		/// <summary>
		/// 0x7f0 is 2032 written in hex; ShapeId is marshaled as a VARIANT, so any boxed value can
		/// be passed.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x7f0)]
		Player Player([In, MarshalAs(UnmanagedType.Struct)] object ShapeId);
	}

	[ComImport]
	[Guid("91493453-5A91-11CF-8700-00AA0060263B")]
	public interface SlideShowWindow
	{
		SlideShowView View
		{
			[DispId(2003)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Presentation Presentation
		{
			[DispId(2004)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// The window handle is exposed as a 32-bit int rather than IntPtr.
		/// </summary>
		int HWND
		{
			[DispId(2010)]
			get;
		}

		void Activate();
	}
	[ComImport]
	[Guid("91493469-5A91-11CF-8700-00AA0060263B")]
	public interface Slides : Collection, IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard COM new-enum ID; the custom marshaler wraps the returned
		/// IEnumVARIANT as an IEnumerator, so foreach over Slides works.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();

		int Count
		{
			[DispId(11)]
			get;
		}

		/// <summary>
		/// Index is marshaled as a VARIANT, so a boxed int or other value is passed through
		/// unchanged to the default member, DispId 0.
		/// </summary>
		Slide this[[In] [MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
	[DefaultMember("Name")]
	[ComImport]
	[Guid("91493442-5A91-11CF-8700-00AA0060263B")]
	public interface _Application
	{
		[DispId(2001)]
		Presentations Presentations
		{
			[DispId(2001)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2005)]
		Presentation ActivePresentation
		{
			[DispId(2005)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Read and written as a BSTR string.
		/// </summary>
		[DispId(2009)]
		string Caption
		{
			[DispId(2009)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(2009)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(2021)]
		void Quit();

		/// <summary>
		/// A three-state Office value rather than bool.
		/// </summary>
		[DispId(2030)]
        MsoTriState Visible { get; set; }

		[DispId(2031)]
		int HWND
		{
			[DispId(2031)]
			get;
		}
	}
	[ComImport]
	[Guid("9149349D-5A91-11CF-8700-00AA0060263B")]
	public interface _Presentation
	{
		[DispId(2011)]
		Slides Slides
		{
			[DispId(2011)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2015)]
		SlideShowSettings SlideShowSettings
		{
			[DispId(2015)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2017)]
		DocumentWindows Windows
		{
			[DispId(2017)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2024)]
		string FullName
		{
			[DispId(2024)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(2026)]
		string Path
		{
			[DispId(2026)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(2027)]
        MsoTriState Saved { get; set; }

		[DispId(2033)]
		PrintOptions PrintOptions
		{
			[DispId(2033)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Parameters a caller omits are replaced with these defaults at compile time and passed to
		/// PowerPoint literally.
		/// </summary>
		[DispId(2034)]
		void PrintOut([In] int From = -1, [In] int To = -1, [In] [MarshalAs(UnmanagedType.BStr)] string PrintToFile = "", [In] int Copies = 0, [In] MsoTriState Collate = (MsoTriState)(-99));

		[DispId(2035)]
		void Save();

		/// <summary>
		/// If only FileName is given, the format is ppSaveAsDefault and EmbedTrueTypeFonts is
		/// msoTriStateMixed.
		/// </summary>
		[DispId(2036)]
		void SaveAs([In] [MarshalAs(UnmanagedType.BStr)] string FileName, [In] PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, [In] MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);

		[DispId(2039)]
		void Close();

		/// <summary>
		/// The window of this presentation's running slide show.
		/// </summary>
		[DispId(2047)]
		SlideShowWindow SlideShowWindow
		{
			[DispId(2047)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Unlike Saved, this flag is a plain bool.
		/// </summary>
		[DispId(2104)]
		bool Final
		{
			[DispId(2104)]
			get;
			[DispId(2104)]
			[param: In]
			set;
		}
	}

	[ComImport]
	[Guid("9149346A-5A91-11CF-8700-00AA0060263B")]
	public interface _Slide
	{
		[DispId(2005)]
		SlideShowTransition SlideShowTransition
		{
			[DispId(2005)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2009)]
		int SlideID
		{
			[DispId(2009)]
			get;
		}

		[DispId(2011)]
		void Select();

		[DispId(2018)]
		int SlideIndex
		{
			[DispId(2018)]
			get;
		}

		/// <summary>
		/// FilterName names the graphic format of the exported file; ScaleWidth and ScaleHeight
		/// default to 0 when omitted.
		/// </summary>
		[DispId(2025)]
		void Export([In] [MarshalAs(UnmanagedType.BStr)] string FileName, [In] [MarshalAs(UnmanagedType.BStr)] string FilterName, [In] int ScaleWidth = 0, [In] int ScaleHeight = 0);
	}
}
