// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.Shape
{
	/// <summary>
	/// Holds the name and tags shared by the shape entity and its add-or-update form; the protected
	/// constructor leaves both null.
	/// </summary>
	public abstract class ShapeEntityBase
	{
		string m_Name;
		string m_Tags;

		protected ShapeEntityBase()
		{ }

		public string Name { get { return m_Name; } set { m_Name = value; } }
		public string Tags { get { return m_Tags; } set { m_Tags = value; } }
	}
}
