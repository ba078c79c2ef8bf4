/*
 * Pulls the first file part out of a multipart/form-data body. The stream is read fully into
 * memory and decoded as text, and regular expressions then find the boundary and headers. The file
 * bytes are cut from the raw byte array, from the end of the headers to the next boundary. Success
 * tells whether FileContents was set.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace TraceBoard.File
{
    public class MultipartParser
    {
        public MultipartParser(Stream stream)
        {
            this.Parse(stream, Encoding.UTF8);
        }

        public MultipartParser(Stream stream, Encoding encoding)
        {
            this.Parse(stream, encoding);
        }

        private void Parse(Stream stream, Encoding encoding)
        {
            this.Success = false;

            // Read the stream into a byte array
            byte[] data = ToByteArray(stream);

            // Copy to a string for header parsing
            string content = encoding.GetString(data);

            // The first line should contain the delimiter
            int delimiterEndIndex = content.IndexOf("\r\n");

            if (delimiterEndIndex > -1)
            {
                // The first line serves as the boundary, e.g. "--b"; the part later ends where
                // "\r\n--b" appears.
                string delimiter = content.Substring(0, content.IndexOf("\r\n"));

                // Look for Content-Type
                Regex re = new Regex(@"(?<=Content\-Type:)(.*?)(?=\r\n)");
                Match contentTypeMatch = re.Match(content);

                // Look for filename
                re = new Regex(@"(?<=filename\=\"")(.*?)(?=\"")");
                Match filenameMatch = re.Match(content);

                // Look for content encoding
                re = new Regex(@"(?<=Content\-Transfer\-Encoding:)(.*?)(?=(\r\n)+)");
                Match contentEncodingMatch = re.Match(content);

                // Did we find the required values?
                if (contentTypeMatch.Success && filenameMatch.Success)
                {
                    // Set properties
                    this.ContentType = contentTypeMatch.Value.Trim();
                    this.Filename = filenameMatch.Value.Trim();

                    // Get the start & end indexes of the file contents
                    int startIndex = 0;

                    // With a Content-Transfer-Encoding header the contents are taken to start
                    // after its line and the following blank line; otherwise they start after the
                    // first blank line.
                    if (contentEncodingMatch.Success)
                    {
                        startIndex = contentEncodingMatch.Index + contentEncodingMatch.Length + "\r\n\r\n".Length;
                    }
                    else
                    {
                        startIndex = content.IndexOf("\r\n\r\n") + ("\r\n\r\n".Length);
                    }

                    // Converts a character index to a byte index, which differ when the headers
                    // hold multibyte characters. Example: in "--b\r\nContent-Disposition:
                    // form-data; name="f"; filename="a.zip"\r\nContent-Type:
                    // application/zip\r\n\r\nDATA\r\n--b--" the contents are the four bytes
                    // "DATA".
                    startIndex = encoding.GetByteCount(content.Substring(0, startIndex));

                    byte[] delimiterBytes = encoding.GetBytes("\r\n" + delimiter);
                    int endIndex = IndexOf(data, delimiterBytes, startIndex);

                    if (endIndex == -1)
                    {
                        return;
                    }

                    int contentLength = endIndex - startIndex;

                    // Extract the file contents from the byte array
                    byte[] fileData = new byte[contentLength];

                    Buffer.BlockCopy(data, startIndex, fileData, 0, contentLength);


                    this.FileContents = fileData;
                    this.Success = true;
                }
            }
        }

        /// <summary>
        /// Jumps to each occurrence of the first byte at or after startIndex and compares forward,
        /// returning the start of a full match, or -1 when none exists or a match runs off the end.
        /// </summary>
        private int IndexOf(byte[] searchWithin, byte[] searchFor, int startIndex)
        {
            int index = 0;
            int startPos = Array.IndexOf(searchWithin, searchFor[0], startIndex);

            if (startPos != -1)
            {
                while ((startPos + index) < searchWithin.Length)
                {
                    if (searchWithin[startPos + index] == searchFor[index])
                    {
                        index++;
                        if (index == searchFor.Length)
                        {
                            return startPos;
                        }
                    }
                    else
                    {
                        startPos = Array.IndexOf<byte>(searchWithin, searchFor[0], startPos + index);
                        if (startPos == -1)
                        {
                            return -1;
                        }
                        index = 0;
                    }
                }
            }

            return -1;
        }

        private byte[] ToByteArray(Stream stream)
        {
            // Reads in 32 KB blocks until Read returns 0.
            byte[] buffer = new byte[32768];
            using (MemoryStream ms = new MemoryStream())
            {
                while (true)
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        return ms.ToArray();
                    ms.Write(buffer, 0, read);
                }
            }
        }


        /// <summary>
        /// Filename and ContentType may already be set when this stays false because no closing
        /// boundary was found.
        /// </summary>
        public bool Success
        {
            get;
            private set;
        }

        public string ContentType
        {
            get;
            private set;
        }

        public string Filename
        {
            get;
            private set;
        }

        public byte[] FileContents
        {
            get;
            private set;
        }
    }
}
