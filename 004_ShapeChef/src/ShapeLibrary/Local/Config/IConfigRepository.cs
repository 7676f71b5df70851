/*
 * Reads a config of type T from a stream and writes one to a stream.
 */
using System.IO;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
    public interface IConfigRepository<T>
    {
        #region Methods (2) 

  T Load(Stream stream);
  void Save(T config, Stream stream);

        #endregion Methods 
    }
}
