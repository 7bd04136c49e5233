/*
 * Derives an anchor rectangle from an underlying anchor. It first optionally collapses the
 * rectangle to a point, then applies an offset, then lets any ApplyTransformation handlers adjust
 * the result. The constructor subscribes to the underlying AnchorChanged and computes the first
 * value, so Rectangle is recomputed whenever the underlying anchor reports a change or Offset
 * changes. Disposing this anchor disposes the underlying one as well. Equality and hashing combine
 * the base result with the underlying anchor, offset and collapse target.
 */
using System;
using System.Drawing;

using JetBrains.MelbeTra.Util;
using JetBrains.UI;

namespace JetBrains.MelbeTra.UI {
    public class TransformedAnchoringRect : AnchoringRect {
        public event EventHandler<RectEventArgs> ApplyTransformation;
        private readonly IAnchoringRect myUnderlyingAnchor;
        protected Size myOffset = Size.Empty;
        protected Anchoring2D myCollapseTo = Anchoring2D.Empty;

        public TransformedAnchoringRect(IAnchoringRect underlying, Size offset, Anchoring2D collapseto) {
            if (underlying == null)
                throw new ArgumentNullException("underlying");
            myUnderlyingAnchor = underlying;
            myOffset = offset;
            myCollapseTo = collapseto;
            myUnderlyingAnchor.AnchorChanged += OnUnderlyingAnchorChanged;
            // The first value is computed here, before any ApplyTransformation handler can be
            // attached; overrides of ApplyTransformations already run, before a derived
            // constructor body.
            UpdateAnchor();
        }

        public TransformedAnchoringRect(IAnchoringRect underlying, Size offset) : this(underlying, offset, Anchoring2D.Empty) {}

        public TransformedAnchoringRect(IAnchoringRect underlying) : this(underlying, Size.Empty, Anchoring2D.Empty) {}

        protected void OnUnderlyingAnchorChanged(object sender, EventArgs e) {
            UpdateAnchor();
        }

        protected override void UpdateAnchor() {
            Rectangle = ApplyTransformations(UnderlyingAnchor.Rectangle);
        }

        protected virtual Rectangle ApplyTransformations(Rectangle rectangle) {
            if (CollapseTo != Anchoring2D.Empty) {
                // The rectangle becomes zero-size at the point Rects.Collapse picks for
                // CollapseTo, and the offset below then moves that point.
                rectangle = new Rectangle(JetBrains.MelbeTra.Util.Rects.Collapse(rectangle, CollapseTo), Size.Empty);
            }
            // Offset moves only the location; e.g. (10,20,50,30) with offset 5x-3 becomes
            // (15,17,50,30).
            rectangle.Offset((Point)Offset);
            rectangle = FireApplyTransformation(rectangle);
            return rectangle;
        }

        public IAnchoringRect UnderlyingAnchor {
            get { return myUnderlyingAnchor; }
        }

        public virtual Size Offset {
            get { return myOffset; }
            set {
                // Equal values skip the recomputation.
                if (value == myOffset) return;
                myOffset = value;
                UpdateAnchor();
            }
        }

        public virtual Anchoring2D CollapseTo {
            get { return myCollapseTo; }
            // Unlike Offset, setting CollapseTo does not recompute Rectangle; the new value takes
            // effect at the next UpdateAnchor.
            set { myCollapseTo = value; }
        }

        protected Rectangle FireApplyTransformation(Rectangle source) {
            RectEventArgs args = new RectEventArgs(source);
            // A throwing handler is logged and swallowed; args.Rectangle then keeps whatever
            // earlier handlers set, or the source if none did.
            try {
                if (ApplyTransformation != null) ApplyTransformation(this, args);
            } catch (Exception ex) {
                Logger.LogException(ex);
            }
            return args.Rectangle;
        }

        public override void Dispose() {
            myUnderlyingAnchor.Dispose();
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj))
                return true;
            TransformedAnchoringRect other = obj as TransformedAnchoringRect;
            if (other == null)
                return false;
            if (!base.Equals(obj))
                return false;
            if (!Equals(myUnderlyingAnchor, other.myUnderlyingAnchor))
                return false;
            if (!Equals(myOffset, other.myOffset))
                return false;
            if (!Equals(myCollapseTo, other.myCollapseTo))
                return false;
            return true;
        }

        public override int GetHashCode() {
            int result = base.GetHashCode();
            result = 29 * result + myUnderlyingAnchor.GetHashCode();
            result = 29 * result + myOffset.GetHashCode();
            result = 29 * result + myCollapseTo.GetHashCode();
            return result;
        }
    }
}
