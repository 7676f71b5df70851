using System;

/// <summary>
/// Carries the text submitted in a search text box.
/// </summary>
internal sealed class SubmittedEventArgs : EventArgs
{
    private string text;

    /// <summary>
    /// Stores the text as given. Null is not rejected.
    /// </summary>
    public SubmittedEventArgs(string text)
    {
        SetText(text);
    }

    public string GetText()
    {
        return text;
    }

    protected void SetText(string value)
    {
        text = value;
    }
}
