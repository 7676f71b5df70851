/*
 * Carries a shape being added or changed: the shared shape fields, a data format and an edit name,
 * plus icon, preview and data content kept out of JSON serialization.
 */
using System.Drawing;
using System.IO;
using Newtonsoft.Json;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape
{
    public class AddOrUpdateShapeEntity : ShapeEntityBase
    {
        private Image icon;
        private Image preview;
        /// <summary>
        /// The shape's content as a stream; this class neither reads nor disposes it.
        /// </summary>
        private Stream data;
        private string dataFormat;
        private string editShapeName;

        /// <summary>
        /// Every listed property starts null, matching the defaults of those not listed.
        /// </summary>
        public AddOrUpdateShapeEntity()
        {
            Name = null;
            SortKey = null;
            Tags = null;
            DataFormat = null;
            EditShapeName = null;
        }

        [JsonIgnore]
        public Image Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        [JsonIgnore]
        public Image Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        [JsonIgnore]
        public Stream Data
        {
            get { return data; }
            set { data = value; }
        }

        public string DataFormat
        {
            get { return dataFormat; }
            set { dataFormat = value; }
        }

        public string EditShapeName
        {
            get { return editShapeName; }
            set { editShapeName = value; }
        }
    }
}
