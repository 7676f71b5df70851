/*
 * Converts objects to JSON text and back, by generic or runtime type.
 */
using System;


internal interface IJsonSerializer
{
    #region Methods (3) 

    T Deserialize<T>(string json);
    object Deserialize(string json, Type type);
    string Serialize(object value);

    #endregion Methods 
}
