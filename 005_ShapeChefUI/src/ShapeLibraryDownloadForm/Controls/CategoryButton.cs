using System;
using System.Drawing;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;

namespace Lantevex.QuataTor.UI.ShapeLibraryDownloadForm.Controls
{
    /// <summary>
    /// An element of the download list that shows a category of a shape library.
    /// </summary>
    internal sealed class CategoryButton : VisualElement
    {
        /// <summary>
        /// Space between the border of the button and its content.
        /// </summary>
        public static readonly Size ContentPadding = new Size(4, 4);

        private readonly ICategory _category;
        private readonly IItemRenderer _renderer;

        public CategoryButton(ShapeLibraryControl owner, ICategory category, IItemRenderer renderer)
            : base(owner)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            if (renderer == null)
            {
                throw new ArgumentNullException("renderer");
            }

            _category = category;
            _renderer = renderer;
        }

        public ICategory GetCategory()
        {
            return _category;
        }

        public ICategory GetShapeCategory()
        {
            return _category;
        }

        public override bool IsFocusable()
        {
            return IsEffectivelyEnabled();
        }

        public override void OnMouseEnter()
        {
            Invalidate();
            base.OnMouseEnter();
        }

        public override void OnMouseLeave()
        {
            Invalidate();
            base.OnMouseLeave();
        }

        protected override void OnRefresh()
        {
            Control host = GetHostControl();
            if (host != null)
            {
                Rectangle bounds = Bounds;
                SetBounds(new Rectangle(bounds.X, bounds.Y, bounds.Width, _renderer.GetPreferredSize(host).Height));
            }
        }

        protected override void OnPressedChanged()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            _renderer.DrawItem(GetHostControl(), GetDisplayBounds(), e, _category, null, 1f, IsEffectivelyEnabled(),
                IsFirstActiveChild() || IsLastActiveChild(), IsPressedState(), Focused, FontSizeScaleFactor);
        }
    }
}
