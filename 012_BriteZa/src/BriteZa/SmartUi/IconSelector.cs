/*
 * Shows a borderless dialog where the user picks an icon, either from the glyphs of an icon font
 * or from an image file. The constructor starts a background task that collects the font's
 * private-use characters into a list sorted by name. Creating the gallery tab, and every change to
 * the search text, awaits that task and refills the glyphs array. A virtual-mode grid reads that
 * array at index column + row × ColumnCount. Picking a cell or loading a valid file sets Image,
 * whose change notification drives bindings that enable Select and switch between the preview and
 * the drop hint.
 */
#region Using Directives

using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

namespace BriteZa.SmartUi
{
   public class IconSelector : SingleBorderPanel
   {
      // Constants
      private readonly string fontFamilyName = "Segoe Fluent Icons";
      /// <summary>
      /// The search box shows this text while it is empty, and the handlers treat this exact text
      /// as an empty filter.
      /// </summary>
      private readonly string placeHolderText = EmbeddedResources.GetString("TypeToSearchInIconGallery");

      // Instance member variables

      private readonly Task<SortedList<string, int>> glyphNamesTask;
      /// <summary>
      /// Code points that pass the current filter, kept in the name order of the sorted list. It is
      /// null until the first filter is applied, and every grid handler indexes into it.
      /// </summary>
      private int[] glyphs;

      /// <summary>
      /// Files whose bounds exceed 500 pixels in either dimension are rejected by IsValidImage.
      /// </summary>
      private readonly SizeF maxIconSize = new SizeF(500, 500);
      /// <summary>
      /// The last valid file image, so switching back to the custom tab restores it as Image.
      /// </summary>
      private SiImage customImage;
      /// <summary>
      /// The glyph currently selected in the grid, or null; switching back to the gallery tab
      /// restores it as Image.
      /// </summary>
      private SiImage glyphImage;
      /// <summary>
      /// Backing field of Image, the value the Select button and preview bindings follow.
      /// </summary>
      private SiImage image;

      private System.ComponentModel.IContainer components;

      private FlatButton cancelButton;
      private FlatButton selectButton;
      private FlatButton closeButton;
      private FlatButton minimizeButton;
      private NoPaddingLabel headlineLabel;
      private TabControl tabControl;
      private TabPage iconGallery;
      private TabPage customIcon;
      private FlatTextBox searchFilter;
      private VScrollBar verticalScrollBar;
      private DataGridView dataGridView;
      private DataGridViewImageColumn column1;
      private DataGridViewImageColumn column2;
      private DataGridViewImageColumn column3;
      private DataGridViewImageColumn column4;
      private DataGridViewImageColumn column5;
      private DataGridViewImageColumn column6;
      private DataGridViewImageColumn column7;
      private DataGridViewImageColumn column8;
      private DataGridViewImageColumn column9;
      private DataGridViewImageColumn column10;
      private DataGridViewImageColumn column11;
      private DataGridViewImageColumn column12;
      private DataGridViewImageColumn column13;
      private DataGridViewImageColumn column14;
      private DataGridViewImageColumn column15;
      private DataGridViewImageColumn column16;
      private FlatPanel dragNDropArea;
      private NoPaddingLabel dragNDropLabel;
      private PictureBoxEx dragNDropImage;
      private FlatButton chooseFileButton;
      private RichTextLabel infoText1;
      private HtmlLinkLabel infoText2;
      private PictureBoxEx previewImage;
      private NoPaddingLabel previewLabel;
      private System.Windows.Forms.ToolTip toolTip;

      // Constructors
      public IconSelector()
      {
         // The creation of the glyph name list is rather time consuming.
         // So we start it as task.
         glyphNamesTask = GetGlyphNamesAsync();


         // The glyph task only reads fontFamilyName, which is already set by its field
         // initializer, so starting it before the controls exist is fine.
         InitializeComponent();

         this.SuspendLayout();
         headlineLabel.Text = EmbeddedResources.GetString("SelectYourIcon");
         cancelButton.Text = EmbeddedResources.GetString("Cancel");
         // Sizes the button to its measured text plus 60 pixels of padding, then right-aligns it
         // 30 pixels from the edge; with Width 880 and a 40-pixel text it becomes 100 wide at x =
         // 750.
         cancelButton.Width = cancelButton.MeasureText().Width + 60;
         cancelButton.Location = new Point(Width - cancelButton.Width - 30, cancelButton.Location.Y);
         customIcon.Text = EmbeddedResources.GetString("CustomIcon");
         chooseFileButton.Text = EmbeddedResources.GetString("ChooseFile");
         selectButton.Text = EmbeddedResources.GetString("Select");
         selectButton.Width = selectButton.MeasureText().Width + 60;
         // Puts Select directly left of Cancel with a 10-pixel gap.
         selectButton.Location = cancelButton.Location - new Size(selectButton.Width + 10, 0);
         // The Format handler turns the bound SiImage into a bool, so Select is enabled only while
         // an image is chosen; DataSourceUpdateMode.Never keeps the button from writing back to
         // Image.
         Binding tempBinding = new Binding("Enabled", this, "Image", true, DataSourceUpdateMode.Never);
         tempBinding.Format += delegate (Object sender, ConvertEventArgs cevent)
         {
            cevent.Value = (cevent.Value != null);
         };
         selectButton.DataBindings.Add(tempBinding);

         dragNDropLabel.Text = EmbeddedResources.GetString("DragAndDropYourImageHereOr");
         previewLabel.Text = EmbeddedResources.GetString("PreviewOfYourSelectedIcon");
         chooseFileButton.Text = EmbeddedResources.GetString("ChooseFile");
         chooseFileButton.Width = chooseFileButton.MeasureText().Width + 60;
         // Centers the button in the drop area; a 600-wide area and a 120-wide button give x =
         // 240.
         chooseFileButton.Location = new Point((dragNDropArea.Width - chooseFileButton.Width) / 2, chooseFileButton.Location.Y);

         // The grid's own scroll bars are switched off in the designer, so the separate scroll bar
         // is attached here.
         dataGridView.VerticalScrollBar = verticalScrollBar;

         infoText1.Text = EmbeddedResources.GetString("SupportedFileFormats") + "\n\n" +
             EmbeddedResources.GetString("RecommendedImageSize24x24");

         infoText2.Html = EmbeddedResources.GetString("ForMoreInfoReadOurFAQArticle");

         toolTip.SetToolTip(dragNDropArea, EmbeddedResources.GetString("UploadYourIconIdeally24x24"));


         headlineLabel.Text = EmbeddedResources.GetString("SelectYourIcon");
         iconGallery.Text = EmbeddedResources.GetString("IconGallery");

         // Setting the placeholder raises TextChanged, and SearchFilter_TextChanged maps that text
         // to an empty filter.
         searchFilter.Text = placeHolderText;

         this.ResumeLayout(false);

         tabControl.SelectedIndex = 0;

      }

