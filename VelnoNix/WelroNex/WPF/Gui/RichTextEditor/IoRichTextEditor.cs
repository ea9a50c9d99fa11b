/*
 * Builds a rich text editing control: a toolbar of image buttons above a RichTextBox, both inside
 * one Grid. The constructor creates the box first and then calls InitToolbar. Its buttons send WPF
 * editing commands or clipboard calls to that box, either by binding Command and CommandTarget or
 * through Click handlers. Text reads and writes the document as plain text.
 */
using System.Windows.Controls;
using System.Windows;
using WelroNex.WPF.Resources;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Documents;

namespace WelroNex.WPF.Gui.RichTextEditor
{
    public class IoRichTextEditor : UserControl
    {
        #region Resources
        /// <summary>
        /// These are static fields, so each image is created once and shared by every editor
        /// instance.
        /// </summary>
        static readonly BitmapImage imgCopy = App.CreateBitmapImage("copy.png");
        static readonly BitmapImage imgCut = App.CreateBitmapImage("cut.png");
        static readonly BitmapImage imgLink = App.CreateBitmapImage("link_add.png");
        static readonly BitmapImage imgPaste = App.CreateBitmapImage("paste.png");
        static readonly BitmapImage imgTextAllignmentCenter = App.CreateBitmapImage("text_align_center.png");
        static readonly BitmapImage imgTextAllignmentLeft = App.CreateBitmapImage("text_align_left.png");
        static readonly BitmapImage imgTextAllignmentRight = App.CreateBitmapImage("text_align_right.png");
        static readonly BitmapImage imgTextAllignmentJustified = App.CreateBitmapImage("text_align_justified.png");
        static readonly BitmapImage imgBold = App.CreateBitmapImage("text_bold.png");
        static readonly BitmapImage imgItalics = App.CreateBitmapImage("text_italics.png");
        static readonly BitmapImage imgFontIncrease = App.CreateBitmapImage("sort_ascending.png");
        static readonly BitmapImage imgFontDecrease = App.CreateBitmapImage("sort_descending.png");
        #endregion

        #region Members
        public Grid Grid;
        #endregion

        #region Custom Controls
        public IoWPFToolBar ToolBar;
        public RichTextBox RichTextBox;
        #endregion

        #region UI Controls
        IoWPFButton btnCopy, btnCut, btnLink, btnPaste, btnTextAllignmentCenter, btnTextAllignmentLeft, btnTextAllignmentRight, btnTextAllignmentJustified, btnBold, btnItalics, btnFontIncrease, btnFontDecrease;
        #endregion

        string text;
        public string Text
        { 
            get
            {
                // Returns only the plain characters of the whole document; formatting is not part
                // of the result.
                TextRange trRadTextBox = new TextRange(RichTextBox.Document.ContentStart, RichTextBox.Document.ContentEnd) as TextRange;
                MemoryStream ms = new MemoryStream();
                trRadTextBox.Save(ms, DataFormats.Rtf);
                return trRadTextBox.Text;
            }
            set
            {
                // The string is written into a memory stream and loaded back as plain text. This
                // replaces the whole document and drops any existing formatting.
                text = value;
                TextRange trRadTextBox = new TextRange(RichTextBox.Document.ContentStart, RichTextBox.Document.ContentEnd) as TextRange;
                MemoryStream ms = new MemoryStream();
                System.IO.StreamWriter writer = new StreamWriter(ms);
                writer.Write(value);
                // Flush moves the writer's buffered characters into the stream, and rewinding the
                // position to 0 lets Load read from the start. Without either step, Load would
                // find nothing to read.
                writer.Flush();
                ms.Position = 0;
                trRadTextBox.Load(ms, DataFormats.Text);
                // Closing the writer also closes the memory stream, so this must stay after Load.
                writer.Close();
            }
        }

        public IoRichTextEditor()
        {
            #region Create UI
            // The toolbar is pinned to the top at 22 units high. The box gets a 22-unit top
            // margin, so the two share the Grid's single cell without overlapping.
            this.ToolBar = new IoWPFToolBar()
            {
                VerticalAlignment = VerticalAlignment.Top,
                Height = 22,
                Width = double.NaN
            };

            this.RichTextBox = new RichTextBox()
            {
                Margin = new Thickness(0, 22, 0, 0)
            };
            this.RichTextBox.SelectionChanged += new RoutedEventHandler(RichTextBox_SelectionChanged);

            this.Grid = new Grid();
            this.Grid.Children.Add(this.ToolBar);
            this.Grid.Children.Add(this.RichTextBox);
            this.Content = Grid;
            #endregion

            // InitToolbar needs RichTextBox to exist because every button targets it. Because it
            // is virtual and called from this constructor, an override in a subclass runs before
            // that subclass's own constructor body.
            InitToolbar();
        }

