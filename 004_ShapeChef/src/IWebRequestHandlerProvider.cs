/// <summary>
/// Returns an IWebRequestHandler from each CreateWebRequest call.
/// </summary>
internal interface IWebRequestHandlerProvider
{
    #region Methods (1) 

    IWebRequestHandler CreateWebRequest();

    #endregion Methods 
}