      // Public properties

      public SiImage Image
      {
         get
         {
            return image;
         }
         // Only a real change of reference raises the notification, so the bindings re-evaluate
         // only when the selection actually changes.
         private set
         {
            if (image != value)
            {
               image = value;
               OnPropertyChanged(nameof(Image));
            }
         }
      }

      // Protected event handlers

      protected override void OnMouseDown(MouseEventArgs e)
      {
         base.OnMouseDown(e);
         headlineLabel.Focus();  // ensure smooth moving of window
         BaseMouseDown(this, e);
      }

      /// <summary>
      /// Awaits the shared glyph task, so early calls wait until the list is built and later calls
      /// reuse it. Matching is a case-insensitive substring test on glyph names, and the result
      /// keeps the sorted name order; for example, "Arr" matches any name containing "arr".
      /// </summary>
      private async void ApplySearchFilter(string filter)
      {
         SortedList<string, int> allGlyphs = await glyphNamesTask;

         if (string.IsNullOrEmpty(filter))
         {
            // Short path: We show all glyphs
            if ((glyphs?.Length ?? 0) == allGlyphs.Count)
            {
               return; // don't change if not needed
            }
            glyphs = allGlyphs.Values.ToArray();
         }
         else
         {
            // Now search
            filter = filter.ToLower();
            IEnumerable<int> filteredNames =
                from glyphName in allGlyphs
                where glyphName.Key.ToLower().Contains(filter)
                select glyphName.Value;
            glyphs = filteredNames.ToArray();
         }

         // Clearing the selection raises SelectionChanged, which resets glyphImage and Image
         // before the grid content moves under it.
         dataGridView.ClearSelection();
         UpdateDataGridView();
      }
      private void UpdateDataGridView()
      {
         int oldRowCount = dataGridView.RowCount;
         // Ceiling division gives rows for all glyphs; 100 glyphs in 16 columns give (100 + 15) /
         // 16 = 7 rows, the last holding 4, and 0 glyphs give 0 rows.
         dataGridView.RowCount = (glyphs.Length + dataGridView.ColumnCount - 1) / dataGridView.ColumnCount;
         if (dataGridView.RowCount == oldRowCount)
         {
            // On first change of RowCount the entire grid is already redrawn due to size change of the grid,
            // so only on further change redraw is necessary. Redraws on first change look flickering,
            // so skipping reduces flickering.
            dataGridView.Invalidate();
         }
      }



      /// <summary>
      /// Shared by the Cancel and close buttons; both end the dialog with Cancel.
      /// </summary>
      private void CloseButton_Click(object sender, EventArgs e)
      {
         DialogResult = DialogResult.Cancel;
         Close();
      }

      private void MinimizeButton_Click(object sender, EventArgs e)
      {
         Minimize();
      }

      private void SelectButton_Click(object sender, EventArgs e)
      {
         DialogResult = DialogResult.OK;
         Close();
      }

      #region SearchFilter Events

