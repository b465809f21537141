/*
 * A borderless topmost popup that records one key combination. It is placed over a given button
 * and shows a single FlyoutButton whose text becomes the names of the held modifiers and key as
 * each key goes down. The last key event is kept in Shortcut. The popup closes on the first key
 * release or when it loses activation, so callers read Shortcut and Text after it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteZa.Win32;
using Point = System.Drawing.Point;

namespace BriteZa.SmartUi
{
	public class ShortcutEditor : FormKeyFilter
	{
		private System.ComponentModel.IContainer components;
		private FlyoutButton EditText;

		public ShortcutEditor(FlyoutButton button) : this()
		{
            SuspendLayout();

            Location = button.PointToScreen(Point.Empty);
			// EditText keeps the full button size while the form is 22 pixels narrower, so the
			// right edge of EditText lies outside the form.
			EditText.Size = button.Size;
			EditText.Image = Resource.UserDefinedMacros;
			EditText.OwnerDrawText = EmbeddedResources.GetString("MacroRecording");
			EditText.Focus = true;
			// For example, a 180x28 button gives a 158x28 form.
			Size size = button.Size - new Size(22, 0);
			Size = size;
			ResumeLayout(false);
			EnableKeyFilter = true;
        }

		private ShortcutEditor() : base(WindowExStyles.TopMost)
		{
            InitializeComponent();
        }

		public KeyEventArgs Shortcut { get; set; }
		
		public string Text
		{
			get 
			{
				return EditText.OwnerDrawText;
			}
			set
			{
				EditText.OwnerDrawText = value;
			}
		}

		public Image Image
		{
			get
			{
				return EditText.Image;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return true;
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			Close();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Replaces the italic placeholder style once real input arrives.
			EditText.Font = new Font(EditText.Font, System.Drawing.FontStyle.Regular);

			Shortcut = e;
			Keys key = e.KeyCode;
			string text = string.Empty;
			// Names are joined in a fixed order: Ctrl, Alt, Shift, Win, then the key. If the
			// pressed key is itself a held modifier, it is set to None so its name is not added
			// twice. For example, holding Ctrl and then pressing Shift gives "Ctrl name+Shift
			// name" with no trailing key.
			if (e.Control)
			{
				text += HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)Keys.ControlKey));
				if (key == Keys.ControlKey)
				{
					key = Keys.None;
				}
			}
			if (e.Alt)
			{
				if (text.Length > 0)
				{
					text += "+";
				}
				text += HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)Keys.Menu));
				if (key == Keys.Menu)
				{
					key = Keys.None;
				}
			}
			if (e.Shift)
			{
				if (text.Length > 0)
				{
					text += "+";
				}
				text += HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)Keys.ShiftKey));
				if (key == Keys.ShiftKey)
				{
					key = Keys.None;
				}
			}
			if (e.WinKey)
			{
				if (text.Length > 0)
				{
					text += "+";
				}
				text += HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)Keys.LWin));
				if (key == Keys.LWin)
				{
					key = Keys.None;
				}
			}
			if (key != Keys.None)
			{
				if (text.Length > 0)
				{
					text += "+";
				}
				text += HIDUsageTable.HIDUsageIDToName(HIDUsageTable.VKToHIDUsageID((uint)key));
			}
			EditText.OwnerDrawText = text;
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// Closing on the first release fixes the combination shown at that moment.
			Close();
		}

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			Keys key = e.KeyCode;
			// Marks Up and Down as input keys so they reach OnKeyDown instead of being used for
			// navigation.
			if (key == Keys.Up || key == Keys.Down)
			{
				e.IsInputKey = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Visual Studio Generated Code

		private void InitializeComponent()
		{
            this.EditText = new BriteZa.SmartUi.FlyoutButton();
            this.SuspendLayout();
            // 
            // EditText
            // 
            this.EditText.BackColor = System.Drawing.Color.White;
            this.EditText.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))));
            this.EditText.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.EditText.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.EditText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.EditText.Location = new System.Drawing.Point(0, 0);
            this.EditText.Margin = new System.Windows.Forms.Padding(0);
            this.EditText.Name = "EditText";
            this.EditText.OwnerDrawText = "Type a shortcut...";
            this.EditText.ShowIcon = true;
            this.EditText.Size = new System.Drawing.Size(156, 28);
            this.EditText.TabIndex = 0;
            this.EditText.TabStop = false;
            this.EditText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EditText.UseVisualStyleBackColor = true;
            // 
            // ShortcutEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(158, 28);
            this.ControlBox = false;
            this.Controls.Add(this.EditText);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShortcutEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Quick Macro";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.ResumeLayout(false);

        }

		#endregion
	}
}
