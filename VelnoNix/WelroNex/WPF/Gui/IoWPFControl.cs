/*
 * Draws a button-like WPF control entirely in OnRender: background, an animated hover overlay, an
 * optional image and sub-image, one line of trimmed text with an optional search highlight,
 * disabled dimming and a border. A mouse press captures the mouse. Releasing the left button
 * inside the bounds runs the bound command and then raises Click. Moving more than 3 pixels while
 * pressed, with Dragable on and DragData set, starts a drag instead. Brushes come from virtual
 * Create* methods and are rebuilt whenever the static IoWPFPreferences.ColorsChanged event fires.
 * The paint steps share state: DrawImage sets imageSize, which TextPosition and the next render's
 * width limit read.
 */
namespace WelroNex.WPF.Gui
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;
    using WelroNex.WPF.Gfx;
    using WelroNex.WPF.Gui.Global;
    using WelroNex.WPF.Gui.LowLevelMouseEvents;
    using WelroNex.WPF.Resources;

    /// <summary>
    /// Click is the default event shown by designers. Command, CommandParameter and CommandTarget
    /// are dependency properties, so they can be bound.
    /// </summary>
    [DefaultEvent("Click")]
    public class IoWPFControl : System.Windows.Controls.UserControl, IStringHighlightable, IDisposable, ICommandSource
    {
        /// <summary>
        /// Does nothing while KeepAlive is set. It sets isDisposing first, so a second call returns
        /// at once. Detaching from the static ColorsChanged event matters most: the static event
        /// holds a reference to the control, so an attached control stays reachable and keeps
        /// rebuilding its brushes on every color change.
        /// </summary>
        public virtual void Dispose()
        {
            if (isDisposing || keepAlive)
                return;
            isDisposing = true;
            IoWPFPreferences.ColorsChanged -= IoWPFPreferences_ColorsChanged;
            IsEnabledChanged -= IoWPFControl_IsEnabledChanged;
            // The running hover clock is removed so it stops animating brushHover, and its
            // Completed handler is detached so hoverClock_Completed cannot run after the brushes
            // below are nulled.
            if (hoverClock != null)
            {
				if (hoverClock.Controller != null)
					hoverClock.Controller.Remove();
                hoverClock.Completed -= hoverClock_Completed;
            }
            // brushHover is the one brush that setColors leaves unfrozen, because its Opacity is
            // animated; freezing it here stops any further change to it.
            if (brushHover.CanFreeze)
                brushHover.Freeze();
			else
				Console.WriteLine("FREEZE FAILED");
            if (Image != null)
                if (!Image.IsFrozen && Image.CanFreeze)
                    Image.Freeze();
            // Dropping these references lets the brushes, bitmaps and drag data be collected once
            // the control itself is unreachable.
            BitmapEffect = null;
            dragData = null;
            image = null;
            imageInverted = null;
            brushBkg = null;
            brushSelectedBkg = null;
            brushHover = null;
            brushBorder = null;
            brushBorderA = null;
            brushBorderFocused = null;
            brushBorderAFocused = null;
            brushGrayOut = null;
            brushFont = null;
            brushFontSelected = null;
            Background = null;
        }

        private const double marginOffset = 2d;
        public bool isDisposing;
        public object Tag1;
        public Brush brushBkg;
        public Brush brushSelectedBkg;
        public Brush brushHover;
        public Brush brushBorder;
        public Brush brushBorderA;
        public Brush brushBorderFocused;
        public Brush brushBorderAFocused;
        public Brush brushGrayOut;
        public Brush brushFont;
        public Brush brushFontSelected;
        /// <summary>
        /// When set, hovering repaints the control and fills it with the selected background, just
        /// as DrawBackground does for transparent controls.
        /// </summary>
        internal bool hoverAsSelected;
        /// <summary>
        /// Size of the drawn image, recomputed by DrawImage on each render and read by TextPosition
        /// and by OnRender's text width limit. It stays 0,0 until an image has been drawn.
        /// </summary>
        internal Point imageSize = new Point(0d, 0d);
        internal Point subImageSize = new Point(0d, 0d);
        /// <summary>
        /// mouseDown is true from a press until the release or a mouse leave; it shifts the image
        /// and text by one pixel and gates dragging. leftDown records that the press included the
        /// left button, which OnMouseUp requires before clicking.
        /// </summary>
        internal bool mouseDown;
        internal bool leftDown;
        internal double fontSize = 11;
        /// <summary>
        /// Rebuilt on every OnRender and read by TextPosition, so text positions are only valid
        /// during or after a render.
        /// </summary>
        internal FormattedText ft;
        public int Index;
        /// <summary>
        /// Shared by all instances and built the first time any control becomes Default.
        /// </summary>
        private static OuterGlowBitmapEffect defaultGlow;
        private bool drawHighlight;
        /// <summary>
        /// Durations in seconds of the hover fade: 0.075 s up to full opacity on enter and 0.2 s
        /// back to 0 on leave, whatever opacity the fade starts from.
        /// </summary>
        public double FadeInSpeed = 0.075;
        public double FadeOutSpeed = 0.200;
        public string GroupId = "unassigned";
        public string groupIdOrig = "";
        public double OriginalHeight = Double.NaN;
        private bool clickAble = true;
        private BitmapSource imageInverted;
        public bool keepAlive;
        private string foundHighlight;
        public bool selectable;
        public bool selected;
        private bool isDefault;
        public bool isModifyed;
        public bool isIgnoreLowLevelMouseEvents;
        private bool doNotGrayOut;
        private bool dragable;
        /// <summary>
        /// While this is null, OnMouseMove never starts a drag, even with Dragable set.
        /// </summary>
        private object dragData;
        private bool hideText;
        public bool hoverable = true;
        private bool transparentBackground;
        private bool renderImageInFontColor;
        private bool keepOriginalImageSize;
        private BitmapSource image;
        private BitmapSource subImage;
        private ImageDefinitions ioImageResources;
        private string text = "";
        private TextAlignment textAlignment = TextAlignment.Center;
        private VerticalAlignment textVerticalAlignment = VerticalAlignment.Center;
        private bool drawBorder = true;
        private bool roundCorners;
        /// <summary>
        /// mouseOld follows the pointer only while mouseDown is false, so during a press it holds
        /// the last point before the press; mouseLocation is the current point that is compared
        /// against it.
        /// </summary>
        private Point mouseOld = new Point(0, 0);
        private Point mouseLocation = new Point(0, 0);
        /// <summary>
        /// Kept so that the exact delegate subscribed to a command can be unsubscribed when Command
        /// changes.
        /// </summary>
        private EventHandler canExecuteChangedHandler;
        private double ratio = 1;
        private double imageOffset;
        /// <summary>
        /// The running hover fade, replaced on each mouse enter or leave.
        /// </summary>
        private AnimationClock hoverClock;
        private DoubleAnimation hoverAnimation;
        public double oldHeight;
        /// <summary>
        /// boundsBorder is the full control rectangle; boundsFill is that rectangle inset by one
        /// pixel when a border is drawn.
        /// </summary>
        private Rect boundsFill;
        private Rect boundsBorder;
        /// <summary>
        /// Scratch coordinates shared by TextPosition, DrawImage and OnMouseUp; each of them
        /// overwrites the values, so they carry nothing from one call to the next.
        /// </summary>
        private double x;
        private double y;
        private Rect HighlightBounds;
        private Point textPosition;

        /// <summary>
        /// setColors runs here, so overridden Create* methods in derived classes run before the
        /// derived constructor body and cannot rely on fields that the body sets.
        /// </summary>
        public IoWPFControl()
        {
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            RenderOptions.SetCachingHint(this, CachingHint.Unspecified);
            RenderOptions.SetCacheInvalidationThresholdMaximum(this, 0.0);
            RenderOptions.SetCacheInvalidationThresholdMinimum(this, 0.0);
            Focusable = true;
            IsTabStop = true;
            ClipToBounds = true;
            SnapsToDevicePixels = true;
            // Repaints when IsEnabled changes so that DrawEnabled can dim or restore the control;
            // CanExecuteChanged changes IsEnabled and reaches DrawEnabled through this handler.
            IsEnabledChanged += IoWPFControl_IsEnabledChanged;

            IoWPFPreferences.ColorsChanged += IoWPFPreferences_ColorsChanged;
            setColors();
        }

        public event RoutedEventHandler Click;

        public event RoutedEventHandler SelectionChanged;

        /// <summary>
        /// While true, Dispose returns at once and leaves handlers and brushes in place.
        /// </summary>
        [Category(" IO Interaction")]
        [DefaultValue(false)]
        public bool KeepAlive
        {
            get
            {
                return keepAlive;
            }

            set
            {
                keepAlive = value;
            }
        }

        /// <summary>
        /// Gets or sets a string to highlight in the text.
        /// </summary>
        [Browsable(false)]

        public string FoundHighlight
        {
            get
            {
                return foundHighlight;
            }

            // A null or empty value turns highlighting off; any other value makes DrawText paint
            // the highlight boxes on the next render.
            set
            {
                if (value == foundHighlight)
                    return;

                foundHighlight = value;
                if (!string.IsNullOrEmpty(foundHighlight))
                    drawHighlight = true;
                else
                    drawHighlight = false;

                InvalidateVisual();
            }
        }

        [DefaultValue(false)]
        [Category(" IO Interaction")]
        public bool Selectable
        {
            get
            {
                return selectable;
            }

            set
            {
                selectable = value;
            }
        }

        [DefaultValue(true)]
        [Category(" IO Interaction")]
        public bool ClickAble
        {
            get
            {
                return clickAble;
            }

            set
            {
                clickAble = value;
            }
        }

        [Category(" IO Interaction")]
        [DefaultValue(false)]

        public bool Selected
        {
            get
            {
                return selected;
            }

            // SelectionChanged fires only on a real change; setting the value already held is
            // silent.
            set
            {
                if (value == selected)
                    return;

                selected = value;

                OnSelectionChanged();
            }
        }

        [DefaultValue(false)]
        [Category(" IO Interaction")]
        public bool Default
        {
            get
            {
                return isDefault;
            }

            // The glow is created once, with the ColorSelected value current at that moment, and
            // reused by every default control, so later color changes do not alter it.
            set
            {
                if (value != isDefault)
                {
                    isDefault = value;

                    if (isDefault)
                    {
                        if (defaultGlow == null)
                        {
                            defaultGlow = new OuterGlowBitmapEffect();
                            defaultGlow.GlowColor = IoWPFPreferences.ColorSelected.Color;
                            defaultGlow.GlowSize = 5;
                        }

                        BitmapEffect = defaultGlow;
                    }
                    else
                    {
                        BitmapEffect = null;
                    }
                }

                InvalidateVisual();
            }
        }

        [DefaultValue(false)]
        [Category(" IO Interaction")]
        public bool IsModifyed
        {
            get
            {
                return isModifyed;
            }

            set
            {
                if (value == isModifyed)
                    return;

                isModifyed = value;
            }
        }

        [DefaultValue(false)]
        [Category(" IO Interaction")]
        public bool IsIgnoreLowLevelMouseEvents
        {
            get
            {
                return isIgnoreLowLevelMouseEvents;
            }

            set
            {
                if (value == isIgnoreLowLevelMouseEvents)
                    return;

                isIgnoreLowLevelMouseEvents = value;
            }
        }

        [Category(" IO Interaction")]
        [DefaultValue(false)]
        public bool DoNotGrayOut
        {
            get
            {
                return doNotGrayOut;
            }

            set
            {
                if (doNotGrayOut == value)
                    return;

                doNotGrayOut = value;
                InvalidateVisual();
            }
        }

        [Category(" IO Interaction")]
        [DefaultValue(false)]
        public bool Dragable
        {
            get
            {
                return dragable;
            }

            set
            {
                dragable = value;
            }
        }

        [Browsable(false)]
        [Category(" IO Interaction")]
        public object DragData
        {
            get
            {
                return dragData;
            }

            set
            {
                dragData = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(true)]
        [Category(" IO Design")]
        public bool HideText
        {
            get
            {
                return hideText;
            }

            set
            {
                if (hideText == value)
                    return;

                hideText = value;
                InvalidateVisual();
            }
        }

        [DefaultValue(true)]
        [Category(" IO Interaction")]
        public bool Hoverable
        {
            get
            {
                return hoverable;
            }

            set
            {
                hoverable = value;
            }
        }

        [DefaultValue(false)]
        [Category(" IO Interaction")]
        public bool InvokeParent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the background is transparent. If true, the item is only highlighted at mouse over.
        /// </summary>
        [Category(" IO Design")]
        [DefaultValue(false)]
        public bool TransparentBackground
        {
            get
            {
                return transparentBackground;
            }

            set
            {
                if (transparentBackground == value)
                    return;

                transparentBackground = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a image is rendered in font color.
        /// </summary>
        [Category(" IO Design")]
        [DefaultValue(false)]
        public bool RenderImageInFontColor
        {
            get
            {
                return renderImageInFontColor;
            }

            set
            {
                if (renderImageInFontColor == value)
                    return;

                renderImageInFontColor = value;
                InvalidateVisual();
            }
        }

        [DefaultValue(false)]
        [Category(" IO Design")]
        public bool KeepOriginalImageSize
        {
            get
            {
                return keepOriginalImageSize;
            }

            set
            {
                if (keepOriginalImageSize == value)
                    return;

                keepOriginalImageSize = value;
                InvalidateVisual();
            }
        }

        [Category(" IO Design")]
        [DefaultValue(null)]
        public BitmapSource Image
        {
            get
            {
                return image;
            }

            // Assigning the same reference is ignored. A bitmap that can be frozen is frozen and
            // becomes read-only; one that cannot be frozen is stored as it is.
            set
            {
                if (image == value)
                    return;

                image = value;
                if (image != null && image.CanFreeze && !image.IsFrozen)
                    image.Freeze();
                InvalidateVisual();
            }
        }

        [DefaultValue(null)]
        [Category(" IO Design")]
        public BitmapSource SubImage
        {
            get
            {
                return subImage;
            }

            set
            {
                if (subImage == value)
                    return;

                subImage = value;
                if (subImage != null && subImage.CanFreeze && !subImage.IsFrozen)
                    subImage.Freeze();
                InvalidateVisual();
            }
        }

        [DefaultValue(ImageDefinitions.NONE)]
        [Category(" IO Design")]
        public ImageDefinitions IoImageResources
        {
            get
            {
                return ioImageResources;
            }

            // Assigning NONE keeps the image that is already set. It does not clear it.
            set
            {
                // Any other value loads the bitmap through ImageLoader and passes it through the
                // Image setter, which freezes it and repaints.
                ioImageResources = value;
                if (value != ImageDefinitions.NONE)
                    Image = ImageLoader.GetBitmapImage(value);
            }
        }

        [Category(" IO Design")]
        [Bindable(false)]
        [Browsable(true)]
        [DefaultValue("")]
        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                if (text == value)
                    return;

                text = value;
                InvalidateVisual();
            }
        }

        [Category(" IO Design")]
        [DefaultValue(TextAlignment.Center)]
        [Bindable(false)]
        [Browsable(true)]
        public TextAlignment TextAlignment
        {
            get
            {
                return textAlignment;
            }

            set
            {
                if (textAlignment == value)
                    return;

                textAlignment = value;
                InvalidateVisual();
            }
        }

        [Bindable(false)]
        [Category(" IO Design")]
        [Browsable(true)]
        [DefaultValue(VerticalAlignment.Center)]
        public VerticalAlignment TextVerticalAlignment
        {
            get
            {
                return textVerticalAlignment;
            }

            set
            {
                if (textVerticalAlignment == value)
                    return;

                textVerticalAlignment = value;
                InvalidateVisual();
            }
        }

        [Category(" IO Design")]
        [DefaultValue(true)]

        public bool DrawBorder
        {
            get
            {
                return drawBorder;
            }

            set
            {
                if (drawBorder == value)
                    return;

                drawBorder = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the corners are drawn round.
        /// </summary>
        [Category(" IO Design")]
        public bool RoundCorners
        {
            get
            {
                return roundCorners;
            }

            set
            {
                if (roundCorners == value)
                    return;

                roundCorners = value;
                InvalidateVisual();
            }
        }

        [Browsable(true)]
        [Category(" IO Interaction")]
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(IoWPFControl),
                                        new PropertyMetadata(null));

        [Category(" IO Interaction")]
        [Browsable(true)]
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(IoWPFControl),
                                        new PropertyMetadata(null));

        [Browsable(true)]
        [Category(" IO Interaction")]
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// Changes run CommandChanged, which moves the CanExecuteChanged subscription from the old
        /// command to the new one.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(IoWPFControl),
                                        new PropertyMetadata(null, CommandChanged));

        /// <summary>
        /// Static callback required by PropertyMetadata; it forwards the old and new values to the
        /// instance that changed.
        /// </summary>
        private static void CommandChanged(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (IoWPFControl)d;
            ctrl.HookUpCommand((ICommand)e.OldValue, (ICommand)e.NewValue);
        }

        /// <summary>
        /// Removal has to happen before AddCommand, because AddCommand overwrites
        /// canExecuteChangedHandler, the only reference to the delegate subscribed to the old
        /// command.
        /// </summary>
        private void HookUpCommand(ICommand oldCommand, ICommand newCommand)
        {
            if (oldCommand != null)
            {
                RemoveCommand(oldCommand);
            }
            AddCommand(newCommand);
        }

        private void RemoveCommand(ICommand oldCommand)
        {
            oldCommand.CanExecuteChanged -= canExecuteChangedHandler;
        }

        void IoWPFControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// A fresh handler is stored even when newCommand is null, and in that case nothing is
        /// subscribed. The tooltip is rebuilt only for a RoutedUICommand; other commands leave
        /// ToolTip as it was.
        /// </summary>
        private void AddCommand(ICommand newCommand)
        {
            var handler = new EventHandler(CanExecuteChanged);
            this.canExecuteChangedHandler = handler;
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += canExecuteChangedHandler;
            }
            GenerateCommandToolTip(newCommand);
        }

        /// <summary>
        /// Joins the command text with its key gestures in parentheses. Example: Text "Copy" with
        /// one gesture whose DisplayString is "Ctrl+C" gives "Copy" + " " + " (" + "Ctrl+C" + ")",
        /// which is "Copy  (Ctrl+C)" with two spaces. With no key gestures the result is "Copy "
        /// with one trailing space. OfType&lt;KeyGesture&gt; skips gestures of other kinds.
        /// </summary>
        private void GenerateCommandToolTip(ICommand newCommand)
        {
            RoutedUICommand command = newCommand as RoutedUICommand;
            if (command == null)
            {
                return;
            }

            string tooltipKeyString = " ";
            if (command.InputGestures != null)
            {
                bool first = true;
                foreach (KeyGesture gesture in command.InputGestures.OfType<KeyGesture>())
                {
                    if (first)
                    {
                        first = false;
                        tooltipKeyString += " (";
                    }
                    else
                    {
                        tooltipKeyString += ", ";
                    }
                    tooltipKeyString += gesture.DisplayString;
                }
                if (!first)
                {
                    tooltipKeyString += ")";
                }
            }

            ToolTip = command.Text + tooltipKeyString;
        }

        /// <summary>
        /// Reads the current Command rather than the sender. Routed commands are checked against
        /// CommandTarget. The result sets IsEnabled, which in turn repaints through
        /// IoWPFControl_IsEnabledChanged.
        /// </summary>
        private void CanExecuteChanged(object sender, EventArgs e)
        {
            ICommand command = Command;
            if (command == null)
            {
                return;
            }

            RoutedCommand routed = command as RoutedCommand;
            if (routed != null)
            {
                IsEnabled = routed.CanExecute(CommandParameter, CommandTarget);
            }
            else
            {
                IsEnabled = command.CanExecute(CommandParameter);
            }
        }

        /// <summary>
        /// The Create* methods fill the brush fields that setColors then freezes without a null
        /// check. Overrides of CreateSelectedBkg, CreateBorder, CreateGrayOut and CreateFont must
        /// therefore leave a brush in every field they own.
        /// </summary>
        public virtual void CreateBkg()
        {
            VelnoNixStyles.CreateBkg(out brushBkg);
        }

        /// <summary>
        /// Creates the selected background.
        /// </summary>
        public virtual void CreateSelectedBkg()
        {
            VelnoNixStyles.CreateSelectedBkg(out brushSelectedBkg);
        }

        public virtual void CreateHover()
        {
            VelnoNixStyles.CreateHover(out brushHover);
        }

        /// <summary>
        /// Creates the border.
        /// </summary>
        public virtual void CreateBorder()
        {
            VelnoNixStyles.CreateBorder(out brushBorder, out brushBorderA, out brushBorderFocused, out brushBorderAFocused);
        }

        public virtual void CreateGrayOut()
        {
            VelnoNixStyles.CreateGrayOut(out brushGrayOut);
        }

        /// <summary>
        /// Creates the font.
        /// </summary>
        public virtual void CreateFont()
        {
            brushFont = IoWPFPreferences.ColorBaseFgr;
            brushFontSelected = IoWPFPreferences.ColorSelectedFgr;
        }

        /// <summary>
        /// Brush for unselected text and for RenderImageInFontColor in DrawImage; overriding it
        /// changes both without touching brushFont.
        /// </summary>
        public virtual Brush CreateBrushFont()
        {
            return brushFont;
        }

        /// <summary>
        /// Needs ft and, when an image is set, the imageSize from the current render, which is why
        /// DrawText calls it after DrawImage. Example: with height 24 and text 14 high, the
        /// centered y is 12 - 7 = 5. With width 100, text 40 wide and an 18-wide image (imageOffset
        /// 20), the centered x is 50 - 20 + 10 = 40, which moves the text right by half the image
        /// slot.
        /// </summary>
        internal virtual Point TextPosition()
        {
            imageOffset = 0;

            if (image != null)
                imageOffset = imageSize.X + 2;

            y = 0;
            x = 0;

            switch (textVerticalAlignment)
            {
                case VerticalAlignment.Bottom:
                    y = (ActualHeight - ft.Height) - 2;
                    break;
                case VerticalAlignment.Center:
                    y = (ActualHeight / 2) - (ft.Height / 2);
                    break;
                case VerticalAlignment.Stretch:
                    y = (ActualHeight / 2) - (ft.Height / 2);
                    break;
                case VerticalAlignment.Top:
                    y = 2;
                    break;
                default:
                    y = (ActualHeight / 2) - (ft.Height / 2);
                    break;
            }

            // When the text is centered but sits above or below the image, imageOffset is ignored
            // because the image is not beside the text. Justify places the text as Left does and
            // moves it 2 px lower. Right ignores the image.
            switch (textAlignment)
            {
                case TextAlignment.Center:
                    if (TextVerticalAlignment == System.Windows.VerticalAlignment.Bottom ||
                        TextVerticalAlignment == System.Windows.VerticalAlignment.Top)
                        x = (ActualWidth / 2) - (ft.Width / 2);
                    else
                        x = (ActualWidth / 2) - (ft.Width / 2) + (imageOffset / 2);
                    break;
                case TextAlignment.Justify:
                    x = imageOffset + 2;
                    y = y + 2;
                    break;
                case TextAlignment.Left:
                    x = imageOffset + 2;
                    break;
                case TextAlignment.Right:
                    x = (ActualWidth) - (ft.Width) - 2;
                    break;
                default:
                    x = (ActualWidth / 2) - (ft.Width / 2) + imageOffset;
                    break;
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Hook for derived classes to move the image; the base returns the point that DrawImage
        /// computed.
        /// </summary>
        protected virtual Point ImagePosition(double x, double y)
        {
            Point p = new Point(x, y);

            return p;
        }

        /// <summary>
        /// performs click.
        /// </summary>
        public void PerformClick()
        {
            OnClick();
        }

        /// <summary>
        /// The command executes before the Click handlers run. Click is raised with null event
        /// args, so handlers must not read them.
        /// </summary>
        public virtual void OnClick()
        {
            OnExcecuteCommand();

            if (Click != null)
            {
                Click(this, null);
            }
        }

        public virtual void OnExcecuteCommand()
        {
            ICommand command = Command;
            if (command == null)
            {
                return;
            }

            RoutedCommand routed = command as RoutedCommand;
            if (routed != null)
            {
                routed.Execute(CommandParameter, CommandTarget);
            }
            else
            {
                command.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// Repaints first so that the background and font brush reflect the new state, then raises
        /// SelectionChanged with null args.
        /// </summary>
        internal virtual void OnSelectionChanged()
        {
            InvalidateVisual();

            if (SelectionChanged != null)
            {
                SelectionChanged(this, null);
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            InvalidateVisual();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            InvalidateVisual();
        }

        /// <summary>
        /// Rebuilds every brush whenever the shared preference colors change.
        /// </summary>
        private void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        /// <summary>
        /// Sets the colors.
        /// </summary>
        private void setColors()
        {
            CreateBkg();
            CreateSelectedBkg();
            CreateHover();
            CreateBorder();
            CreateGrayOut();
            CreateFont();

            brushSelectedBkg.Freeze();
            brushBorder.Freeze();
            brushBorderA.Freeze();
            brushBorderFocused.Freeze();
            brushBorderAFocused.Freeze();
            brushGrayOut.Freeze();
            brushFont.Freeze();
            brushFontSelected.Freeze();

            InvalidateVisual();
        }

        /// <summary>
        /// Transparent and hover-as-selected controls repaint because DrawBackground and
        /// DrawTheBorder test IsMouseOver. The fade starts from the brush's current opacity, so
        /// entering during a fade-out continues from where that fade had reached.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (transparentBackground || hoverAsSelected)
                InvalidateVisual();

            // The fade-in uses FadeInSpeed.
            if (hoverable)
                applyHoverAnimation(brushHover.Opacity, 1, FadeInSpeed);
        }

        /// <summary>
        /// Clears the press state, so a press that leaves the control loses its pressed look, and a
        /// later OnMouseUp sees leftDown false and does not click.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            mouseDown = false;
            leftDown = false;

            if (transparentBackground || hoverAsSelected)
                InvalidateVisual();

            if (hoverable && brushHover != null)
                applyHoverAnimation(brushHover.Opacity, 0, FadeOutSpeed);
        }

        /// <summary>
        /// The from value is read before the old clock is removed, so it is the opacity currently
        /// animated. Only the newest clock drives the brush. The duration is fixed: leaving at
        /// opacity 0.5, halfway through a fade-in, still takes 0.2 s to reach 0.
        /// </summary>
        private void applyHoverAnimation(double from, double to, double speed)
        {
            if (hoverClock != null && hoverClock.Controller != null)
            {
                hoverClock.Controller.Remove();
                hoverClock.Completed -= hoverClock_Completed;
            }

            hoverAnimation = new DoubleAnimation(from, to, TimeSpan.FromSeconds(speed), FillBehavior.HoldEnd);
            hoverAnimation.Freeze();
            hoverClock = hoverAnimation.CreateClock();
            hoverClock.Completed += hoverClock_Completed;
            brushHover.ApplyAnimationClock(Brush.OpacityProperty, hoverClock, HandoffBehavior.SnapshotAndReplace);
        }

        /// <summary>
        /// Copies the clock's final value into the base Opacity before the clock is removed;
        /// without this, removing a HoldEnd animation would snap the opacity back to its base
        /// value. A current value that is not a double falls back to 0.
        /// </summary>
        void hoverClock_Completed(object sender, EventArgs e)
        {
            if (!(sender is AnimationClock))
                return;
            object currentValue = ((AnimationClock)sender).GetCurrentValue(brushHover.Opacity, brushHover.Opacity);
            brushHover.Opacity = currentValue is double ? (double)currentValue : 0d;
            ((AnimationClock)sender).Completed -= hoverClock_Completed;
            if (((AnimationClock)sender).Controller != null)
                ((AnimationClock)sender).Controller.Remove();
        }

        /// <summary>
        /// Ignores the press when any element already holds capture. Capturing routes the matching
        /// MouseUp here even when the button is released outside, and OnMouseUp's bounds test then
        /// decides whether to click.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!clickAble)
                return;

            if (e.MouseDevice.Captured != null)
                return;

            Mouse.Capture(this, CaptureMode.Element);

            base.OnMouseDown(e);

            // Taking focus makes OnGotFocus repaint with the focused border brushes.
            if (Focusable)
                Focus();

            if (e.LeftButton == MouseButtonState.Pressed)
                leftDown = true;

            mouseDown = true;

            InvalidateVisual();

            if (IsIgnoreLowLevelMouseEvents)
                InterceptMouse.IngoreMouseEvents = true;
        }

        /// <summary>
        /// Releases capture, then clicks only if the press began with the left button and the
        /// release point lies strictly inside the control. Example: on a 100x30 control a release
        /// at (50,15) clicks, while one at (100,15) or (-3,15) does not. Every release clears the
        /// press state.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (!clickAble)
                return;

            Mouse.Capture(this, CaptureMode.None);

            base.OnMouseUp(e);
            x = e.MouseDevice.GetPosition(this).X;
            y = e.MouseDevice.GetPosition(this).Y;

            if (leftDown && x > 0 && x < ActualWidth && y > 0 && y < ActualHeight)
                OnClick();

            leftDown = false;
            mouseDown = false;
            InvalidateVisual();
        }

        /// <summary>
        /// A drag starts only with DragData set, Dragable on, a press in progress, the left button
        /// held and a move of more than 3 px from the pre-press point on either axis. Example:
        /// after a press at (10,10), the pointer at (13,10) is still inside the dead zone, while
        /// (14,10) starts the drag.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!mouseDown)
                mouseOld = Mouse.GetPosition(this);

            if (DragData == null)
                return;

            mouseLocation = Mouse.GetPosition(this);

            if (!dragable || !mouseDown || e.LeftButton != MouseButtonState.Pressed || (mouseOld.X <= mouseLocation.X + 3 && mouseOld.X >= mouseLocation.X - 3 && mouseOld.Y <= mouseLocation.Y + 3 && mouseOld.Y >= mouseLocation.Y - 3))
                return;

            DragInvoked();

            Console.WriteLine("drag begin: ");
            // Strings are dragged as they are. Other objects are wrapped in an IoRefDragObj that
            // carries COM IUnknown pointers and the types of both the data and this control.
            IoGlobalItems.WPFDragItem = new IoWPFDragItem();
            if (DragData.GetType() == typeof(string))
            {
                IoGlobalItems.WPFDragItem.doDrag(this, DragData, DragDropEffects.Link);
            }
            else
            {
                IoRefDragObj dragObject = new IoRefDragObj(Marshal.GetIUnknownForObject(DragData), DragData.GetType(), Marshal.GetIUnknownForObject(this), this.GetType());
                IoGlobalItems.WPFDragItem.doDrag(this, dragObject, DragDropEffects.Link);
            }
        }

        public virtual void DragInvoked()
        {
        }

        public virtual void DragObjAssign()
        {
        }

        public virtual void DragRightInvoked()
        {
        }

        /// <summary>
        /// Collapses the control by height rather than by Visibility. A second Hide before Restore
        /// stores 0 in oldHeight. If Height was unset (NaN), Restore sets it back to NaN, which
        /// means automatic sizing.
        /// </summary>
        public void Hide()
        {
            oldHeight = Height;
            Height = 0;
        }

        public void Restore()
        {
            Height = oldHeight;
        }

        /// <summary>
        /// Paint order matters because each step draws over the last: the border ends on top, and
        /// DrawEnabled's opacity applies to everything. ft is rebuilt on each pass as a single line
        /// trimmed with an ellipsis, with a leading "*" when IsModifyed is set.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // A null Text is replaced by "-" in the field itself, so Text returns "-" afterwards.
            if (text == null)
                text = "-";

            this.ft = new FormattedText(isModifyed == false ? text == null ? "" : text : "*" + text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, GetFont(), fontSize, selected == true ? brushFontSelected : CreateBrushFont());
            // The fallback to 1 keeps the limits above zero for a control that has not been laid
            // out yet.
            this.ft.MaxTextHeight = ActualHeight == 0 ? 1 : ActualHeight;
            this.ft.MaxLineCount = 1;

            // With no image, or with the text below or above the image, the text may take the full
            // width. Otherwise the image's slot of imageSize.X + 2 is taken off the width. Example:
            // width 100 with an 18-wide image leaves 80.
            if (Image == null || TextVerticalAlignment == System.Windows.VerticalAlignment.Bottom || TextVerticalAlignment == System.Windows.VerticalAlignment.Top)
                this.ft.MaxTextWidth = ActualWidth == 0 ? 1 : ActualWidth;
            else
                this.ft.MaxTextWidth = (ActualWidth - (imageSize.X + 2)) > 0 ? (ActualWidth - (imageSize.X + 2)) : 1;

            this.ft.Trimming = TextTrimming.CharacterEllipsis;

            boundsBorder = new Rect(0, 0 , ActualWidth, ActualHeight);

            // When a border is drawn, the fill is inset by 1 px on each side: a 100x30 control
            // gets a fill of (1,1,98,28). Controls 2 px or smaller in either direction fill the
            // whole rectangle.
            if (drawBorder && ActualWidth > 2 && ActualHeight > 2)
                boundsFill = new Rect(1, 1, ActualWidth - 2, ActualHeight - 2);
            else
                boundsFill = boundsBorder;

            DrawBackground(dc, ref boundsFill, ref boundsBorder);

            DrawAfterBackground(dc);

            DrawHover(dc, ref boundsFill, ref boundsBorder);

            DrawImage(dc, ref boundsFill, ref boundsBorder, ft);

            DrawAfterImage(dc);

            DrawText(dc, ref boundsFill, ref boundsBorder, ft);

            DrawAfterText(dc);

            DrawEnabled(dc, ref boundsFill, ref boundsBorder);

            DrawAfterEnabled(dc);

            DrawTheBorder(dc, ref boundsFill, ref boundsBorder);

            DrawAfterBorder(dc);
        }

        /// <summary>
        /// A selected control always paints the selected background. A transparent unselected
        /// control paints nothing here, except that transparent or hover-as-selected controls under
        /// the mouse get the selected background drawn on top.
        /// </summary>
        protected virtual void DrawBackground(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds)
        {
            if (!transparentBackground || selected)
            {
                if (selected)
                    dc.DrawRectangle(brushSelectedBkg, null, fillBounds);
                else
                    dc.DrawRectangle(brushBkg, null, fillBounds);
            }

            if ((transparentBackground || hoverAsSelected) && IsMouseOver)
                dc.DrawRectangle(brushSelectedBkg, null, fillBounds);
        }

        /// <summary>
        /// Drawn on every render; whether it shows depends on brushHover's animated opacity, so a
        /// fade needs no repaint.
        /// </summary>
        protected virtual void DrawHover(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds)
        {
            dc.DrawRectangle(brushHover, null, fillBounds);
        }

        /// <summary>
        /// Examples: Justify draws a 14x14 image. With the text centered vertically and a height of
        /// 24, the image is 20x20 at (2,2). With the text below, a height of 40 and text 14 high,
        /// the image is 20x20 and centered horizontally. The side is at least 2, and a press moves
        /// the image 1 px right and down. KeepOriginalImageSize replaces the size with the bitmap's
        /// own Width and Height.
        /// </summary>
        protected virtual void DrawImage(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds, FormattedText formattedText)
        {
            if (image == null) return;

            x = 2;
            y = 2;
            if (TextAlignment == TextAlignment.Justify)
            {
                imageSize.Y = 14;
                imageSize.X = imageSize.Y;
            }
            else
            {
                if (TextVerticalAlignment == System.Windows.VerticalAlignment.Bottom || TextVerticalAlignment == System.Windows.VerticalAlignment.Top)
                {
                    imageSize.Y = (ActualHeight - 4 - 2) - formattedText.Height;
                    x = (ActualWidth / 2) - (imageSize.Y / 2);
                }
                else
                    imageSize.Y = ActualHeight - 4;

                if (imageSize.Y < 2) imageSize.Y = 2;

                imageSize.X = imageSize.Y;
            }

            if (mouseDown)
            {
                x++;
                y++;
            }

            if (keepOriginalImageSize)
            {
                imageSize.X = image.Width;
                imageSize.Y = image.Height;
            }

            if (subImage != null && image != null)
                subImageSize.Y = imageSize.Y;

            Point imagePoint = ImagePosition(x, y);

            // With RenderImageInFontColor, a solid font brush sends the image and that brush's
            // color to NordeDex.ReColorImage. Otherwise the image is inverted when the preferences
            // ask for a white foreground in the current selection state, and drawn unchanged when
            // they don't.
            if (!renderImageInFontColor)
                dc.DrawImage(image, new Rect(imagePoint.X, imagePoint.Y, imageSize.X, imageSize.Y));
            else
            {
                if (CreateBrushFont() is SolidColorBrush)
                    dc.DrawImage(NordeDex.ReColorImage(image, ((SolidColorBrush)CreateBrushFont()).Color), new Rect(imagePoint.X, imagePoint.Y, imageSize.X, imageSize.Y));
                else if (Selected == false && IoWPFPreferences.WhiteForeground || Selected == true && IoWPFPreferences.WhiteSelectedForeground)
                {
                    imageInverted = NordeDex.InvertImage(image);
                    dc.DrawImage(imageInverted, new Rect(imagePoint.X, imagePoint.Y, imageSize.X, imageSize.Y));
                }
                else
                    dc.DrawImage(image, new Rect(imagePoint.X, imagePoint.Y, imageSize.X, imageSize.Y));
            }

            // The sub-image is drawn at 75% size, offset by a quarter, so its bottom-right corner
            // meets the image's: a 20x20 image at (2,2) gets a 15x15 sub-image at (7,7).
            if (subImage != null)
                dc.DrawImage(subImage, new Rect(imagePoint.X + (imageSize.X * 0.25), imagePoint.Y + (imageSize.Y * 0.25), (imageSize.X * 0.75), (imageSize.Y * 0.75)));
        }

        protected virtual void DrawText(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds, FormattedText formattedText)
        {
            if (hideText)
                return;

            textPosition = TextPosition();

            if (mouseDown)
            {
                textPosition.X += 1;
                textPosition.Y += 1;
            }

            // The whole text gets a BrushHighlight box, and the match gets a BrushHighlight1 box
            // on top, placed by BuildHighlightGeometry. Example: text "Open file", FoundHighlight
            // "FILE" and IsModifyed set give a match at 5, shifted to 6 within "*Open file". With
            // no match, only the outer box is drawn.
            if (drawHighlight)
            {
                dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight, null, new Rect(textPosition.X, textPosition.Y, formattedText.Width, formattedText.Height), 5, 5);

                if (foundHighlight != null && text != null)
                {
                    int posHighlight;
                    // Both are lowered, and the index moves past the leading "*" that the formatted
                    // text carries when the control is modified.
                    posHighlight = text.ToLower().IndexOf(foundHighlight.ToLower());
                    if (posHighlight > -1 && isModifyed) posHighlight++;
                    if (posHighlight > -1 && formattedText.Height > 0 && formattedText.Width > 0)
                    {
                        HighlightBounds = formattedText.BuildHighlightGeometry(textPosition, posHighlight, foundHighlight.Length).Bounds;
                        dc.DrawRoundedRectangle(IoWPFPreferences.BrushHighlight1, null, HighlightBounds, 5, 5);
                    }
                }
            }

            dc.DrawText(formattedText, textPosition);
        }

        /// <summary>
        /// Sets the control's own Opacity rather than drawing anything, so all of its content dims.
        /// A disabled control shows at 0.3 unless DoNotGrayOut is set.
        /// </summary>
        protected virtual void DrawEnabled(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds)
        {
            if (!IsEnabled && !doNotGrayOut)
                Opacity = 0.3;
            else if (Opacity != 1)
                Opacity = 1;
        }

        /// <summary>
        /// Transparent controls show a border only while hovered or selected. A focused control
        /// gets a border even with DrawBorder off. Focused or transparent controls use the focused
        /// brushes, and RoundCorners passes the second brush of each pair as well.
        /// </summary>
        protected virtual void DrawTheBorder(DrawingContext dc, ref Rect fillBounds, ref Rect borderBounds)
        {
            if (transparentBackground && !IsMouseOver && !selected)
                return;

            if (drawBorder || (IsFocused && Focusable))
            {
                if (IsFocused || transparentBackground)
                {
                    if (roundCorners)
                        dc.DrawRoundStorke(boundsBorder, brushBorderFocused, brushBorderAFocused);
                    else
                        dc.DrawRectangeStorke(boundsBorder, brushBorderFocused);
                }
                else
                {
                    if (roundCorners)
                        dc.DrawRoundStorke(boundsBorder, brushBorder, brushBorderA);
                    else
                        dc.DrawRectangeStorke(boundsBorder, brushBorder);
                }
            }
        }

        /// <summary>
        /// Empty hooks that OnRender calls right after the step each one is named for.
        /// </summary>
        protected virtual void DrawAfterBackground(DrawingContext dc)
        {
        }

        protected virtual void DrawAfterText(DrawingContext dc)
        {
        }

        protected virtual void DrawAfterImage(DrawingContext dc)
        {
        }

        protected virtual void DrawAfterEnabled(DrawingContext dc)
        {
        }

        protected virtual void DrawAfterBorder(DrawingContext dc)
        {
        }

        /// <summary>
        /// Typeface for the text; the size comes from fontSize.
        /// </summary>
        protected virtual Typeface GetFont()
        {
            return IoWPFPreferences.fontBold;
        }
    }
}