      /// <summary>
      /// On focus the box switches from the grey italic placeholder look to regular black text and
      /// clears the placeholder so typing starts empty.
      /// </summary>
      void SearchFilter_Enter(object sender, EventArgs e)
      {
         searchFilter.Font = new Font("Tahoma", 12.0F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         searchFilter.ForeColor = Color.Black;
         if (searchFilter.Text == placeHolderText)
         {
            searchFilter.Text = string.Empty;
         }
      }

      /// <summary>
      /// A blank box gets the placeholder and its look back; setting the text raises TextChanged
      /// and restores the full list.
      /// </summary>
      void SearchFilter_Leave(object sender, EventArgs e)
      {
         if (string.IsNullOrWhiteSpace(searchFilter.Text))
         {
            searchFilter.Font = new Font("Tahoma", 12.0F, FontStyle.Italic, GraphicsUnit.Pixel, 0);
            searchFilter.ForeColor = Color.FromArgb(255, 200, 200, 200);
            searchFilter.Text = placeHolderText;
         }
      }

      void SearchFilter_TextChanged(object sender, EventArgs e)
      {
         string searchText = searchFilter.Text;
         if (searchText == placeHolderText)
         {
            searchText = string.Empty;
         }
         ApplySearchFilter(searchText);
      }
      #endregion

      #region DataGridView Events
      void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
      {
         // Maps a cell to its glyph; row 2, column 3 with 16 columns is index 3 + 2 × 16 = 35.
         int glyphIndex = e.ColumnIndex + e.RowIndex * dataGridView.ColumnCount;
         if (glyphIndex >= glyphs.Length)
         {
            return; // nothing to be done; this is th last yet partially filled row
         }
         // Each cell's 24×24 image is rendered on demand whenever the grid asks for that cell's
         // value.
         string glyph = new string((char)glyphs[glyphIndex], 1);

         ImageGlyph icon = new ImageGlyph(fontFamilyName, glyph, System.Windows.Media.Colors.Black)
         {
            DesiredSize = new Size(24, 24)
         };

         // A null value leaves the cell empty, because the cell styles set NullValue to null.
         e.Value = icon.Image?.Image;
      }

      void DataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
      {
         int glyphIndex = e.ColumnIndex + e.RowIndex * dataGridView.ColumnCount;
         if (glyphIndex >= glyphs.Length)
         {  // nothing to be done; this is the last yet partially filled row
            return;
         }

         // Looks up a localized name by lowercase hex key, e.g. 0xE001 becomes "e001", and falls
         // back to showing that key.
         string key = glyphs[glyphIndex].ToString("x");
         e.ToolTipText = EmbeddedResources.GetString(key);
         if (string.IsNullOrEmpty(e.ToolTipText))
         {
            e.ToolTipText = key;
         }
      }

      private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
      {
         int glyphIndex = e.ColumnIndex + e.RowIndex * dataGridView.ColumnCount;
         if (glyphIndex >= glyphs.Length)
         {
            return; // nothing to be done; this is th last yet partially filled row
         }
         string glyph = new string((char)glyphs[glyphIndex], 1);
         // Double-click accepts the glyph at once, with the same result as selecting it and
         // pressing Select.
         Image = SiImage.FromGlyph(fontFamilyName, glyph, 0xff000000u);
         DialogResult = DialogResult.OK;
         Close();
      }

      private void DataGridView_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
      {
         DataGridViewCell cell = dataGridView[e.ColumnIndex, e.RowIndex];
         // Resetting to Color.Empty lets the default cell style apply again.
         cell.Style.BackColor = Color.Empty;
      }

      private void DataGridView_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
      {
         DataGridViewCell cell = dataGridView[e.ColumnIndex, e.RowIndex];
         // Empty cells in the last row get no hover highlight.
         if (cell.Value == null)
         {
            return;
         }
         cell.Style.BackColor = Color.FromArgb(230, 230, 230);
      }
      #endregion


      #region info text Events

      void InfoText2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         // Marks the clicked link visited, then opens its LinkData when it is a string.
         infoText2.Links[infoText2.Links.IndexOf(e.Link)].Visited = true;
         string target = e.Link.LinkData as string;
         if (target != null)
         {
            System.Diagnostics.Process.Start(target);
         }
      }

      #endregion




      /// <summary>
      /// Accepts an image only if it has a bitmap and its pixel bounds fit maxIconSize; 500×500
      /// passes, 512×512 fails.
      /// </summary>
      private bool IsValidImage(SiImage siImage)
      {
         if (siImage.Image == null)
         {
            return false;
         }

         GraphicsUnit unit = GraphicsUnit.Pixel;
         RectangleF boundingBox = siImage.Image.GetBounds(ref unit);
         if (boundingBox.Width > maxIconSize.Width
             || boundingBox.Height > maxIconSize.Height)
         {
            return false;
         }
         return true;
      }

#region drag'n'drop events

      /// <summary>
      /// Handles drops on the area and its child controls. Only a file list holding exactly one
      /// file is loaded. Zero or several files, a load exception or a failed size check all end in
      /// the warning. Dropped data without a file list is not handled here.
      /// </summary>
      private void DragNDropArea_DragDrop(object sender, DragEventArgs e)
      {
         DataObject dataObject = new DataObject(e.Data);
         if (dataObject.ContainsFileDropList())
         {
            SiImage siImage = null;
            try
            {
               StringCollection files = dataObject.GetFileDropList();
               if (files.Count == 1)
               {
                  try
                  {
                     siImage = SiImage.FromFile(files[0]);
                     // DesiredSize is set before validation; the preview binding later uses it as
                     // the target size for scaling.
                     siImage.DesiredSize = new Size(24, 24);
                     if (!IsValidImage(siImage))
                     {
                        siImage = null;
                     }
                  }
                  catch
                  {
                     siImage = null;
                  }
               }
            }
            finally
            {
               if (siImage != null)
               {
                  // Stored in customImage as well, so that TabControl_Selected can restore it
                  // after a tab switch.
                  Image = customImage = siImage;
               }
               else
               {
                  WarningPanel warning = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
                  {
                     Title = EmbeddedResources.GetString("Error"),
                     Text = EmbeddedResources.GetString("SelectedFilesNotValidTryAgain"),
                  };
                  warning.ShowModal(this);
               }
            }
         }
      }

      /// <summary>
      /// Shows the drop cursor for bitmap data or file lists and refuses anything else.
      /// </summary>
      private void DragNDropArea_DragOver(object sender, DragEventArgs e)
      {
         DataObject dataObject = new DataObject(e.Data);
         if (dataObject.ContainsImage())
         {
            e.Effect = DragDropEffects.All;
            return;
         }

         if (dataObject.ContainsFileDropList())
         {
            e.Effect = DragDropEffects.All;
            return;
         }

         e.Effect = DragDropEffects.None;
      }
#endregion

