/*
 * Base for configuration stores that load and save a config object as XML over a caller's stream,
 * with shared helpers for reading, writing and clipping text.
 */
using System.IO;
using System.Xml;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;

abstract class XmlConfigRepository<T0> : IConfigRepository<T0>
{
	protected XmlConfigRepository()
	{
	}

	public abstract T0 Load(Stream stream);

	public abstract void Save(T0 config, Stream stream);

	protected static XmlDocument ReadXml(Stream stream)
	{
		// Leaves the caller's stream open and accepts characters outside the XML character set.
		var readSettings = new XmlReaderSettings { CloseInput = false, CheckCharacters = false};
		var document = new XmlDocument();
		document.PreserveWhitespace = true;
		using(var reader = XmlReader.Create(stream, readSettings))
		{
			document.Load(reader);
		}

		return document;
	}

	protected static void WriteXml(XmlDocument document, Stream stream)
	{
		var writeSettings = new XmlWriterSettings { CloseOutput = false, Indent = true, CheckCharacters = false};
		using(var writer = XmlWriter.Create(stream, writeSettings))
		{
			document.Save(writer);
		}
	}

	protected static string Truncate(string text, int length)
	{
		// Truncate("abcdef", 3) gives "abc"; a negative length returns the text unchanged.
		if(text.Length > length && length >= 0)
		{
			return text.Substring(0, length);
		}

		return text;
	}
}
