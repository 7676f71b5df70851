// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.Shape
{
	/// <summary>
	/// Describes a shape in the online entity model: its id, hashes of its icon, preview and data,
	/// and its data format. A new instance has every property null.
	/// </summary>
	public class ShapeEntity : ShapeEntityBase
	{
		string m_Id;
		string m_IconHash;
		string m_PreviewHash;
		string m_DataHash;
		string m_DataFormat;

		public ShapeEntity()
		{ }

		public string Id { get { return m_Id; } set { m_Id = value; } }
		public string IconHash { get { return m_IconHash; } set { m_IconHash = value; } }
		public string PreviewHash { get { return m_PreviewHash; } set { m_PreviewHash = value; } }
		public string DataHash { get { return m_DataHash; } set { m_DataHash = value; } }
		public string DataFormat { get { return m_DataFormat; } set { m_DataFormat = value; } }
	}
}
