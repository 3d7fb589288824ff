/*
 * Stores an attachment as base64 or plain content in one raw value, with the ENCODING and VALUE
 * parameters telling the two apart. IsNotBase64 decides the mode, and each content getter returns
 * null in the other mode, so at most one of them gives the stored text.
 */
using System;
using System.Linq;
using Actions;
using GalsaZa.Collab;

namespace CalendarModel
{
	/// <inheritdoc />
	internal class Attachment : BaseProperty, IMedia, IProperty, IMediaType, IUriProperty, ITextProperty
	{
		/// <inheritdoc />
		public Attachment() : base()
		{ }
		/// <summary>
        /// Initializes a new instance of the <see cref="Attachment"/> class.
        /// </summary>
        /// <param name="prop">Property.</param>
        private Attachment(IRawProperty prop) : base(prop)
		{
        }

		/// <exclude />
		public static Attachment Create(IRawProperty prop)
        {
			if(prop is null)
            {
				return null;
            }
			return new Attachment(prop);
        }

		public string GetBase64Content()
        {
			if(IsNotBase64()) return null;
            return Raw.RawValue;
		}

        public void SetBase64Content(string media)
        {
            // Both parameters are needed, because IsNotBase64 treats content as base64 only when
            // ENCODING is BASE64 and VALUE is BINARY.
            Raw.Parameters["ENCODING"] = new string[] { "BASE64" };
            Raw.Parameters["VALUE"] = new string[] { "BINARY" };
            Raw.RawValue = media;
        }

        public bool IsNotBase64()
        {
			string encoding = Raw.Parameters["ENCODING"].FirstOrDefault();
			string kind = Raw.Parameters["VALUE"].FirstOrDefault();

			// Case is ignored, so encoding=base64 with value=binary counts as base64, while
			// ENCODING=BASE64 with VALUE=TEXT counts as plain.
			return !((!string.IsNullOrEmpty(encoding) && !string.IsNullOrEmpty(kind))
				&& (encoding.Equals("BASE64", System.StringComparison.OrdinalIgnoreCase)
				&& kind.Equals("BINARY", StringComparison.OrdinalIgnoreCase)));
		}

        public string GetMediaType()
        {
			return Raw.Parameters["FMTTYPE"].FirstOrDefault();
        }

        public void SetMediaType(string mimeType)
        {
            Raw.Parameters["FMTTYPE"] = new string[] { mimeType };
        }

        public string GetPlainContent()
        {
            if(!IsNotBase64()) return null;
            return Raw.RawValue;
		}

        public void SetPlainContent(string content)
        {
            // Removing both parameters puts the property back into plain mode.
            Raw.Parameters.Remove("ENCODING");
            Raw.Parameters.Remove("VALUE");
            Raw.RawValue = content;
        }
    }
}
