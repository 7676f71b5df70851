/*
 * Describes a root category as read back: the shared category fields plus an id, string values for
 * its icon and screenshot, a shape count, a last-modified time, and its sub-categories and shapes
 * in string-keyed dictionaries. Every member is a plain property that stays null when no value is
 * assigned.
 */
using System;
using System.Collections.Generic;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory
{
    public class RootCategoryEntity : RootCategoryEntityBase
    {
        private string id;
        /// <summary>
        /// Where AddOrUpdateRootCategoryEntity carries Icon and Screenshot images, this entity
        /// carries only these two strings.
        /// </summary>
        private string iconHash;
        private string screenshotHash;
        private int? shapeCount;
        private DateTime? lastModified;
        private IDictionary<string, SubCategoryEntity> categories;
        private IDictionary<string, ShapeEntity> shapes;

        public RootCategoryEntity()
        {
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string IconHash
        {
            get { return iconHash; }
            set { iconHash = value; }
        }

        public string ScreenshotHash
        {
            get { return screenshotHash; }
            set { screenshotHash = value; }
        }

        public int? ShapeCount
        {
            get { return shapeCount; }
            set { shapeCount = value; }
        }

        public DateTime? LastModified
        {
            get { return lastModified; }
            set { lastModified = value; }
        }

        /// <summary>
        /// Holds null until assigned, so readers must check before enumerating it or Shapes.
        /// </summary>
        public IDictionary<string, SubCategoryEntity> Categories
        {
            get { return categories; }
            set { categories = value; }
        }

        public IDictionary<string, ShapeEntity> Shapes
        {
            get { return shapes; }
            set { shapes = value; }
        }
    }
}