      /// <summary>
      /// Loads one file through the same 24×24 sizing, validation and warning path as a drop.
      /// </summary>
      private void ChooseFileButton_Click(object sender, EventArgs e)
      {
         using (OpenFileDialog openFileDialog = new OpenFileDialog
         {
            CheckFileExists = true,
            SupportMultiDottedExtensions = true,
            Title = EmbeddedResources.GetString("ChooseFile"),
         })
         {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
               SiImage siImage = null;
               try
               {
                  siImage = SiImage.FromFile(openFileDialog.FileName);
                  siImage.DesiredSize = new Size(24,24);
                  if (!IsValidImage(siImage))
                  {
                     siImage = null;
                  }
               }
               catch
               {
                  siImage = null;
               }
               finally
               {
                  if (siImage != null)
                  {
                     Image = customImage = siImage;
                  }
                  else
                  {
                     WarningPanel warning = new WarningPanel(WarningPanel.WarningPanelButtons.OK)
                     {
                        Title = EmbeddedResources.GetString("Error"),
                        Text = EmbeddedResources.GetString("SelectedFilesNotValidTryAgain"),
                     };
                     warning.ShowModal(this);
                  }
               }
            }
         }
      }

      /// <summary>
      /// glyphImage is cleared first, and the finally block always publishes it. Every early return
      /// therefore leaves Image null, and only a cell that maps to a real glyph sets it.
      /// </summary>
      private void DataGridView_SelectionChanged(object sender, EventArgs e)
      {
         glyphImage = null;
         try
         {
            if (dataGridView.SelectedCells.Count == 0)
            {
               return;
            }

            DataGridViewCell selectedCell = dataGridView.SelectedCells[0];
            if (selectedCell == null)
            {
               return;
            }

            // Rejects negative indexes and the empty cells past the end of a partially filled last
            // row.
            int glyphIndex = selectedCell.ColumnIndex + selectedCell.RowIndex * dataGridView.ColumnCount;
            if (glyphIndex < 0
                || glyphIndex >= glyphs.Length)
            {
               return;
            }

            string glyph = new string((char)glyphs[glyphIndex], 1);

            glyphImage = SiImage.FromGlyph(fontFamilyName, glyph, 0xff000000u);
         }
         finally
         {
            Image = glyphImage;
         }
      }

      /// <summary>
      /// Each tab keeps its own choice, so Image follows the tab now shown.
      /// </summary>
      private void TabControl_Selected(object sender, TabControlEventArgs e)
      {
         if (e.TabPage == customIcon)
         {
            Image = customImage;
         }
         else
         {
            Image = glyphImage;
         }
      }

      /// <summary>
      /// The gallery fills itself the first time its control is created, waiting for the glyph task
      /// if it is still running.
      /// </summary>
      private void IconGallery_ControlCreated(object sender, EventArgs e)
      {
         ApplySearchFilter(string.Empty);
      }

      /// <summary>
      /// Three bindings are attached when this tab is created. The preview is visible only while
      /// Image is set. The preview shows Image scaled down to its DesiredSize when it is larger.
      /// The drop hint image is visible only while Image is null. The designer binds previewLabel's
      /// visibility to the preview, so the label follows it.
      /// </summary>
      private void CustomIcon_ControlCreated(object sender, EventArgs e)
      {
         Binding tempBinding = new Binding("Visible", this, "Image", true, DataSourceUpdateMode.Never);
         tempBinding.Format += delegate (Object bindingSender, ConvertEventArgs cevent)
         {
            cevent.Value = (cevent.Value != null);
         };
         previewImage.DataBindings.Add(tempBinding);

         tempBinding = new Binding("Image", this, "Image", true, DataSourceUpdateMode.Never);
         tempBinding.Format += delegate (Object bindingSender, ConvertEventArgs cevent)
         {
            if (cevent.Value is SiImage siImage)
            {
               Image img = siImage.Image;

               // Only downscales: a 48×48 image with a 24×24 DesiredSize is resized, while a 16×16
               // one is shown as is.
               if (img.Height > siImage.DesiredSize.Height ||
                   img.Width > siImage.DesiredSize.Width)
               {
                  cevent.Value = img.Resize(siImage.DesiredSize.Width, siImage.DesiredSize.Height);
               }
               else
               {
                  cevent.Value = img;
               }
               return;
            }
            cevent.Value = null;
         };
         previewImage.DataBindings.Add(tempBinding);

         tempBinding = new Binding("Visible", this, "Image", true, DataSourceUpdateMode.Never);
         tempBinding.Format += delegate (Object bindingSender, ConvertEventArgs cevent)
         {
            cevent.Value = (cevent.Value == null);
         };
         dragNDropImage.DataBindings.Add(tempBinding);

      }

