/*
 * Carries a shape to add or update: the base name and tags, icon and preview images, a data stream
 * and its format string. The images and the stream are JsonIgnore, so only the name, tags and
 * DataFormat reach Newtonsoft.Json output.
 */
using System.Drawing;
using System.IO;
using Newtonsoft.Json;

// ReSharper disable InconsistentNaming
// ReSharper disable once CheckNamespace
namespace Lantevex.ShapeChef.Data.ShapeLibrary.Online.Entities.Shape
{
	public class AddOrUpdateShapeEntity : ShapeEntityBase 
	{
		Image m_Icon;
		Image m_Preview;
		Stream m_Data;
		string m_DataFormat;

		public AddOrUpdateShapeEntity()
		{
			Name = null;
			Tags = null;
			DataFormat = null;
		}

		[JsonIgnore]
		public Image Icon { get { return m_Icon; } set { m_Icon = value; } }
		[JsonIgnore]
		public Image Preview { get { return m_Preview; } set { m_Preview = value; } }
		[JsonIgnore]
		public Stream Data { get { return m_Data; } set { m_Data = value; } }
		public string DataFormat { get { return m_DataFormat; } set { m_DataFormat = value; } }
	}
}
