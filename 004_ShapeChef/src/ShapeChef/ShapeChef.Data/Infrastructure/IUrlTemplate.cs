internal interface IUrlTemplate
{
    #region Methods (3) 

    string GetTemplate();
    string FillTemplate(string name, string value);
    string GetApiVersion();

    #endregion Methods 
}
