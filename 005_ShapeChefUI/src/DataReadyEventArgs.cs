/*
 * Carries a resource name fixed at construction plus a decoded text and a content stream that can
 * be set later through public setters. The text and stream getters return null until their setters
 * are called.
 */
using System;
using System.IO;

internal sealed class DataReadyEventArgs : EventArgs
{
    private string aek;
    private string ael;
    private Stream aem;

    public DataReadyEventArgs(string theResourceType)
    {
        SetResourceName(theResourceType);
    }

    public string GetResourceName()
    {
        return aek;
    }

    private void SetResourceName(string theResourceType)
    {
        this.aek = theResourceType;
    }

    public string GetDecodedText()
    {
        return this.ael;
    }

    public void SetDecodedText(string theReportName)
    {
        this.ael = theReportName;
    }

    public Stream GetContentStream()
    {
        return this.aem;
    }

    public void SetContentStream(Stream theResourceStream)
    {
        this.aem = theResourceStream;
    }
}
