/*
 * A WinForms button that paints its whole face itself from one style object shared by every
 * instance. The face is either layered colour backgrounds with a border and focus ring, or
 * nine-slice frames cut from a bitmap strip. Image and text are then drawn in rectangles worked
 * out from ImageAlign. Mouse events move a ControlState between Normal, Hover and Pressed, and
 * each change repaints. When fading is on, entering or leaving instead renders Normal and Hover
 * snapshots that the fade manager blends frame by frame onto the control. Per-state layer bounds
 * are precomputed on construction, resize and style change.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Imaging;

using QuaveLio.Helper.Forms.Utils;
using QuaveLio.Helper.Forms.ControlStyle;
using QuaveLio.Helper.Forms.Attributes;
using QuaveLio.Helper.Win32;

namespace QuaveLio.Helper.Forms
{
    [ToolboxBitmap(typeof(Button))]
    public class ButtonEx : Button, ISupportFadeControl
    {
        #region static

        /// <summary>
        /// The single style read by every ButtonEx. Each instance subscribes to its StyleChanged
        /// and ColorChanged events in Init, so editing this object repaints all live buttons.
        /// </summary>
        private static ButtonExStyle _style = new ButtonExStyle();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static ButtonExStyle Style
        {
            get
            {
                return ButtonEx._style;
            }
            set
            {
                // The event subscriptions made in Init move to the new style, so existing buttons
                // follow its changes.
                if (ButtonEx._style != value)
                {
                    ButtonEx._style.MoveHandlersTo(value);
                    // Dispose detaches from whatever _style holds at that moment, so the handlers
                    // must already sit on the new instance before it replaces the old one.
                    ButtonEx._style = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Margin in pixels that CalcRects keeps around the image and text and between them.
        /// </summary>
        private const int Space = 3;

        public ButtonEx()
        {
            // Init sets the paint styles, subscribes to the shared style and fills the layer
            // bounds. The first paint relies on all three.
            Init();
        }

        #region property

        /// <summary>
        /// Which corners are rounded. It is passed to both the background and the border drawing,
        /// and only a real change triggers a repaint.
        /// </summary>
        [RalreRioCategory]
        [DefaultValue(RoundStyle.All)]
        public RoundStyle RoundStyle
        {
            get
            {
                return _roundStyle;
            }
            set
            {
                if (_roundStyle != value)
                {
                    _roundStyle = value;

                    this.Invalidate();
                }
            }
        }

        [RalreRioCategory]
        [DefaultValue(6)]
        public int Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                if (_radius != value)
                {
                    // Values below 4 are stored as 4, so setting 2 yields a radius of 4. The
                    // change test compares the raw value, so setting 2 while the radius is already
                    // 4 still invalidates.
                    _radius = value < 4 ? 4 : value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// When true, a focused button in the Normal state gets the focus ring (colour theme) or
        /// the Focused frame (image theme). IsDefault gets the same treatment whatever this value
        /// is.
        /// </summary>
        [RalreRioCategory]
        [DefaultValue(true)]
        public bool DrawFocus
        {
            get
            {
                return _drawFocus;
            }
            set
            {
                if (_drawFocus != value)
                {
                    _drawFocus = value;

                    this.Invalidate();
                }
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // The incoming value is ignored and the back colour is always set to Transparent.
                // The property is hidden from the designer and from serialization.
                base.BackColor = Color.Transparent;
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                // A fresh button is 75 by 26 pixels. CalcLayerBounds in Init measures this size.
                return new Size(75, 26);
            }
        }

        protected Dictionary<int, IList<Rectangle>> HorizontalLayerBounds
        {
            get
            {
                if (_horizontalLayerBounds == null)
                {
                    // Keys 0 to 3 stand for Normal, Hover, Pressed and Disabled, the same indexes
                    // DrawColorStyle uses as layerBoundsIndex. The dictionary is created lazily,
                    // so reading this property after ClearLayerBounds rebuilds it with empty
                    // lists.
                    _horizontalLayerBounds = new Dictionary<int, IList<Rectangle>>(4);
                    _horizontalLayerBounds.Add(0, new List<Rectangle>());
                    _horizontalLayerBounds.Add(1, new List<Rectangle>());
                    _horizontalLayerBounds.Add(2, new List<Rectangle>());
                    _horizontalLayerBounds.Add(3, new List<Rectangle>());
                }

                return _horizontalLayerBounds;
            }
        }

        protected Dictionary<int, IList<Rectangle>> VerticalLayerBounds
        {
            get
            {
                if (_verticalLayerBounds == null)
                {
                    // Same four state keys as the horizontal bounds, rebuilt lazily in the same
                    // way. CalcLayerBounds fills both.
                    _verticalLayerBounds = new Dictionary<int, IList<Rectangle>>(4);
                    _verticalLayerBounds.Add(0, new List<Rectangle>());
                    _verticalLayerBounds.Add(1, new List<Rectangle>());
                    _verticalLayerBounds.Add(2, new List<Rectangle>());
                    _verticalLayerBounds.Add(3, new List<Rectangle>());
                }

                return _verticalLayerBounds;
            }
        }

        #endregion

        #region properties

        #region ControlState

        /// <summary>
        /// The setter invalidates only on a real change. The fade paths in OnMouseEnter and
        /// OnMouseLeave write _controlState directly so that no ordinary repaint competes with the
        /// fade.
        /// </summary>
        protected ControlState ControlState
        {
            get
            {
                return _controlState;
            }
            set
            {
                if (_controlState != value)
                {
                    _controlState = value;

                    this.Invalidate();
                }
            }
        }
        #endregion

        #endregion

        protected override void OnResize(EventArgs e)
        {
            // Layer bounds and fade snapshots both depend on the client size, so both are rebuilt
            // before the base handler runs. ResizeRedraw, set in Init, makes the base invalidate,
            // and the next paint then uses the new bounds.
            CalcLayerBounds();
            CreateFadeBitmap();
            base.OnResize(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Win32.Helper.SetRedraw(this.Handle, false);
            base.OnMouseEnter(e);
            Win32.Helper.SetRedraw(this.Handle, true);

            // With fading, the state changes silently. CreateFadeBitmap renders fixed Normal and
            // Hover snapshots, and Fade(In) drives the Update events that blend them. When the
            // fade completes, FadeManagerCompleted invalidates and OnPaint draws Hover from
            // _controlState.
            if (_useFade)
            {
                _controlState = ControlState.Hover;
                CreateFadeBitmap();
                FadeManager.Fade(FadeType.In);
            }
            else
            {
                // Without fading, the property setter switches to Hover and invalidates in one
                // step.
                this.ControlState = ControlState.Hover;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button presses the face. Other buttons leave the state as it is.
            if (e.Button == MouseButtons.Left)
            {
                // The fade is cancelled before switching to Pressed because FadeManagerUpdate
                // paints blended frames straight onto the control, outside OnPaint.
                FadeManager.Cancel();
                this.ControlState = ControlState.Pressed;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // The state returns to Hover only when the release lands inside the client area while
            // Pressed. A release outside changes nothing here, and OnMouseLeave is what sets
            // Normal.
            if (this.ClientRectangle.Contains(e.Location) && _controlState == ControlState.Pressed)
            {
                this.ControlState = ControlState.Hover;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Win32.Helper.SetRedraw(this.Handle, false);
            base.OnMouseLeave(e);
            Win32.Helper.SetRedraw(this.Handle, true);

            if (_useFade)
            {
                // This mirrors OnMouseEnter: the state is set to Normal without invalidating,
                // fresh snapshots are rendered, and Fade(Out) runs. Completion invalidates, so the
                // settled face is painted by OnPaint.
                _controlState = ControlState.Normal;
                CreateFadeBitmap();
                FadeManager.Fade(FadeType.Out);
            }
            else
            {
                this.ControlState = ControlState.Normal;
            }
        }

        /// <summary>
        /// OnPaint draws the whole face and does not call the base, so the base Button face is
        /// never drawn. It runs after every background pass, Mono's ButtonBase pass included.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            Rectangle rect = this.ClientRectangle;
            // The face is drawn from the _controlState field, so a paint during a fade already
            // shows the target state.
            DrawButton(g, rect, _controlState);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // With SupportsTransparentBackColor and a transparent BackColor, the base paints the
            // parent's background here, so the rounded corners show what lies behind the button.
            base.OnPaintBackground(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The fade manager exists only if FadeManager was read, hence the null check. Both
                // layer dictionaries are emptied and dropped.
                if (_fadeManager != null)
                {
                    _fadeManager.Dispose();
                }

                if (_horizontalLayerBounds != null)
                {
                    _horizontalLayerBounds.Clear();
                    _horizontalLayerBounds = null;
                }

                if (_verticalLayerBounds != null)
                {
                    _verticalLayerBounds.Clear();
                    _verticalLayerBounds = null;
                }

                // The handlers are removed from the current _style, which is where the Style
                // setter moves them. Without this, the static style would keep the disposed button
                // alive and keep calling its handlers.
                _style.StyleChanged -= new EventHandler(Style_StyleChanged);
                _style.ColorChanged -= new EventHandler(Style_ColorChanged);
            }
            base.Dispose(disposing);
        }

        #region private method

        private void DrawButton(Graphics g, Rectangle rect, ControlState controlState)
        {
            // Drawing happens inside a SmoothingModeGraphics scope over g, which is disposed once
            // the theme branch returns. Only the Color and BackImage themes draw anything; any
            // other ThemeStyle value leaves the face unpainted apart from the background.
            using (SmoothingModeGraphics smg = new SmoothingModeGraphics(g))
            {
                switch (_style.ThemeStyle)
                {
                    case ThemeStyle.Color:
                        DrawColorStyle(g, rect, controlState);
                        break;
                    case ThemeStyle.BackImage:
                        DrawImageStyle(g, rect, controlState);
                        break;
                }
            }
        }

        private void DrawColorStyle(Graphics g, Rectangle rect, ControlState controlState)
        {
            // Any exception while drawing is swallowed, leaving whatever was drawn before it.
            try
            {
                ColorBackgroundElement element;
                int layerBoundsIndex;
                // A disabled button always uses the Disabled element and index 3, whatever the
                // mouse state. An enabled one maps Hover to 1, Pressed to 2 and anything else to
                // 0, matching the keys filled by CalcLayerBounds.
                if (this.Enabled)
                {
                    switch (controlState)
                    {
                        case ControlState.Hover:
                            element = _style.ColorBack.Hover;
                            layerBoundsIndex = 1;
                            break;
                        case ControlState.Pressed:
                            element = _style.ColorBack.Pressed;
                            layerBoundsIndex = 2;
                            break;
                        default:
                            element = _style.ColorBack.Normal;
                            layerBoundsIndex = 0;
                            break;
                    }
                }
                else
                {
                    element = _style.ColorBack.Disabled;
                    layerBoundsIndex = 3;
                }

                // The background is drawn with the layer rectangles precomputed for this state and
                // client size, so paint does no layer layout.
                DrawHelper.DrawColorBackgroundElement(g,
                     rect,
                     _roundStyle,
                     _radius,
                     element,
                     _horizontalLayerBounds[layerBoundsIndex],
                     _verticalLayerBounds[layerBoundsIndex]);

                // Content is drawn after the background and before the border, so the border lies
                // over the edges of any image or text that reach them.
                DrawTextAndImage(g);

                // GDI+ strokes a rectangle of width w from x to x + w, so shrinking by one keeps
                // the border inside the client area. A 75 by 26 client area gives a 74 by 25
                // border outline.
                rect.Width -= 1;
                rect.Height -= 1;

                DrawHelper.DrawBorder(g, rect, _roundStyle, _radius, element.BorderColor, element.InnerBorderColor, element.DrawInnerBorder);

                // The ring appears only in the Normal state, for the default button or a focused
                // one with DrawFocus on. Inflate(-1, -1) moves it one pixel inside the border, for
                // example from 0,0,74,25 to 1,1,72,23. It is drawn with a 2-pixel semi-transparent
                // pen of alpha 180.
                if ((this.IsDefault || (this.Focused && _drawFocus)) && controlState == ControlState.Normal)
                {
                    rect.Inflate(-1, -1);
                    using (GraphicsPath path = GraphicsPathHelper.CreatePath(rect, _radius, _roundStyle, true))
                    {
                        using (Pen pen = new Pen(Color.FromArgb(180, 228, 255, 151), 2))
                        {
                            g.DrawPath(pen, path);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void DrawTextAndImage(Graphics g)
        {
            Rectangle imageRect;
            Rectangle textRect;
            // CalcRects returns both rectangles, empty or of zero size when there is nothing to
            // place.
            CalcRects(out imageRect, out textRect);

            if (this.Image != null)
            {
                if (imageRect.Width != 0 && imageRect.Height != 0)
                {
                    // The source rectangle has the same size as the destination, so the image is
                    // cropped rather than scaled. An 80-pixel-wide image on a 75-pixel button gets
                    // a 69-pixel-wide rect and shows only its left 69 columns.
                    g.DrawImage(this.Image, imageRect, 0, 0, imageRect.Width, imageRect.Height, GraphicsUnit.Pixel);
                }
            }

            if (this.Text.Length > 0)
            {
                // TextAlign positions the text inside textRect, while textRect itself comes from
                // ImageAlign in CalcRects. UseMnemonic and the style's text element control how
                // the string is rendered.
                DrawHelper.DrawTextElement(g,
                     textRect,
                     this.Text,
                     this.Font,
                     this.TextAlign,
                     this.UseMnemonic,
                     _style.Text);
            }
        }

        /// <summary>
        /// The image theme picks one frame of the style's bitmap strip by state, draws it
        /// nine-sliced, then draws the content. It draws no border and no focus ring; focus shows
        /// as the Focused frame, used only in the Normal state.
        /// </summary>
        private void DrawImageStyle(Graphics g, Rectangle rect, ControlState controlState)
        {
            ImageBackgroundElement element = _style.ImageBack;
            Image image = element.Bitmap.Bitmap;
            int index;

            if (this.Enabled)
            {
                switch (controlState)
                {
                    case ControlState.Hover:
                        index = element.BitmapInfo.StateIndex.Hover;
                        break;
                    case ControlState.Pressed:
                        index = element.BitmapInfo.StateIndex.Pressed;
                        break;
                    default:
                        if (this.IsDefault || (this.Focused && _drawFocus))
                        {
                            index = element.BitmapInfo.StateIndex.Focused;
                        }
                        else
                        {
                            index = element.BitmapInfo.StateIndex.Normal;
                        }
                        break;
                }
            }
            else
            {
                index = element.BitmapInfo.StateIndex.Disabled;
            }

            DrawPartImage(g, image, rect, element.BitmapInfo, index);

            DrawTextAndImage(g);
        }

        /// <summary>
        /// Example: a 300-pixel-wide strip with info.Count 5 gives maxWidth 60, and index 2 gives
        /// sourceBeginX 120. With padding 5 on every side, the 50-pixel-wide source centre is
        /// stretched into the 65-pixel-wide destination centre of a 75 by 26 button.
        /// </summary>
        private void DrawPartImage(Graphics g, Image image, Rectangle rect, BitmapInfo info, int index)
        {
            // The strip holds info.Count equal-width frames side by side, one frame per state.
            int maxWidth = image.Width / info.Count;
            int sourceBeginX = index * maxWidth;

            // Source grid columns start at sourceBeginX, sourceBeginX + Left and sourceBeginX +
            // maxWidth - Right. Rows start at 0, Top and image.Height - Bottom, so each frame uses
            // the full strip height.
            Rectangle[] sourceRectArr = new Rectangle[9];
            //top row:
            sourceRectArr[0] = new Rectangle(sourceBeginX, 0, info.Padding.Left, info.Padding.Top);
            sourceRectArr[1] = new Rectangle(sourceBeginX + info.Padding.Left, 0, maxWidth - info.Padding.Horizontal, info.Padding.Top);
            sourceRectArr[2] = new Rectangle(sourceBeginX + maxWidth - info.Padding.Right, 0, info.Padding.Right, info.Padding.Top);
            //middle row:
            sourceRectArr[3] = new Rectangle(sourceBeginX, info.Padding.Top, info.Padding.Left, image.Height - info.Padding.Vertical);
            sourceRectArr[4] = new Rectangle(sourceBeginX + info.Padding.Left, info.Padding.Top, maxWidth - info.Padding.Horizontal, image.Height - info.Padding.Vertical);
            sourceRectArr[5] = new Rectangle(sourceBeginX + maxWidth - info.Padding.Right, info.Padding.Top, info.Padding.Right, image.Height - info.Padding.Vertical);
            //bottom row:
            sourceRectArr[6] = new Rectangle(sourceBeginX, image.Height - info.Padding.Bottom, info.Padding.Left, info.Padding.Bottom);
            sourceRectArr[7] = new Rectangle(sourceBeginX + info.Padding.Left, image.Height - info.Padding.Bottom, maxWidth - info.Padding.Horizontal, info.Padding.Bottom);
            sourceRectArr[8] = new Rectangle(sourceBeginX + maxWidth - info.Padding.Right, image.Height - info.Padding.Bottom, info.Padding.Right, info.Padding.Bottom);

            // The destination grid has the same layout against rect. The corners keep their
            // padding size, the edges stretch along one axis and the centre stretches along both.
            Rectangle[] destRectArr = new Rectangle[9];
            //top row:
            //top left
            destRectArr[0] = new Rectangle(rect.X, rect.Y, info.Padding.Left, info.Padding.Top);
            //top center
            destRectArr[1] = new Rectangle(rect.X + info.Padding.Left, rect.Y, rect.Width - info.Padding.Horizontal, info.Padding.Top);
            //top right
            destRectArr[2] = new Rectangle(rect.Right - info.Padding.Right, rect.Y, info.Padding.Right, info.Padding.Top);
            //middle row:
            //left
            destRectArr[3] = new Rectangle(rect.X, rect.Y + info.Padding.Top, info.Padding.Left, rect.Height - info.Padding.Vertical);
            //center
            destRectArr[4] = new Rectangle(rect.X + info.Padding.Left, rect.Y + info.Padding.Top, rect.Width - info.Padding.Horizontal, rect.Height - info.Padding.Vertical);
            //right
            destRectArr[5] = new Rectangle(rect.Right - info.Padding.Right, rect.Y + info.Padding.Top, info.Padding.Right, rect.Height - info.Padding.Vertical);
            //bottom row:
            //bottom left
            destRectArr[6] = new Rectangle(rect.X, rect.Bottom - info.Padding.Bottom, info.Padding.Left, info.Padding.Bottom);
            //bottom center
            destRectArr[7] = new Rectangle(rect.X + info.Padding.Left, rect.Bottom - info.Padding.Bottom, rect.Width - info.Padding.Horizontal, info.Padding.Bottom);
            //bottom right
            destRectArr[8] = new Rectangle(rect.Right - info.Padding.Right, rect.Bottom - info.Padding.Bottom, info.Padding.Right, info.Padding.Bottom);

            for (int i = 0; i < 9; i++)
            {
                // Each source piece is scaled into its destination piece. A corner is copied 1:1
                // because its source and destination sizes match.
                g.DrawImage(image, destRectArr[i], sourceRectArr[i], GraphicsUnit.Pixel);
            }
        }

        private void Init()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer routes all drawing
            // through OnPaintBackground and OnPaint into a back buffer. ResizeRedraw repaints on
            // resize. SupportsTransparentBackColor must be set before the transparent BackColor
            // below, because Control rejects a transparent back colour without it.
            SetStyle(ControlStyles.UserPaint
                   | ControlStyles.ResizeRedraw
                   | ControlStyles.SupportsTransparentBackColor
                   | ControlStyles.AllPaintingInWmPaint
                   | ControlStyles.OptimizedDoubleBuffer, true);

            // With Opaque off, OnPaintBackground runs and the parent shows through the transparent
            // corners.
            SetStyle(ControlStyles.Opaque, false);

            base.BackColor = Color.Transparent;

            // Handlers are attached to the shared static style and detached in Dispose, so the
            // style keeps a reference to every button until it is disposed.
            _style.StyleChanged += new EventHandler(Style_StyleChanged);
            // The fields _useFade, _frameCount and _fadeInterval are not read from the style here.
            // They keep their initial values until a StyleChanged event copies the style's values.
            _style.ColorChanged += new EventHandler(Style_ColorChanged);

            // The bounds are computed for the default size so the first paint finds filled lists.
            // OnResize recomputes them when the size changes.
            CalcLayerBounds();
        }

        #region fade

        private void FadeManagerCompleted(object sender, EventArgs e)
        {
            // The last blended frame was drawn outside OnPaint. Invalidating lets OnPaint replace
            // it with the settled face for _controlState.
            this.Invalidate();
        }

        private void FadeManagerUpdate(object sender, EventArgs e)
        {
            // Frames are skipped while there is no handle or the control is hidden, because
            // CreateGraphics needs a live window.
            if (this.IsHandleCreated && this.Visible)
            {
                Rectangle rect = this.ClientRectangle;

                using (Graphics graph = this.CreateGraphics())
                {
                    using (BufferedGraphics bg = BufferedGraphicsManager.Current.Allocate(graph, rect))
                    {
                        // The normal snapshot is the base layer, and the hover snapshot goes over
                        // it with opacity CurrentFrame / FrameCount; frame 3 of 10 gives 0.3. The
                        // float cast avoids integer division, which would give 0 until the last
                        // frame. BufferedGraphics composes both layers off-screen and Render shows
                        // them in one step.
                        bg.Graphics.DrawImageUnscaled(_fadeManager.NormalBitmap, 0, 0);
                        DrawHelper.DrawAlphaImage(bg.Graphics, rect, _fadeManager.HoverBitmap, (float)_fadeManager.CurrentFrame / _fadeManager.FrameCount);
                        bg.Render();
                    }
                }
            }
        }

        protected virtual void CreateFadeBitmap()
        {
            IFadeManager fadeManager = FadeManager;
            // The flag is cleared first, so when fading is off or a side is zero the manager sees
            // that no snapshots are available. It is set again only after both bitmaps are fully
            // drawn.
            fadeManager.IsCreateFadeBitmap = false;
            if (_useFade && this.Width > 0 && this.Height > 0)
            {
                // Both bitmaps have the control's current size, so they go stale on resize and are
                // rebuilt in OnResize. A zero width or height, which the Bitmap constructor
                // refuses, leaves them unavailable. Previous bitmaps are replaced without being
                // disposed here.
                fadeManager.NormalBitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(fadeManager.NormalBitmap))
                {
                    // Each snapshot gets the base background and then the face in an explicit
                    // state, so the snapshots do not depend on _controlState. The caller has
                    // already set _controlState to the target state.
                    base.OnPaintBackground(new PaintEventArgs(g, ClientRectangle));
                    this.DrawButton(g, ClientRectangle, ControlState.Normal);
                }

                fadeManager.HoverBitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(fadeManager.HoverBitmap))
                {
                    base.OnPaintBackground(new PaintEventArgs(g, ClientRectangle));
                    this.DrawButton(g, ClientRectangle, ControlState.Hover);
                }
                fadeManager.IsCreateFadeBitmap = true;
            }
        }

        #endregion

        #region event handler

        private void Style_ColorChanged(object sender, EventArgs e)
        {
            // Refresh repaints at once. A colour change reuses the existing layer bounds.
            this.Refresh();
        }

        private void Style_StyleChanged(object sender, EventArgs e)
        {
            // The fade settings are copied from the style, and the layer bounds are recomputed
            // because the style's layers or theme may have changed.
            _useFade = _style.UseFade;
            _fadeInterval = _style.FadeInterval;
            _frameCount = _style.FrameCount;

            CalcLayerBounds();
            this.Refresh();
        }

        #endregion

        private void CalcLayerBounds()
        {
            // For every theme but Images, each of the four state lists is emptied and refilled
            // from the matching ColorBack element for the current client rectangle. Going through
            // the properties rebuilds the dictionaries if ClearLayerBounds had dropped them. The
            // Images theme drops both dictionaries instead.
            if (_style.ThemeStyle != ThemeStyle.Images)
            {
                foreach (IList<Rectangle> items in HorizontalLayerBounds.Values)
                {
                    items.Clear();
                }

                foreach (IList<Rectangle> items in VerticalLayerBounds.Values)
                {
                    items.Clear();
                }

                ButtonExColorBackgroundElement element = _style.ColorBack;
                Rectangle rect = this.ClientRectangle;

                LayerHelper.CalcHorizontalLayerBounds(rect, element.Normal.HorizontalLayers, HorizontalLayerBounds[0]);
                LayerHelper.CalcHorizontalLayerBounds(rect, element.Hover.HorizontalLayers, HorizontalLayerBounds[1]);
                LayerHelper.CalcHorizontalLayerBounds(rect, element.Pressed.HorizontalLayers, HorizontalLayerBounds[2]);
                LayerHelper.CalcHorizontalLayerBounds(rect, element.Disabled.HorizontalLayers, HorizontalLayerBounds[3]);

                LayerHelper.CalcVerticalLayerBounds(rect, element.Normal.VerticalLayers, VerticalLayerBounds[0]);
                LayerHelper.CalcVerticalLayerBounds(rect, element.Hover.VerticalLayers, VerticalLayerBounds[1]);
                LayerHelper.CalcVerticalLayerBounds(rect, element.Pressed.VerticalLayers, VerticalLayerBounds[2]);
                LayerHelper.CalcVerticalLayerBounds(rect, element.Disabled.VerticalLayers, VerticalLayerBounds[3]);
            }
            else
            {
                ClearLayerBounds();
            }
        }

        private void ClearLayerBounds()
        {
            // Dropping the dictionaries frees their lists. The lazy properties recreate them on
            // the next CalcLayerBounds.
            if (_horizontalLayerBounds != null)
            {
                _horizontalLayerBounds.Clear();
                _horizontalLayerBounds = null;
            }

            if (_verticalLayerBounds != null)
            {
                _verticalLayerBounds.Clear();
                _verticalLayerBounds = null;
            }
        }

        private void CalcRects(out Rectangle imageRect, out Rectangle textRect)
        {
            imageRect = Rectangle.Empty;
            textRect = Rectangle.Empty;
            bool hasImage = this.Image != null;
            bool hasText = this.Text.Length != 0;

            // With no image and no text, both rectangles stay empty. DrawTextAndImage then draws
            // nothing.
            if (!hasImage && !hasText) return;

            // Text placement follows ImageAlign, not TextAlign. TextAlign only aligns the text
            // inside the rectangle chosen here. All nine ContentAlignment values fall into one of
            // the four groups below.
            switch (this.ImageAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    if (hasImage)
                    {
                        // For top alignment, Left, Center and Right behave alike: the image sits 3
                        // px from the top and is centred horizontally when it fits. With a 75 by
                        // 26 button and a 16 by 16 image, 75 > 22 gives X = 29 and width 16, and
                        // 26 > 22 gives height 16.
                        imageRect.Y = ButtonEx.Space;
                        if (this.Width > this.Image.Width + ButtonEx.Space * 2)
                        {
                            imageRect.X = (this.Width - this.Image.Width) / 2;
                            imageRect.Width = this.Image.Width;
                        }
                        else
                        {
                            imageRect.X = ButtonEx.Space;
                            imageRect.Width = this.Width - ButtonEx.Space * 2;
                        }
                        if (this.Height > this.Image.Height + ButtonEx.Space * 2)
                        {
                            imageRect.Height = this.Image.Height;
                        }
                        else
                        {
                            imageRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }

                    if (hasText)
                    {
                        if (hasImage)
                        {
                            textRect.X = ButtonEx.Space;
                            // The text goes below the image. In the example the image bottom is
                            // 19, so text Y is 22 and height is 26 - 19 - 6 = 1.
                            textRect.Y = imageRect.Bottom + ButtonEx.Space;

                            textRect.Width = this.Width - ButtonEx.Space * 2;
                            textRect.Height = this.Height - imageRect.Bottom - ButtonEx.Space * 2;
                        }
                        else
                        {
                            textRect.X = ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            textRect.Width = this.Width - ButtonEx.Space * 2;
                            textRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }

                    break;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                    if (hasImage)
                    {
                        // MiddleLeft and MiddleCenter both place the image 3 px from the left,
                        // centred vertically when it fits. With a 75 by 26 button and a 16 by 16
                        // image, the image rect is X 3, Y 5, width 16, height 16.
                        imageRect.X = ButtonEx.Space;
                        if (this.Width > this.Image.Width + ButtonEx.Space * 2)
                        {
                            imageRect.Width = this.Image.Width;
                        }
                        else
                        {
                            imageRect.Width = this.Width - ButtonEx.Space * 2;
                        }
                        if (this.Height > this.Image.Height + ButtonEx.Space * 2)
                        {
                            imageRect.Y = (this.Height - this.Image.Height) / 2;
                            imageRect.Height = this.Image.Height;
                        }
                        else
                        {
                            imageRect.Y = ButtonEx.Space;
                            imageRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }

                    if (hasText)
                    {
                        if (hasImage)
                        {
                            // The text takes the remaining width to the right of the image. In the
                            // example it starts at X 22 with width 75 - 19 - 6 = 50 and height 20.
                            textRect.X = imageRect.Right + ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            textRect.Width = this.Width - imageRect.Right - ButtonEx.Space * 2;
                            textRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                        else
                        {
                            textRect.X = ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            textRect.Width = this.Width - ButtonEx.Space * 2;
                            textRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }
                    break;

                case ContentAlignment.MiddleRight:
                    if (hasImage)
                    {
                        // X is set from the full image width before the width is clamped, and set
                        // again to the left margin when it is. The image is kept 3 px from the
                        // right edge.
                        imageRect.X = this.Width - this.Image.Width - ButtonEx.Space;
                        if (this.Width > this.Image.Width + ButtonEx.Space * 2)
                        {
                            imageRect.Width = this.Image.Width;
                        }
                        else
                        {
                            imageRect.X = ButtonEx.Space;
                            imageRect.Width = this.Width - ButtonEx.Space * 2;
                        }
                        if (this.Height > this.Image.Height + ButtonEx.Space * 2)
                        {
                            imageRect.Y = (this.Height - this.Image.Height) / 2;
                            imageRect.Height = this.Image.Height;
                        }
                        else
                        {
                            imageRect.Y = ButtonEx.Space;
                            imageRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }

                    if (hasText)
                    {
                        if (hasImage)
                        {
                            textRect.X = ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            // The text ends 3 px short of the image. With a 75-wide button and a
                            // 16-wide image, the image X is 56, so the text runs from 3 with width
                            // 50 and ends at 53.
                            textRect.Width = imageRect.X - ButtonEx.Space * 2;
                            textRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                        else
                        {
                            textRect.X = ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            textRect.Width = this.Width - ButtonEx.Space * 2;
                            textRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }
                    break;


                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    if (hasImage)
                    {
                        // For bottom alignment the image is centred horizontally and sits 3 px
                        // from the bottom. With height 40 and a 16-high image, Y = 40 - 16 - 3 =
                        // 21.
                        if (this.Width > this.Image.Width + ButtonEx.Space * 2)
                        {
                            imageRect.X = (this.Width - this.Image.Width) / 2;
                            imageRect.Width = this.Image.Width;
                        }
                        else
                        {
                            imageRect.X = ButtonEx.Space;
                            imageRect.Width = this.Width - ButtonEx.Space * 2;
                        }
                        if (this.Height > this.Image.Height + ButtonEx.Space * 2)
                        {
                            imageRect.Y = this.Height - this.Image.Height - ButtonEx.Space;
                            imageRect.Height = this.Image.Height;
                        }
                        else
                        {
                            imageRect.Y = ButtonEx.Space;
                            imageRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }

                    if (hasText)
                    {
                        if (hasImage)
                        {
                            textRect.X = ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            textRect.Width = this.Width - ButtonEx.Space * 2;
                            // The text sits above the image. In the example it runs from Y 3 with
                            // height 18, ending at the image's top edge, 21.
                            textRect.Height = imageRect.Top - ButtonEx.Space;
                        }
                        else
                        {
                            textRect.X = ButtonEx.Space;
                            textRect.Y = ButtonEx.Space;

                            textRect.Width = this.Width - ButtonEx.Space * 2;
                            textRect.Height = this.Height - ButtonEx.Space * 2;
                        }
                    }
                    break;
            }

            // Narrow or short buttons can drive the text and image sizes negative, so they are
            // floored at zero and that part is then not drawn.
            if (textRect.Width < 0) textRect.Width = 0;
            if (textRect.Height < 0) textRect.Height = 0;
            if (imageRect.Width < 0) imageRect.Width = 0;
            if (imageRect.Height < 0) imageRect.Height = 0;
        }

        #endregion

        #region ISupportFadeControl 成员

        /// <summary>
        /// These explicit interface members forward to the protected properties, so the fade
        /// manager and derived classes see the same values and the same manager instance.
        /// </summary>
        bool ISupportFadeControl.UseFade
        {
            get
            {
                return UseFade;
            }
            set
            {
                UseFade = value;
            }
        }

        int ISupportFadeControl.FrameCount
        {
            get
            {
                return FrameCount;
            }
            set
            {
                FrameCount = value;
            }
        }

        int ISupportFadeControl.FadeInterval
        {
            get
            {
                return FadeInterval;
            }
            set
            {
                FadeInterval = value;
            }
        }

        IFadeManager ISupportFadeControl.FadeManager
        {
            get
            {
                return FadeManager;
            }
        }

        Control ISupportFadeControl.Owner
        {
            get { return this; }
        }

        void ISupportFadeControl.CreateFadeBitmap()
        {
            CreateFadeBitmap();
        }

        protected bool UseFade
        {
            get
            {
                return _useFade;
            }
            set
            {
                _useFade = value;
            }
        }

        protected int FrameCount
        {
            get
            {
                return _frameCount;
            }
            set
            {
                _frameCount = value;
                // The new count goes to both the field and the manager, and reading FadeManager
                // here creates the manager if needed.
                FadeManager.FrameCount = value;
            }
        }

        protected int FadeInterval
        {
            get
            {
                return _fadeInterval;
            }
            set
            {
                _fadeInterval = value;
                // As with FrameCount, the manager receives the new interval along with the field.
                FadeManager.Interval = value;
            }
        }

        protected virtual IFadeManager FadeManager
        {
            get
            {
                // The manager is created on first use with this control as owner, and its Update
                // and Completed events are hooked once at that point. The property is virtual, so
                // a derived class can return another IFadeManager.
                if (_fadeManager == null)
                {
                    _fadeManager = new DefaultFadeManager(this);
                    _fadeManager.Update += FadeManagerUpdate;
                    _fadeManager.Completed += FadeManagerCompleted;
                }
                return _fadeManager;
            }
        }

        private RoundStyle _roundStyle = RoundStyle.All;
        /// <summary>
        /// Matches the DefaultValue(6) on Radius and is already above the floor of 4 that the
        /// setter enforces.
        /// </summary>
        private int _radius = 6;
        private bool _drawFocus = true;
        private IFadeManager _fadeManager;
        private ControlState _controlState;
        private Dictionary<int, IList<Rectangle>> _horizontalLayerBounds;
        private Dictionary<int, IList<Rectangle>> _verticalLayerBounds;

        /// <summary>
        /// These fade defaults hold until Style_StyleChanged copies the style's settings into them.
        /// </summary>
        private bool _useFade = true;
        private int _frameCount = 10;
        private int _fadeInterval = 30;
        #endregion
    }
}
