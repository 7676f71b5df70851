/*
 * Holds a file's name, MIME type and content stream, each set once by the constructor and
 * read-only to other code. The stream is stored as given and never disposed here, so whoever
 * created it stays responsible for closing it.
 */
using System.IO;

internal sealed class FilePayload
{
    private string _fileName;

    private string _mimeType;

    private Stream _content;

    public FilePayload(string name, string type, Stream content)
    {
        FileName = name;
        MimeType = type;
        Content = content;
    }

    public string FileName
    {
        get
        {
            return _fileName;
        }
        private set
        {
            _fileName = value;
        }
    }

    public string MimeType
    {
        get
        {
            return _mimeType;
        }
        private set
        {
            _mimeType = value;
        }
    }

    public Stream Content
    {
        get
        {
            return _content;
        }
        private set
        {
            _content = value;
        }
    }
}
