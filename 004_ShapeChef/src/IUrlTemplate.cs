/// <summary>
/// Gives the service URL and API version, and fills named template values.
/// </summary>
internal interface IUrlTemplate
{
    #region Methods (3) 

    string GetServiceUrl();
    string FillTemplate(string name, string value);
    string GetApiVersion();

    #endregion Methods 
}
