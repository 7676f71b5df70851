internal interface IWebRequestHandlerProvider
{
    #region Methods (1) 

    IWebRequestHandler GetWebRequestHandler();

    #endregion Methods 
}
