/*
 * Exposes a COM interface whose two string properties read and write an element's horizontal and
 * vertical overflow, marshalled as BSTR.
 */
namespace mshtml
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with TypeIdentifier makes this declaration type-equivalent to any other carrying
    /// the same Guid.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("3050F4A2-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLStyle2
    {
        /// <summary>
        /// Getter and setter share one DispId, so both reach the same COM property.
        /// </summary>
        string overflowX { [return: MarshalAs(UnmanagedType.BStr)] [DispId(-2147412973)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(-2147412973)] set; }

        string overflowY { [return: MarshalAs(UnmanagedType.BStr)] [DispId(-2147412972)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(-2147412972)] set; }
    }
}
