/*
 * Renders the canvas of twelve button controls and an info line into System.Drawing bitmaps,
 * encodes them as one uncompressed multi-page TIFF in a memory stream, and writes that stream to a
 * file. A profile change compares each button's new text and icon with what is shown and tags the
 * changed buttons. It then renders shrinking frames of the old content and growing frames of the
 * new content. A change to the info line alone, or a layout change, renders a single frame
 * instead. Every render path fills the shared stream field before WriteFile consumes it. A failed
 * write puts the stream back and a one-shot timer retries it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Timers;

using Image = System.Windows.Controls.Image;
using Color = System.Drawing.Color;
using EncoderParameters = System.Drawing.Imaging.EncoderParameters;
using Size = System.Windows.Size;
using Timer = System.Timers.Timer;

namespace BriteZa.VirtualLCD
{
	public partial class SMELCD : OnScreenDisplay, IDisposable
	{
		private enum ZoomDirection
		{
			ZoomIn,
			ZoomOut
		}

		public SMELCD()
		{
			Pid = 50739;
			InitializeComponent();
			Border = Canvas;

			// Each key is passed to ProfileData.GetText and GetImageSource, so the keys must match
			// the profile's button identifiers.
			ButtonControls = new Dictionary<string, (Border border, TextBlock text, Image image)>
			{
				{ "V3DK_1", ( V3DK_1, V3DK_1_Text, V3DK_1_Image ) },
				{ "V3DK_2", ( V3DK_2, V3DK_2_Text, V3DK_2_Image ) },
				{ "V3DK_3", ( V3DK_3, V3DK_3_Text, V3DK_3_Image ) },
				{ "V3DK_4", ( V3DK_4, V3DK_4_Text, V3DK_4_Image ) },
				{ "V3DK_5", ( V3DK_5, V3DK_5_Text, V3DK_5_Image ) },
				{ "V3DK_6", ( V3DK_6, V3DK_6_Text, V3DK_6_Image ) },
				{ "V3DK_7", ( V3DK_7, V3DK_7_Text, V3DK_7_Image ) },
				{ "V3DK_8", ( V3DK_8, V3DK_8_Text, V3DK_8_Image ) },
				{ "V3DK_9", ( V3DK_9, V3DK_9_Text, V3DK_9_Image ) },
				{ "V3DK_10", ( V3DK_10, V3DK_10_Text, V3DK_10_Image ) },
				{ "V3DK_11", ( V3DK_11, V3DK_11_Text, V3DK_11_Image ) },
				{ "V3DK_12", ( V3DK_12, V3DK_12_Text, V3DK_12_Image ) },
			};
			// Starting blank keeps IsEmpty true until a profile arrives, so a layout change before
			// then writes nothing.
			Infoline_Text.Text = String.Empty;
			foreach (var b in ButtonControls.Select(x => x.Value))
			{
				var text = b.Content;
				var image = b.Icon;
				text.Text = String.Empty;
				image.Source = null;
			}

			string directory = String.Empty;
			string filename = "sp3.lcdcfg";
			// GetDir fills directory by reference; WriteFile appends ".tiff", giving
			// directory\sp3.lcdcfg.tiff.
			BriteZa.Lcd.LcdCfg.GetDir(ref directory, true);
			bitmapFilename = directory + "\\" + filename;

			// One-shot timer: it fires once per Start, and WriteFile starts it again after each
			// failed attempt.
			retryWriteTimer.AutoReset = false;
			retryWriteTimer.Elapsed += RetryWriteTimer_Elapsed;
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected override void OnProfileChanged(ProfileChangedEventArgs e)
		{
			if (IsClosed) return;

			if (e?.Data != null)
			{
				// Taken before UpdateInfoline overwrites Infoline_Text, because the comparison is
				// against the text currently shown.
				var isInfolineChanged = IsInfolineChanged(e.Data);
				if (IsContentChanged(e.Data))
				{
					// Cancels a pending retry, since the new render replaces the stream that the
					// retry would write.
					retryWriteTimer.Stop();
					UpdateInfoline(e.Data);
					// Zoom-out frames are rendered while the old content is still in the controls,
					// scaling only the buttons that IsContentChanged tagged.
					using (var zoomOut = CreateZoomAnimation(ZoomDirection.ZoomOut))
					{
						SetControlContent(e.Data);
						// Styles and visibility must match the new content before the zoom-in
						// frames are rendered.
						UpdateLayout();
						using (var zoomIn = CreateZoomAnimation(ZoomDirection.ZoomIn))
						{
							// Zoom-out frames come first: with 5 out and 5 in, images[0..4] shrink
							// and images[5..9] grow.
							var images = new System.Drawing.Image[zoomOut.Length + zoomIn.Length];
							int j = 0;
							for (int i = 0; i < zoomOut.Length; i++, j++) images[j] = zoomOut[i];

							for (int i = 0; i < zoomIn.Length; i++)
							{
								images[j] = zoomIn[i];
								j++;
							}

							stream = new MemoryStream();
							WriteTo(stream, images);
						}
					}
					// By now both frame arrays are disposed; the stream already holds the encoded
					// bytes.
					WriteFile();
				}
				else if (isInfolineChanged)
				{
					retryWriteTimer.Stop();
					UpdateInfoline(e.Data);
					var image = RenderWindow();
					stream = new MemoryStream();
					WriteTo(stream, (System.Drawing.Image[])image);
					image.Dispose();
					WriteFile();
				}
			}
		}

		protected override void OnLayoutChanged(BriteZa.Lcd.LayoutChangedEventArgs e)
		{
			// An intensity of zero disables the display, and no file is written for this layout.
			Enable = e.Layout.LCDIntensity != 0;

			if (Enable)
			{
				UpdateLayout();
				// Skips writing when nothing is shown, for example before the first profile has
				// arrived.
				if (!IsEmpty())
				{
					retryWriteTimer.Stop();
					DisposableArray<System.Drawing.Image> images = RenderWindow();
					try
					{
						stream = new MemoryStream();
						WriteTo(stream, (System.Drawing.Image[])images);
					}
					finally
					{
						images.Dispose();
					}
					WriteFile();
				}
			}
		}

		/// <summary>
		/// Only the disposing path releases the timer and stream; either path sets the flag, so
		/// repeated calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					retryWriteTimer?.Dispose();
					stream?.Dispose();

					retryWriteTimer = null;
					stream = null;
				}

				disposed = true;
			}
		}

		/// <summary>
		/// Inspects the displayed controls rather than profile data: any info line text, button
		/// text or icon counts as content.
		/// </summary>
		private bool IsEmpty()
		{
			if (Infoline_Text.Text.Length > 0) return false;
			foreach (var b in ButtonControls.Select(x => x.Value))
			{
				var text = b.Content;
				var image = b.Icon;
				if (text.Text.Length > 0 ||
					image.Source != null)
				{
					return false;
				}
			}
			return true;
		}

		private bool IsInfolineChanged(ProfileData sp3)
		{
			if (Infoline_Text.Text != sp3.InfoLine) return true;
			
			return false;
		}

		/// <summary>
		/// Reference-equal sources and two nulls match. One null, or any pair that is not both
		/// BitmapImage, counts as different. Otherwise size, format and raw pixels are compared.
		/// Example: a 32-bit format gives (32+7)/8 = 4 bytes per pixel, so a 48-pixel-wide image
		/// has a stride of 192.
		/// </summary>
		private bool Equals(ImageSource left, ImageSource right)
		{
			if(object.Equals(left, right)) return true;
            if(left == null && right == null) return true;
            if(!(left is BitmapImage leftBitmapImage) || !(right is BitmapImage rightBitmapImage)) return false;
            if(!leftBitmapImage.Width.Equals(rightBitmapImage.Width) || 
				!leftBitmapImage.Height.Equals(rightBitmapImage.Height)) return false;
            if(!leftBitmapImage.Format.Equals(rightBitmapImage.Format)) return false;
            int bytesPerPixel = (leftBitmapImage.Format.BitsPerPixel + 7) / 8;
            int stride = leftBitmapImage.PixelWidth * bytesPerPixel;
            byte[] leftPixels = new byte[leftBitmapImage.PixelHeight * stride];
            byte[] rightPixels = new byte[leftBitmapImage.PixelHeight * stride];    
            leftBitmapImage.CopyPixels(leftPixels, stride, 0);
            rightBitmapImage.CopyPixels(rightPixels, stride, 0); 
            if (!leftPixels.SequenceEqual(rightPixels)) return false;
            return true;
		}

		/// <summary>
		/// Text is ignored in IconsOnly style and icons in TextOnly style. The loop never stops
		/// early, so every Border.Tag is refreshed to a bool that CreateZoomAnimation later
		/// unboxes.
		/// </summary>
		private bool IsContentChanged(ProfileData sp3)
		{
			bool hasChanged = false;

			foreach (var button in ButtonControls)
			{
				var image = sp3.GetImageSource(button.Key, new Size(button.Value.Icon.Width, button.Value.Icon.Height));
				if (
					(Layout.ButtonStyle != BriteZa.Lcd.ButtonStyle.IconsOnly && button.Value.Content.Text != sp3.GetText(button.Key)) ||
					(Layout.ButtonStyle != BriteZa.Lcd.ButtonStyle.TextOnly && !Equals(button.Value.Icon.Source, image))
					)
				{
					hasChanged = true;
					button.Value.Border.Tag = true;
				}
				else
				{
					button.Value.Border.Tag = false;
				}
			}
			return hasChanged;
		}

		/// <summary>
		/// The last image is saved first as page one, and the others are appended in order. Frames
		/// [A,B,C] therefore become pages C, A, B. An empty array fails at images[-1].
		/// </summary>
		private void WriteTo(System.IO.Stream stream, System.Drawing.Image[] images)
		{
			var encoder = ImageCodecInfo.GetImageEncoders().First(i => i.MimeType == "image/tiff");
			Bitmap bitmap;
			using (var parameters1 = new EncoderParameters(3))
			{
				parameters1.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
				parameters1.Param[1] = new EncoderParameter(Encoder.Quality, (long)100);
				parameters1.Param[2] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionNone);
				bitmap = images[images.Length - 1] as System.Drawing.Bitmap;
				bitmap.Save(stream, encoder, parameters1);
			}

			using (var parameters2 = new EncoderParameters(2))
			{
				parameters2.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
				parameters2.Param[1] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionNone);
				for (int i = 0; i < images.Length - 1; i++)
				{
					bitmap.SaveAdd(images[i] as System.Drawing.Bitmap, parameters2);
				}
			}

			using (var parameters3 = new EncoderParameters(1))
			{
				parameters3.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
				bitmap.SaveAdd(parameters3);
			}

			// WriteFile only writes a stream whose position is zero.
			stream.Position = 0;
		}

		private void UpdateInfoline(ProfileData sp3)
		{
			Infoline_Text.Text = sp3.InfoLine;
			Infoline_Image.Source = sp3.GetAppImage(new Size(Infoline_Image.Width, Infoline_Image.Height));
		}

		/// <summary>
		/// A button with an icon but no text always shows its icon. Text whose icon is collapsed
		/// always shows in TextOnlyText style. ButtonStyle only decides what is shown when a button
		/// has both.
		/// </summary>
		private void UpdateLayout()
		{
			var textStyle = Layout.TextSize switch
			{
				BriteZa.Lcd.TextSize.Large => (System.Windows.Style)FindResource("LargeText"),
				_ => (System.Windows.Style)FindResource("SmallText"),
			};
			var textOnlyStyle = (System.Windows.Style)FindResource("TextOnlyText");
			var textVisibility = Layout.ButtonStyle != BriteZa.Lcd.ButtonStyle.IconsOnly ? Visibility.Visible : Visibility.Collapsed;
			var imageVisibility = Layout.ButtonStyle != BriteZa.Lcd.ButtonStyle.TextOnly ? Visibility.Visible : Visibility.Collapsed;
			foreach (var button in ButtonControls.Select(x => x.Value))
			{
				var text = button.Content;
				var image = button.Icon;
				if (image.Source == null)
				{
					image.Visibility = Visibility.Collapsed;
				}
				else
				{
					image.Visibility = text.Text.Length == 0 ? Visibility.Visible : imageVisibility;
				}
				if (text.Text.Length == 0)
				{
					text.Visibility = Visibility.Collapsed;
				}
				else
				{
					if (image.Visibility == Visibility.Collapsed)
					{
						text.Style = textOnlyStyle;
						text.Visibility = Visibility.Visible;
					}
					else
					{
						text.Style = textStyle;
						text.Visibility = textVisibility;
					}
				}
			}
		}

		private void SetControlContent(ProfileData sp3)
		{
			foreach (var button in ButtonControls)
			{
				button.Value.Icon.Source = sp3.GetImageSource(button.Key, new Size(button.Value.Icon.Width, button.Value.Icon.Height));
				button.Value.Content.Text = sp3.GetText(button.Key);
			}
		}

		private System.Drawing.Bitmap ConvertToInvertedBitmap(System.Windows.Media.Imaging.BitmapSource source)
		{
			System.Windows.Media.Imaging.BitmapSource wpfBitmapSource = source;

			// The bitmap is 24-bit, but LockBits requests a 32bppArgb buffer. This matches the
			// layout that CopyPixels writes, and GDI+ converts it back into the bitmap on
			// UnlockBits.
			var bitmap = new System.Drawing.Bitmap(wpfBitmapSource.PixelWidth, wpfBitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			var data = bitmap.LockBits(
				new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
				System.Drawing.Imaging.ImageLockMode.WriteOnly,
				System.Drawing.Imaging.PixelFormat.Format32bppArgb
			);

			// Int32Rect.Empty copies the whole source into the locked buffer row by row.
			wpfBitmapSource.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);

			bitmap.UnlockBits(data);
			return bitmap;
		}

		/// <summary>
		/// Forces a layout pass. If that is not enough, it blocks in a Render-priority Invoke until
		/// SleepWithMessageLoop finds measure and arrange valid.
		/// </summary>
		private void WaitForLayoutValid()
		{
			if (!Canvas.IsMeasureValid || !Canvas.IsArrangeValid)
			{
				Canvas.UpdateLayout();
				Canvas.Dispatcher.Invoke(() => SleepWithMessageLoop(DispatcherPriority.ContextIdle), System.Windows.Threading.DispatcherPriority.Render);
			}
		}

		/// <summary>
		/// Each pass that still finds the layout invalid nests another Invoke at the given
		/// priority. Dispatcher work waiting ahead of it can run first, so the call returns only
		/// once the layout is valid.
		/// </summary>
		private void SleepWithMessageLoop(DispatcherPriority priority)
		{
			if (!Canvas.IsMeasureValid || !Canvas.IsArrangeValid)
			{
				Canvas.Dispatcher.Invoke(() => SleepWithMessageLoop(priority), priority);
			}
		}

		/// <summary>
		/// Produces one unscaled frame. Button transforms are reset at the end of every zoom
		/// animation, so nothing is left scaled.
		/// </summary>
		private DisposableArray<System.Drawing.Image> RenderWindow()
		{
			DisposableArray<System.Drawing.Image> images = default;
			try
			{
				images = new DisposableArray<System.Drawing.Image>(1);

				// Adding 0.5 before truncation rounds to the nearest pixel, so 319.6 becomes 320.
				int width = (int)(Canvas.Width + 0.5);
				int height = (int)(Canvas.Height + 0.5);
				double dpiX = 96.0;
				double dpiY = 96.0;
				var lastFrame = new Size(width, height);
				Canvas.Measure(lastFrame);
				Canvas.InvalidateMeasure();
				Canvas.InvalidateArrange();

				WaitForLayoutValid();

				var renderer = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Default);
				renderer.Render(Canvas);
				images[0] = ConvertToInvertedBitmap(renderer);
			}
			catch(Exception e)
			{
				DebugPrintStackTrace(e);
				throw;
			}

			return images;
		}

		/// <summary>
		/// The frame count comes from settings. Every frame reuses one RenderTargetBitmap at 96 DPI
		/// and the canvas's rounded size.
		/// </summary>
		private DisposableArray<System.Drawing.Image> CreateZoomAnimation(ZoomDirection direction)
		{
			DisposableArray<System.Drawing.Image> images = default;
			try
			{
				int frames = direction switch
				{
					ZoomDirection.ZoomIn => Properties.Settings.Default.SME_ZoomInFrames,
					_ => Properties.Settings.Default.SME_ZoomOutFrames,
				};
				images = new DisposableArray<System.Drawing.Image>(frames);

				int width = (int)(Canvas.Width + 0.5);
				int height = (int)(Canvas.Height + 0.5);
				double dpiX = 96.0;
				double dpiY = 96.0;
				var lastFrame = new Size(width, height);
				Canvas.Measure(lastFrame);
				Canvas.InvalidateMeasure();
				Canvas.InvalidateArrange();

				WaitForLayoutValid();

				var renderer = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Default);

				for (int i = 0; i < frames; i++)
				{
					float scale;
					if (direction == ZoomDirection.ZoomIn)
					{
						// With 4 frames, zoom-in scales are 0.25, 0.5, 0.75 and 1.0, ending at
						// full size. Zoom-out gives 0.75, 0.5, 0.25 and 0, ending fully shrunk.
						scale = (float)(i + 1) / frames;
					}
					else
					{
						scale = (float)(frames - i - 1) / frames;
					}

					foreach (var border in ButtonControls.Select(x => x.Value.Border))
					{
						var stackPanel = border.Child as StackPanel;
						// Untagged buttons render unscaled, so only the changed buttons animate.
						if ((bool)border.Tag)
						{
							stackPanel.RenderTransform = new ScaleTransform(scale, scale);
						}
						else
						{
							stackPanel.RenderTransform = null;
						}
					}

					Canvas.Measure(lastFrame);
					Canvas.InvalidateMeasure();
					Canvas.InvalidateArrange();

					WaitForLayoutValid();

					renderer.Render(Canvas);
					images[i] = ConvertToInvertedBitmap(renderer);

					// Clears the target so the next frame is not drawn over this one.
					renderer.Clear();
				}

				// Restores full size for later renders, which reuse the same controls.
				foreach (var border in ButtonControls.Select(x => x.Value.Border))
				{
					(border.Child as StackPanel).RenderTransform = null;
				}
			}
			catch(Exception e)
			{
				DebugPrintStackTrace(e);
				throw;
			}

			return images;
		}

		/// <summary>
		/// Takes the stream out of the field before writing. Success, or a stream that is null,
		/// empty or not at position zero, ends with it disposed. An ObjectDisposedException drops
		/// it. Any other failure puts it back in the field and starts the retry timer.
		/// </summary>
		private void WriteFile()
		{
			var memoryStream = stream;
			try
			{
				stream = null;
				if (memoryStream != null && memoryStream.Length > 0 && memoryStream.Position == 0)
				{
					using (var fileStream = new FileStream(bitmapFilename + ".tiff", FileMode.Create, FileAccess.Write))
					{
						memoryStream.WriteTo(fileStream);
					}
				}
			}
			catch (ObjectDisposedException) { memoryStream = null; }
			catch {
				stream = memoryStream;
				memoryStream = null;
				retryWriteTimer.Start();
			}
			finally
			{
				memoryStream?.Dispose();
			}
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the retry goes through
		/// InvokeIfRequired. Because WriteFile restarts the timer on failure, retries repeat every
		/// 10 ms until a write succeeds or a new render cancels them.
		/// </summary>
		private void RetryWriteTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			retryWriteTimer.Stop();
			this.InvokeIfRequired<SMELCD>(window =>
			{
				WriteFile();
			});
		}

		private static void DebugPrintStackTrace(Exception e) => System.Diagnostics.Debug.Print(e.ToString());

		private readonly string bitmapFilename;
		private bool disposed = false;
		/// <summary>
		/// Holds encoded TIFF data between WriteTo and WriteFile, and keeps it between failed
		/// writes and the retry.
		/// </summary>
		private MemoryStream stream = null;
		/// <summary>
		/// 10 ms retry interval.
		/// </summary>
		private Timer retryWriteTimer = new Timer(10);
	}
}
