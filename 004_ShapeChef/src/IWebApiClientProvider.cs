/// <summary>
/// Supplies the IWebApiClient through which web API calls are made.
/// </summary>
internal interface IWebApiClientProvider
{
    #region Methods (1) 

    IWebApiClient GetWebApiClient();

    #endregion Methods 
}