      /// <summary>
      /// Builds the name-to-code-point list on the thread pool so the constructor does not block.
      /// The typeface falls back to a second icon font, and an exception is thrown if no glyph
      /// typeface can be obtained. Code points at 0xE000 or above get their resource name, or
      /// uppercase hex if no name exists.
      /// </summary>
      private async Task<SortedList<string, int>> GetGlyphNamesAsync()
      {
         SortedList<string, int> allGlyphs = await Task.Run(() =>
         {
            SortedList<string, int> sortedGlyphs = new SortedList<string, int>();
            System.Windows.Media.Typeface boldCondensedTypeface = new System.Windows.Media.Typeface(new System.Windows.Media.FontFamily(fontFamilyName),
                System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal, new System.Windows.Media.FontFamily("Segoe MDL2 Assets"));

            if (!boldCondensedTypeface.TryGetGlyphTypeface(out System.Windows.Media.GlyphTypeface glyphTypeface))
            {
               throw new InvalidOperationException("No glyph type face found");
            }

            foreach (int ch in glyphTypeface.CharacterToGlyphMap.Keys)
            {
               if (ch >= 0xE000) // only characters from the unicode private use range upwards
               {
                  string key = ch.ToString("x");
                  string glyphName = EmbeddedResources.GetString(key);
                  if (string.IsNullOrEmpty(glyphName))
                  {
                     glyphName = ch.ToString("X");
                  }
                  // The indexer overwrites, so when two code points share a resource name only the
                  // one met last stays in the list.
                  sortedGlyphs[glyphName] = ch;
               }
            }

            return sortedGlyphs;
         });

         return allGlyphs;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // components owns the tooltip created in InitializeComponent, so disposing it releases
            // that tooltip.
            components?.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code
      /// <summary>
      /// Builds the layout: 16 image columns 50 pixels wide, rows 50 pixels high, a read-only
      /// virtual-mode grid with single-cell selection, and every event handler above wired to its
      /// control.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle14 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle15 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle16 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle17 = new DataGridViewCellStyle();
         DataGridViewCellStyle dataGridViewCellStyle18 = new DataGridViewCellStyle();

         cancelButton = new FlatButton();
         selectButton = new FlatButton();
         closeButton = new FlatButton();
         minimizeButton = new FlatButton();
         headlineLabel = new NoPaddingLabel();
         tabControl = new TabControl();
         iconGallery = new TabPage();
         searchFilter = new FlatTextBox();
         dataGridView = new DataGridView();
         column1 = new DataGridViewImageColumn();
         column2 = new DataGridViewImageColumn();
         column3 = new DataGridViewImageColumn();
         column4 = new DataGridViewImageColumn();
         column5 = new DataGridViewImageColumn();
         column6 = new DataGridViewImageColumn();
         column7 = new DataGridViewImageColumn();
         column8 = new DataGridViewImageColumn();
         column9 = new DataGridViewImageColumn();
         column10 = new DataGridViewImageColumn();
         column11 = new DataGridViewImageColumn();
         column12 = new DataGridViewImageColumn();
         column13 = new DataGridViewImageColumn();
         column14 = new DataGridViewImageColumn();
         column15 = new DataGridViewImageColumn();
         column16 = new DataGridViewImageColumn();
         verticalScrollBar = new VScrollBar();
         customIcon = new TabPage();
         dragNDropArea = new FlatPanel();
         chooseFileButton = new FlatButton();
         dragNDropLabel = new NoPaddingLabel();
         dragNDropImage = new PictureBoxEx();
         previewLabel = new NoPaddingLabel();
         previewImage = new PictureBoxEx();
         infoText1 = new RichTextLabel();
         infoText2 = new HtmlLinkLabel();
         toolTip = new ToolTip(components);
         tabControl.SuspendLayout();
         iconGallery.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
         customIcon.SuspendLayout();
         dragNDropArea.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)dragNDropImage).BeginInit();
         ((System.ComponentModel.ISupportInitialize)previewImage).BeginInit();
         ((System.ComponentModel.ISupportInitialize)infoText1).BeginInit();
         SuspendLayout();

         cancelButton.BackColor = Color.White;
         cancelButton.DialogResult = DialogResult.Cancel;
         cancelButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
         cancelButton.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
         cancelButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         cancelButton.ForeColor = Color.Black;
         cancelButton.Image = null;
         cancelButton.ImageMargin = new Padding(0);
         cancelButton.Location = new Point(780, 637);
         cancelButton.Name = "cancelButton";
         cancelButton.Size = new Size(75, 26);
         cancelButton.TabIndex = 0;
         cancelButton.UseVisualStyleBackColor = true;
         cancelButton.Click += CloseButton_Click;
         // 
         // selectButton
         // 
         selectButton.BackColor = Color.White;
         selectButton.DialogResult = DialogResult.OK;
         selectButton.Enabled = false;
         selectButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
         selectButton.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
         selectButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         selectButton.ForeColor = Color.Black;
         selectButton.Image = null;
         selectButton.ImageMargin = new Padding(0);
         selectButton.Location = new Point(690, 637);
         selectButton.Name = "selectButton";
         selectButton.Size = new Size(75, 26);
         selectButton.TabIndex = 1;
         selectButton.UseVisualStyleBackColor = true;
         selectButton.Click += SelectButton_Click;
         // 
         // closeButton
         // 
         closeButton.BackColor = Color.White;
         closeButton.DialogResult = DialogResult.Cancel;
         closeButton.FlatAppearance.BorderSize = 0;
         closeButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Close_hover;
         closeButton.Image = Resource.SmartUI_BTN_Close;
         closeButton.ImageMargin = new Padding(0);
         closeButton.Location = new Point(850, 5);
         closeButton.Name = "closeButton";
         closeButton.Size = new Size(29, 22);
         closeButton.TabIndex = 2;
         closeButton.UseVisualStyleBackColor = false;
         closeButton.Click += CloseButton_Click;
         // 
         // minimizeButton
         // 
         minimizeButton.BackColor = Color.White;
         minimizeButton.FlatAppearance.BorderSize = 0;
         minimizeButton.FlatAppearance.MouseOverImage = Resource.SmartUI_BTN_Min_hover;
         minimizeButton.Image = Resource.SmartUI_BTN_Min;
         minimizeButton.ImageMargin = new Padding(0);
         minimizeButton.Location = new Point(821, 5);
         minimizeButton.Name = "minimizeButton";
         minimizeButton.Size = new Size(29, 22);
         minimizeButton.TabIndex = 3;
         minimizeButton.UseVisualStyleBackColor = false;
         minimizeButton.Click += MinimizeButton_Click;
         // 
         // headlineLabel
         // 
         headlineLabel.AutoEllipsis = true;
         headlineLabel.BackColor = Color.White;
         headlineLabel.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         headlineLabel.ForeColor = Color.Black;
         headlineLabel.Location = new Point(28, 46);
         headlineLabel.MouseOverForeColor = Color.Empty;
         headlineLabel.Name = "headlineLabel";
         headlineLabel.Size = new Size(820, 25);
         headlineLabel.TabIndex = 6;
         // 
         // tabControl
         // 
         tabControl.BackColor = Color.FromArgb(250, 250, 250);
         tabControl.Controls.Add(iconGallery);
         tabControl.Controls.Add(customIcon);
         tabControl.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         tabControl.ForeColor = Color.Black;
         tabControl.InactiveForeColor = Color.FromArgb(175, 175, 175);
         tabControl.ItemSize = new Size(2147483647, 20);
         tabControl.Location = new Point(28, 104);
         tabControl.Name = "tabControl";
         tabControl.Size = new Size(851, 515);
         tabControl.TabIndex = 0;
         tabControl.Selected += TabControl_Selected;
         // 
         // iconGallery
         // 
         iconGallery.Controls.Add(searchFilter);
         iconGallery.Controls.Add(dataGridView);
         iconGallery.Controls.Add(verticalScrollBar);
         iconGallery.Location = new Point(0, 27);
         iconGallery.Name = "iconGallery";
         iconGallery.Size = new Size(851, 515);
         iconGallery.TabIndex = 2;
         iconGallery.ControlCreated += IconGallery_ControlCreated;
         // 
         // searchFilter
         // 
         searchFilter.BackColor = Color.White;
         searchFilter.BorderColor = Color.FromArgb(217, 217, 217);
         searchFilter.Cursor = Cursors.IBeam;
         searchFilter.Font = new Font("Tahoma", 12F, FontStyle.Italic, GraphicsUnit.Pixel, 0);
         searchFilter.ForeColor = Color.FromArgb(200, 200, 200);
         searchFilter.Location = new Point(0, 20);
         searchFilter.Name = "searchFilter";
         searchFilter.Padding = new Padding(7, 6, 7, 6);
         searchFilter.Size = new Size(802, 28);
         searchFilter.TabIndex = 0;
         searchFilter.TextChanged += SearchFilter_TextChanged;
         searchFilter.Enter += SearchFilter_Enter;
         searchFilter.Leave += SearchFilter_Leave;
         // 
         // dataGridView
         // 
         dataGridView.AllowUserToAddRows = false;
         dataGridView.AllowUserToDeleteRows = false;
         dataGridView.AllowUserToResizeColumns = false;
         dataGridView.AllowUserToResizeRows = false;
         dataGridView.BackgroundColor = Color.FromArgb(250, 250, 250);
         dataGridView.BorderStyle = BorderStyle.None;
         dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
         dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
         dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
         dataGridView.ColumnHeadersVisible = false;
         dataGridView.Columns.AddRange(new DataGridViewColumn[] { column1, column2, column3, column4, column5, column6, column7, column8, column9, column10, column11, column12, column13, column14, column15, column16 });
         dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle2.BackColor = Color.FromArgb(250, 250, 250);
         dataGridViewCellStyle2.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         dataGridViewCellStyle2.ForeColor = Color.Black;
         dataGridViewCellStyle2.NullValue = null;
         dataGridViewCellStyle2.Padding = new Padding(13);
         dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(0, 170, 230);
         dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
         dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
         dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
         dataGridView.Location = new Point(0, 71);
         dataGridView.MultiSelect = false;
         dataGridView.Name = "dataGridView";
         dataGridView.RowHeadersVisible = false;
         dataGridView.RowTemplate.Height = 50;
         dataGridView.RowTemplate.ReadOnly = true;
         dataGridView.RowTemplate.Resizable = DataGridViewTriState.False;
         dataGridView.ScrollBars = ScrollBars.None;
         dataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
         dataGridView.ShowEditingIcon = false;
         dataGridView.Size = new Size(802, 417);
         dataGridView.TabIndex = 1;
         dataGridView.VerticalScrollBar = null;
         dataGridView.VirtualMode = true;
         dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
         dataGridView.CellMouseEnter += DataGridView_CellMouseEnter;
         dataGridView.CellMouseLeave += DataGridView_CellMouseLeave;
         dataGridView.CellToolTipTextNeeded += DataGridView_CellToolTipTextNeeded;
         dataGridView.CellValueNeeded += DataGridView_CellValueNeeded;
         dataGridView.SelectionChanged += DataGridView_SelectionChanged;
         // 
         // column1
         // 
         dataGridViewCellStyle3.NullValue = null;
         column1.DefaultCellStyle = dataGridViewCellStyle3;
         column1.HeaderText = "";
         column1.Name = "column1";
         column1.Width = 50;
         // 
         // column2
         // 
         dataGridViewCellStyle4.NullValue = null;
         column2.DefaultCellStyle = dataGridViewCellStyle4;
         column2.HeaderText = "";
         column2.Name = "column2";
         column2.Width = 50;
         // 
         // column3
         // 
         dataGridViewCellStyle5.NullValue = null;
         column3.DefaultCellStyle = dataGridViewCellStyle5;
         column3.HeaderText = "";
         column3.Name = "column3";
         column3.Width = 50;
         // 
         // column4
         // 
         dataGridViewCellStyle6.NullValue = null;
         column4.DefaultCellStyle = dataGridViewCellStyle6;
         column4.HeaderText = "";
         column4.Name = "column4";
         column4.Width = 50;
         // 
         // column5
         // 
         dataGridViewCellStyle7.NullValue = null;
         column5.DefaultCellStyle = dataGridViewCellStyle7;
         column5.HeaderText = "";
         column5.Name = "column5";
         column5.Width = 50;
         // 
         // column6
         // 
         dataGridViewCellStyle8.NullValue = null;
         column6.DefaultCellStyle = dataGridViewCellStyle8;
         column6.HeaderText = "";
         column6.Name = "column6";
         column6.Width = 50;
         // 
         // column7
         // 
         dataGridViewCellStyle9.NullValue = null;
         column7.DefaultCellStyle = dataGridViewCellStyle9;
         column7.HeaderText = "";
         column7.Name = "column7";
         column7.Width = 50;
         // 
         // column8
         // 
         dataGridViewCellStyle10.NullValue = null;
         column8.DefaultCellStyle = dataGridViewCellStyle10;
         column8.HeaderText = "";
         column8.Name = "column8";
         column8.Width = 50;
         // 
         // column9
         // 
         dataGridViewCellStyle11.NullValue = null;
         column9.DefaultCellStyle = dataGridViewCellStyle11;
         column9.HeaderText = "";
         column9.Name = "column9";
         column9.Width = 50;
         // 
         // column10
         // 
         dataGridViewCellStyle12.NullValue = null;
         column10.DefaultCellStyle = dataGridViewCellStyle12;
         column10.HeaderText = "";
         column10.Name = "column10";
         column10.Width = 50;
         // 
         // column11
         // 
         dataGridViewCellStyle13.NullValue = null;
         column11.DefaultCellStyle = dataGridViewCellStyle13;
         column11.HeaderText = "";
         column11.Name = "column11";
         column11.Width = 50;
         // 
         // column12
         // 
         dataGridViewCellStyle14.NullValue = null;
         column12.DefaultCellStyle = dataGridViewCellStyle14;
         column12.HeaderText = "";
         column12.Name = "column12";
         column12.Width = 50;
         // 
         // column13
         // 
         dataGridViewCellStyle15.NullValue = null;
         column13.DefaultCellStyle = dataGridViewCellStyle15;
         column13.HeaderText = "";
         column13.Name = "column13";
         column13.Width = 50;
         // 
         // column14
         // 
         dataGridViewCellStyle16.NullValue = null;
         column14.DefaultCellStyle = dataGridViewCellStyle16;
         column14.FillWeight = 50F;
         column14.Name = "column14";
         column14.Width = 50;
         // 
         // column15
         // 
         dataGridViewCellStyle17.NullValue = null;
         column15.DefaultCellStyle = dataGridViewCellStyle17;
         column15.HeaderText = "";
         column15.Name = "column15";
         column15.Width = 50;
         // 
         // column16
         // 
         dataGridViewCellStyle18.NullValue = null;
         column16.DefaultCellStyle = dataGridViewCellStyle18;
         column16.HeaderText = "";
         column16.Name = "column16";
         column16.Width = 50;
         // 
         // verticalScrollBar
         // 
         verticalScrollBar.Location = new Point(821, 71);
         verticalScrollBar.Name = "verticalScrollBar";
         verticalScrollBar.Size = new Size(9, 400);
         verticalScrollBar.TabIndex = 2;
         verticalScrollBar.TabStop = true;
         // 
         // customIcon
         // 
         customIcon.Controls.Add(dragNDropArea);
         customIcon.Controls.Add(infoText1);
         customIcon.Controls.Add(infoText2);
         customIcon.Location = new Point(0, 27);
         customIcon.Name = "customIcon";
         customIcon.Size = new Size(851, 515);
         customIcon.TabIndex = 4;
         customIcon.ControlCreated += CustomIcon_ControlCreated;
         // 
         // dragNDropArea
         // 
         dragNDropArea.AllowDrop = true;
         dragNDropArea.Controls.Add(chooseFileButton);
         dragNDropArea.Controls.Add(dragNDropLabel);
         dragNDropArea.Controls.Add(dragNDropImage);
         dragNDropArea.Controls.Add(previewLabel);
         dragNDropArea.Controls.Add(previewImage);
         dragNDropArea.FlatAppearance.BorderColor = Color.FromArgb(175, 175, 175);
         dragNDropArea.FlatAppearance.BorderDashStyle = DashStyle.Dash;
         dragNDropArea.Location = new Point(112, 40);
         dragNDropArea.Name = "dragNDropArea";
         dragNDropArea.Size = new Size(600, 290);
         dragNDropArea.TabIndex = 7;
         dragNDropArea.DragDrop += DragNDropArea_DragDrop;
         dragNDropArea.DragOver += DragNDropArea_DragOver;
         // 
         // chooseFileButton
         // 
         chooseFileButton.FlatAppearance.BorderColor = Color.FromArgb(217, 217, 217);
         chooseFileButton.FlatAppearance.MouseOverBorderColor = Color.FromArgb(102, 102, 102);
         chooseFileButton.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         chooseFileButton.Image = null;
         chooseFileButton.ImageMargin = new Padding(0);
         chooseFileButton.Location = new Point(240, 224);
         chooseFileButton.Name = "chooseFileButton";
         chooseFileButton.Size = new Size(120, 26);
         chooseFileButton.TabIndex = 2;
         chooseFileButton.UseVisualStyleBackColor = true;
         chooseFileButton.Click += ChooseFileButton_Click;
         chooseFileButton.DragDrop += DragNDropArea_DragDrop;
         // 
         // dragNDropLabel
         // 
         dragNDropLabel.Font = new Font("Tahoma", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         dragNDropLabel.ForeColor = Color.FromArgb(140, 140, 140);
         dragNDropLabel.Location = new Point(31, 187);
         dragNDropLabel.MinimumSize = new Size(540, 20);
         dragNDropLabel.MouseOverForeColor = Color.Empty;
         dragNDropLabel.Name = "dragNDropLabel";
         dragNDropLabel.Size = new Size(540, 20);
         dragNDropLabel.TabIndex = 1;
         dragNDropLabel.TextAlign = ContentAlignment.MiddleCenter;
         dragNDropLabel.DragDrop += DragNDropArea_DragDrop;
         // 
         // dragNDropImage
         // 
         dragNDropImage.Image = Resource.SmartUI_DragDrop;
         dragNDropImage.InitialImage = Resource.SmartUI_DragDrop;
         dragNDropImage.Location = new Point(251, 52);
         dragNDropImage.Name = "dragNDropImage";
         dragNDropImage.Size = new Size(100, 100);
         dragNDropImage.SizeMode = PictureBoxSizeMode.CenterImage;
         dragNDropImage.TabIndex = 0;
         dragNDropImage.TabStop = false;
         dragNDropImage.DragDrop += DragNDropArea_DragDrop;
         // 
         // previewLabel
         // 
         previewLabel.DataBindings.Add(new Binding("Visible", previewImage, "Visible", true));
         previewLabel.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         previewLabel.ForeColor = Color.FromArgb(200, 200, 200);
         previewLabel.Location = new Point(31, 127);
         previewLabel.MinimumSize = new Size(540, 14);
         previewLabel.MouseOverForeColor = Color.Empty;
         previewLabel.Name = "previewLabel";
         previewLabel.Size = new Size(540, 20);
         previewLabel.TabIndex = 1;
         previewLabel.TextAlign = ContentAlignment.MiddleCenter;
         previewLabel.DragDrop += DragNDropArea_DragDrop;
         // 
         // previewImage
         // 
         previewImage.Location = new Point(286, 84);
         previewImage.Name = "previewImage";
         previewImage.Size = new Size(24, 24);
         previewImage.SizeMode = PictureBoxSizeMode.CenterImage;
         previewImage.TabIndex = 0;
         previewImage.TabStop = false;
         previewImage.DragDrop += DragNDropArea_DragDrop;
         // 
         // infoText1
         // 
         infoText1.BackColor = Color.FromArgb(250, 250, 250);
         infoText1.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         infoText1.ForeColor = Color.FromArgb(140, 140, 140);
         infoText1.Format = "HTML Format";
         infoText1.Location = new Point(114, 351);
         infoText1.Name = "infoText1";
         infoText1.ScrollBars = RichTextBoxScrollBars.None;
         infoText1.Size = new Size(600, 60);
         infoText1.TabIndex = 8;
         infoText1.TextAlign = HorizontalAlignment.Center;
         // 
         // infoText2
         // 
         infoText2.BackColor = Color.FromArgb(250, 250, 250);
         infoText2.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
         infoText2.ForeColor = Color.FromArgb(140, 140, 140);
         infoText2.LinkArea = new LinkArea(14, 20);
         infoText2.LinkBehavior = LinkBehavior.HoverUnderline;
         infoText2.LinkColor = Color.FromArgb(0, 170, 230);
         infoText2.Location = new Point(114, 421);
         infoText2.Name = "infoText2";
         infoText2.Size = new Size(600, 14);
         infoText2.TabIndex = 9;
         infoText2.TabStop = true;
         infoText2.TextAlign = ContentAlignment.MiddleCenter;
         infoText2.UseCompatibleTextRendering = true;
         infoText2.LinkClicked += InfoText2_LinkClicked;
         // 
         // IconSelector
         // 
         AutoScaleMode = AutoScaleMode.None;
         BackColor = Color.FromArgb(250, 250, 250);
         BackgroundImage = Resource.IconSelectorBack;
         BackgroundImageLayout = ImageLayout.None;
         ClientSize = new Size(880, 680);
         Controls.Add(tabControl);
         Controls.Add(headlineLabel);
         Controls.Add(minimizeButton);
         Controls.Add(closeButton);
         Controls.Add(selectButton);
         Controls.Add(cancelButton);
         DoubleBuffered = true;
         FormBorderStyle = FormBorderStyle.None;
         MaximizeBox = false;
         Name = "IconSelector";
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         tabControl.ResumeLayout(false);
         iconGallery.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
         customIcon.ResumeLayout(false);
         dragNDropArea.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)dragNDropImage).EndInit();
         ((System.ComponentModel.ISupportInitialize)previewImage).EndInit();
         ((System.ComponentModel.ISupportInitialize)infoText1).EndInit();
         ResumeLayout(false);
      }
      #endregion
   }
}
