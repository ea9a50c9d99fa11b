/*
 * Previews a visual split into printable pages. The element given to PrintUiElement is painted,
 * unscaled and aligned top-left, as a VisualBrush background of the canvas cc. refresh then cuts
 * cc, multiplied by the zoom scale, into page-sized tiles. Each tile becomes a FixedPage whose
 * canvas shows it through its own VisualBrush viewbox, with a caption at the top and a page number
 * near the bottom. Page size comes from a PrintDialog's ticket, with width and height swapped in
 * landscape.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace WelroNex.WPF.Gui.Printing
{
    /// <summary>
    /// Interaction logic for PrintFixedDocumentControl.xaml
    /// </summary>
    public partial class PrintFixedDocumentControl : UserControl
    {
        private readonly Canvas cc;
        private double scale = 1;
        private readonly System.Printing.PrintTicket ticket = new System.Printing.PrintTicket();

        public PrintFixedDocumentControl()
        {
            InitializeComponent();

            // The canvas starts at 2000 by 2000 until PrintMaxBounds resizes it.
            cc = new Canvas { Width = 2000, Height = 2000 };
            var pd = new PrintDialog();
            // Replaces the field's initial ticket with the dialog's, so the page settings below
            // apply to that ticket.
            ticket = pd.PrintTicket;
            ticket.PageScalingFactor = 20;
            ticket.PageOrientation = System.Printing.PageOrientation.Portrait;
            ticket.PagesPerSheet = 1;
            // Falls back to 600 by 1000 when the ticket has no media size, since refresh reads its
            // width and height.
            if (ticket.PageMediaSize == null)
                ticket.PageMediaSize = new System.Printing.PageMediaSize(600, 1000);

            documentViewer1.MaxPagesAcross = 5;
        }

        private Canvas c1;
        private FrameworkElement printUiElement;

        public FrameworkElement PrintUiElement
        {
            get { return printUiElement; }
            set
            {
                printUiElement = value;
                cc.Children.Clear();
                if (value == null)
                    return;
                // c1 is created here and later resized by PrintMaxBounds, so this property must be
                // set before PrintMaxBounds.
                c1 = new Canvas {Width = value.Width, Height = value.Height};

                // Stretch None with a whole-element viewbox draws the element at its own size from
                // cc's top-left corner, so the size of cc decides how much of the element is
                // tiled.
                var vb = new VisualBrush(printUiElement)
                {
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Top,
                    AutoLayoutContent = false,
                    TileMode = TileMode.None,
                    ViewportUnits = BrushMappingMode.RelativeToBoundingBox,
                    ViewboxUnits = BrushMappingMode.RelativeToBoundingBox,
                    Viewbox = new Rect(0,0,1,1),
                    Viewport = new Rect(0, 0, 1, 1)
                };
                cc.Background = vb;
            }
        }

        private Size printMaxBounds;

        public Size PrintMaxBounds
        {
            get
            {
                return printMaxBounds;
            }
            set
            {
                // Resizes both canvases to the new bounds and rebuilds the pages right away.
                printMaxBounds = value;
                cc.Width = value.Width;
                cc.Height = value.Height;
                c1.Width = value.Width;
                c1.Height = value.Height;

                refresh();
            }
        }

        private bool working = false;

        private void refresh()
        {
            // The viewer is disabled and working is set while pages are built, so the checkbox and
            // slider handlers do not start another rebuild.
            documentViewer1.IsEnabled = false;
            working = true;
            var fd = new FixedDocument();
            // Landscape swaps the media sides: a 600 by 1000 medium gives a 1000 by 600 page, so a
            // 2000 by 2000 canvas at scale 1 gives 2 columns and 4 rows.
            fd.DocumentPaginator.PageSize = ticket.PageOrientation == System.Printing.PageOrientation.Portrait
                                                ? new Size(ticket.PageMediaSize.Width.Value, ticket.PageMediaSize.Height.Value)
                                                : new Size(ticket.PageMediaSize.Height.Value, ticket.PageMediaSize.Width.Value);
            var ps = fd.DocumentPaginator.PageSize;

            fd.PrintTicket = ticket;

            int page = 1;
            // Rows use ceiling(height * scale / page height). A canvas of 2000 by 2000 at scale
            // 1 with 600 by 1000 pages gives 2 rows of 4 tiles, 8 pages; an exact fit adds no
            // extra row or column.
            for (int j = 0; j < Math.Ceiling(cc.Height * scale / ps.Height); j ++)
            {
                for (int i = 0; i < Math.Ceiling(cc.Width * scale / ps.Width); i++)
                {
                    var page1 = new FixedPage();

                    var pageContent = new PageContent();
                    var c = new Canvas {Width = ps.Width, Height = ps.Height};
                    // Each viewbox is one page's fraction of the scaled canvas, offset by the
                    // tile's column and row. With 600 by 1000 pages on a 2000 by 2000 canvas at
                    // scale 1, a tile is 0.3 by 0.5, and tile i = 1, j = 1 starts at (0.3, 0.5);
                    // the last column reaches 1.2, past the canvas edge.
                    var vb = new VisualBrush(cc)
                    {
                        Stretch = Stretch.None,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top,
                        AutoLayoutContent = false,
                        TileMode = TileMode.None,
                        ViewportUnits = BrushMappingMode.RelativeToBoundingBox,
                        ViewboxUnits = BrushMappingMode.RelativeToBoundingBox,
                        Viewbox = new Rect(ps.Width / (cc.Width * scale) * i,
                                            ps.Height / (cc.Height * scale) * j,
                                            ps.Width / (cc.Width * scale),
                                            ps.Height / (cc.Height * scale)),
                        Viewport = new Rect(0, 0, 1, 1)
                    };
                    c.Background = vb;

                    var p1 = new TextBox { Text = "BELVOTO", Background = Brushes.DimGray, Foreground = Brushes.White};
                    // Pages are numbered row by row, and the total is columns times rows.
                    var p2 = new TextBox { Text = "Page " + page++ + "/"
                                    + (Math.Ceiling(cc.Width * scale / ps.Width)) * (Math.Ceiling(cc.Height * scale / ps.Height)),
                                    Background = Brushes.DimGray, Foreground = Brushes.White};
                    // Places the page number 20 units above the page bottom; the caption stays at
                    // the top-left.
                    Canvas.SetTop(p2, c.Height - 20);

                    c.Children.Add(p1);
                    c.Children.Add(p2);

                    page1.Children.Add(c);
                    ((System.Windows.Markup.IAddChild)pageContent).AddChild(page1);
                    fd.Pages.Add(pageContent);
                }
            }

            documentViewer1.Document = fd;
            Console.WriteLine("succ");
            documentViewer1.IsEnabled = true;
            // Shows as many pages side by side as there are tile columns, so the preview keeps the
            // tile layout.
            documentViewer1.MaxPagesAcross = (int)Math.Ceiling(cc.Width * scale / ps.Width);
            working = false;
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            refresh();
        }

        private void zoomPrinting(UIElement drawing)
        {
            // Scales from the top-left corner and stores the factor that refresh multiplies into
            // the canvas size.
            var st = new ScaleTransform(slZoom.Value, slZoom.Value, 0, 0);
            scale = slZoom.Value;
            drawing.RenderTransform = st;
        }



        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cbLandscape_Checked(object sender, RoutedEventArgs e)
        {
            ticket.PageOrientation = System.Printing.PageOrientation.Landscape;
            if (IsInitialized && !working)
                btnLoad_Click(null, null);
        }

        private void cbLandscape_Unchecked(object sender, RoutedEventArgs e)
        {
            ticket.PageOrientation = System.Printing.PageOrientation.Portrait;
            if (IsInitialized && !working)
                btnLoad_Click(null, null);
        }

        private void slZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // Skipped while loading or while a refresh is running.
            if (IsInitialized && !working)
            {
                zoomPrinting(cc);
                if (documentViewer1.Document != null)
                    documentViewer1.Document.DocumentPaginator.ComputePageCount();
                btnLoad_Click(null, null);
            }
        }
    }
}