        private void RichTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        { }

        /// <summary>
        /// Buttons appear in the order they are added: bold, italic, left, right, center, justify,
        /// copy, cut, paste, smaller font, larger font. Each one is 20 by 20 with a 1-unit margin.
        /// </summary>
        public virtual void InitToolbar()
        {
            // Bold, italic and left alignment are wired through Command with CommandTarget set to
            // the box. WPF therefore routes the command to the box rather than to whatever element
            // has focus.
            btnBold = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
                Image = imgBold,
                Command = EditingCommands.ToggleBold,
                CommandTarget = RichTextBox
            };
            this.ToolBar.Children.Add(btnBold);

            btnItalics = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
                Image = imgItalics,
                Command = EditingCommands.ToggleItalic,
                CommandTarget = RichTextBox
            };
            this.ToolBar.Children.Add(btnItalics);

            btnTextAllignmentLeft = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
                Image = imgTextAllignmentLeft,
                Command = EditingCommands.AlignLeft,
                CommandTarget = RichTextBox
            };
            this.ToolBar.Children.Add(btnTextAllignmentLeft);

            // From here on, each button gets a Click handler instead of a Command. The handlers
            // below do the same routing by passing the box as the execute target.
            btnTextAllignmentRight = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnTextAllignmentRight.Image = imgTextAllignmentRight;
            btnTextAllignmentRight.Click += new RoutedEventHandler(btnTextAllignmentRight_Click);
            this.ToolBar.Children.Add(btnTextAllignmentRight);

            btnTextAllignmentCenter = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnTextAllignmentCenter.Image = imgTextAllignmentCenter;
            btnTextAllignmentCenter.Click += new RoutedEventHandler(btnTextAllignmentCenter_Click);
            this.ToolBar.Children.Add(btnTextAllignmentCenter);

            btnTextAllignmentJustified = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnTextAllignmentJustified.Image = imgTextAllignmentJustified;
            btnTextAllignmentJustified.Click += new RoutedEventHandler(btnTextAllignmentJustified_Click);
            this.ToolBar.Children.Add(btnTextAllignmentJustified);

            btnCopy = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnCopy.Image = imgCopy;
            btnCopy.Click += new RoutedEventHandler(btnCopy_Click);
            this.ToolBar.Children.Add(btnCopy);

            btnCut = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnCut.Image = imgCut;
            btnCut.Click += new RoutedEventHandler(btnCut_Click);
            this.ToolBar.Children.Add(btnCut);

            btnPaste = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnPaste.Image = imgPaste;
            btnPaste.Click += new RoutedEventHandler(btnPaste_Click);
            this.ToolBar.Children.Add(btnPaste);

            btnFontDecrease = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnFontDecrease.Image = imgFontDecrease;
            btnFontDecrease.Click += new RoutedEventHandler(btnFontDecrease_Click);
            this.ToolBar.Children.Add(btnFontDecrease);

            btnFontIncrease = new IoWPFToolButton()
            {
                Width = 20,
                Height = 20,
                TransparentBackground = true,
                Margin = new Thickness(1),
            };
            btnFontIncrease.Image = imgFontIncrease;
            btnFontIncrease.Click += new RoutedEventHandler(btnFontIncrease_Click);
            this.ToolBar.Children.Add(btnFontIncrease);
        }

        void btnFontIncrease_Click(object sender, RoutedEventArgs e)
        {
            // Execute with a null parameter and the box as target applies the command to the box's
            // current selection, whatever element holds focus.
            EditingCommands.IncreaseFontSize.Execute(null, RichTextBox); 
        }

        void btnFontDecrease_Click(object sender, RoutedEventArgs e)
        {
            EditingCommands.DecreaseFontSize.Execute(null, RichTextBox);
        }

        void btnTextAllignmentCenter_Click(object sender, RoutedEventArgs e)
        {
            EditingCommands.AlignCenter.Execute(null,RichTextBox);
        }

        void btnTextAllignmentJustified_Click(object sender, RoutedEventArgs e)
        {
            EditingCommands.AlignJustify.Execute(null, RichTextBox);
        }

        void btnTextAllignmentRight_Click(object sender, RoutedEventArgs e)
        {
            EditingCommands.AlignRight.Execute(null, RichTextBox);
        }

        /// <summary>
        /// Paste, cut and copy use the RichTextBox's own clipboard methods and act on its current
        /// selection or caret.
        /// </summary>
        void btnPaste_Click(object sender, RoutedEventArgs e)
        { 
            RichTextBox.Paste();
        }

        void btnCut_Click(object sender, RoutedEventArgs e)
        {
            RichTextBox.Cut();
        }

        void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            RichTextBox.Copy();
        }
    }
}
