/*
 * State and file helpers shared while a .tbk/.tbkm document is read or written: the format of the
 * file (plain XML, or every character shifted up by EncyptOffset), where the document's resource
 * folder is (FilePath: pad images and copied .pptx files), which page is being handled, whether
 * the document is a pad document, and where PowerPoint pages are unpacked on load.
 */
using System.IO;

namespace SVGLib.Utils
{
	public enum TBKFileFormat
	{
		Plain,
		Encrypt,
	}

	public static class Common
	{
		/// <summary>
		/// How far each character of an encrypted file is shifted from the plain text.
		/// </summary>
		public static readonly int EncyptOffset = 10;

		public static TBKFileFormat TbkFileFormat = TBKFileFormat.Plain;

		public static bool Encrypted
		{
			get { return TbkFileFormat == TBKFileFormat.Encrypt; }
		}

		/// <summary>
		/// The document's resource folder: its path without the extension.
		/// </summary>
		public static string FilePath = string.Empty;

		/// <summary>
		/// The page being read or written, counted from 1.
		/// </summary>
		public static int SlideIndex = 0;

		/// <summary>
		/// Set for a document whose images are files in FilePath rather than text in the page.
		/// </summary>
		public static bool PadFile = false;

		public static string TempPath = Path.GetTempPath();

		/// <summary>
		/// The text as it is written to the file: shifted while the format is Encrypt, else as is.
		/// </summary>
		public static string EncryptChar(this string text)
		{
			if (!Encrypted || string.IsNullOrEmpty(text))
				return text;
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
				chars[i] = (char)(chars[i] + EncyptOffset);
			return new string(chars);
		}

		/// <summary>
		/// Encrypt when the file's first character is a shifted '&lt;', else Plain.
		/// </summary>
		public static TBKFileFormat FetchTbkFileFormat(string path)
		{
			try
			{
				using (StreamReader reader = File.OpenText(path))
				{
					int first = reader.Read();
					while (first >= 0 && char.IsWhiteSpace((char)first))
						first = reader.Read();
					return first == '<' + EncyptOffset ? TBKFileFormat.Encrypt : TBKFileFormat.Plain;
				}
			}
			catch (IOException)
			{
				return TBKFileFormat.Plain;
			}
		}

		/// <summary>
		/// The file name without folder and extension.
		/// </summary>
		public static string GetFileName(string path)
		{
			return Path.GetFileNameWithoutExtension(path);
		}

		public static string ReadFileBase64String(string path)
		{
			return System.Convert.ToBase64String(ReadFileBuffer(path));
		}

		public static byte[] ReadFileBuffer(string path)
		{
			return File.ReadAllBytes(path);
		}

		/// <summary>
		/// Writes the bytes that the base64 text holds.
		/// </summary>
		public static void SaveFileByFileStream(string path, string base64)
		{
			SaveFileByFileStream(path, System.Convert.FromBase64String(base64));
		}

		public static void SaveFileByFileStream(string path, byte[] data)
		{
			using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
				stream.Write(data, 0, data.Length);
		}
	}
}
