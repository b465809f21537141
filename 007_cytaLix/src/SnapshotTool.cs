/*
 * Copies the current camera view to the Windows clipboard in two formats. The scene is rendered
 * into an off-screen texture and read back. Its PNG bytes, and a bitmap built from a
 * BITMAPINFOHEADER followed by pixel rows, are each copied into global memory. Both are handed to
 * the clipboard together. The takeSnapshot field lets only one snapshot run at a time.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace cytaLix
{
    class SnapshotTool : Singleton<SnapshotTool>
    {
        /// <summary>
        /// Pairs a clipboard format with a global memory handle; ClearData marks a handle whose
        /// ownership has passed to the clipboard.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ImageInfo
        {
            public ImageInfo(uint format, System.IntPtr dataPtr)
            {
                this.format = format;
                this.dataPtr = dataPtr;
            }

            public uint format { get; private set; }
            public System.IntPtr dataPtr { get; private set; }

            public void ClearData()
            {
                dataPtr = System.IntPtr.Zero;
            }

            public bool IsEmpty { get { return dataPtr == System.IntPtr.Zero; } }
        };

        protected SnapshotTool() { }

        /// <summary>
        /// Registered clipboard format for PNG data; 0 means it has not been registered yet.
        /// </summary>
        uint CF_PNG = 0;

        public void TakeSnapshot()
        {
            // Ignored while a snapshot is already running; the coroutine clears the field when it
            // finishes.
            if (takeSnapshot == null)
            {
                takeSnapshot = CreateAndSaveSnapshot();
                StartCoroutine(takeSnapshot);
            }
        }

        /// <summary>
        /// There is no yield before the end, so the whole snapshot runs inside the StartCoroutine
        /// call.
        /// </summary>
        private System.Collections.IEnumerator CreateAndSaveSnapshot()
        {
            var tex = CreateSnapshot();

            byte[] pngByteArray = tex.EncodeToPNG();
            var images = new System.Collections.Generic.List<ImageInfo>();
            var pngBytesPtr = AllocateBytes(pngByteArray);
            if (CF_PNG == 0)
                CF_PNG = NativeMethods.RegisterClipboardFormat("PNG");
            images.Add(new ImageInfo(CF_PNG, pngBytesPtr));

            byte[] bmpByteArray = CreateBitmap(tex);
            var bmpBytesPtr = AllocateBytes(bmpByteArray);
            // The second format is a fixed numeric clipboard format carrying the bitmap bytes from
            // CreateBitmap.
            images.Add(new ImageInfo(8, bmpBytesPtr));

            if (SaveSnapshotToClipboard(images))
                cytaLix.NotificationManager.ShowMessage(cytaLix.ResourcesManager.GetString("SnapshotText"));

            // The read-back texture is only needed for encoding, so it is destroyed here.
            Destroy(tex);
            takeSnapshot = null;
            yield break;
        }

        private Texture2D CreateSnapshot()
        {
            if (renderCamera == null)
                renderCamera = Camera.main;

            // The FXAA component is switched off for the off-screen render and switched back on
            // afterwards; the render texture uses 8× multisampling instead.
            var fxaa = renderCamera.GetComponent<AntialiasingFXAA1>();
            var fxaaEnabled = fxaa != null && fxaa.enabled;
            if (fxaaEnabled)
                fxaa.enabled = false;

            var rt = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
            rt.antiAliasing = 8;
            RenderTexture.active = rt;

            // The camera's clear flags and target are changed for the render and restored
            // afterwards, so normal rendering is unaffected.
            var cameraClearFlags = renderCamera.clearFlags;
            renderCamera.clearFlags = CameraClearFlags.Depth;
            renderCamera.targetTexture = rt;
            renderCamera.Render();

            var tex = new Texture2D(renderCamera.pixelWidth, renderCamera.pixelHeight, TextureFormat.ARGB32, false);
            var rect = renderCamera.pixelRect;
            // Converts the camera's pixel rect to the read-back orientation; e.g. screen height
            // 1080, camera height 540 and rect y 0 give y = 540.
            rect.y = Screen.height - renderCamera.pixelHeight - rect.y;
            tex.ReadPixels(rect, 0, 0);
            tex.Apply();

            RenderTexture.active = null; 
            renderCamera.targetTexture = null;
            renderCamera.clearFlags = cameraClearFlags;
            Destroy(rt);

            if (fxaaEnabled)
                fxaa.enabled = true;

            return tex;
        }

        private bool SaveSnapshotToClipboard(System.Collections.Generic.IList<ImageInfo> images)
        {
            bool success = false;
            if (NativeMethods.OpenClipboard(Window.Handle))
            {
                NativeMethods.EmptyClipboard();

                for (int i = 0; i < images.Count; ++i)
                    if (NativeMethods.SetClipboardData(images[i].format, images[i].dataPtr) != System.IntPtr.Zero)
                    {
                        // Success means at least one format was accepted.
                        success = true;
                        var image = images[i];
                        image.ClearData();
                        images[i] = image;
                    }
                NativeMethods.CloseClipboard();

                // Only handles the clipboard did not take are freed here.
                foreach (var image in images)
                {
                    if (!image.IsEmpty)
                        NativeMethods.GlobalFree(image.dataPtr);
                }
            }
            return success;
        }

        private System.IntPtr AllocateBytes(byte[] bytes)
        {
            int size = bytes.Length;
            // Allocates a global block of the data's size, copies the bytes into it while locked,
            // and returns the unlocked handle. Returns zero if allocation or locking fails.
            System.IntPtr hPtr = NativeMethods.GlobalAlloc(0x42u, (System.UIntPtr)(ulong)size);
            if (hPtr != System.IntPtr.Zero)
            {
                var pBytes = NativeMethods.GlobalLock(hPtr);
                if (pBytes != System.IntPtr.Zero)
                {
                    Marshal.Copy(bytes, 0, pBytes, size);
                    NativeMethods.GlobalUnlock(hPtr);
                    return hPtr;
                }
            }
            return System.IntPtr.Zero;
        }

        private byte[] CreateBitmap(Texture2D texture)
        {
            int headerSize = Marshal.SizeOf(typeof(NativeMethods.BITMAPINFOHEADER));
            int width = texture.width;
            int height = texture.height;

            // Bitmap rows of 3 bytes per pixel are padded to a multiple of 4; e.g. width 10 gives
            // 30 bytes plus 2 padding, a row size of 32.
            int pad = (((width * 3) % 4) != 0) ? 4 - ((width * 3) % 4) : 0;
            int rowSize = width * 3 + pad;
            uint imageSize = (uint)(height * rowSize);
            uint dataSize = (uint)(headerSize + imageSize);

            var bih = new NativeMethods.BITMAPINFOHEADER();
            {
                bih.biWidth = width;
                bih.biHeight = height;
                // A size of 0 is allowed for uncompressed bitmaps.
                bih.biSizeImage = 0;
                bih.biBitCount = 24;
                bih.biCompression = (uint)NativeMethods.BitmapCompressionMode.BI_RGB;
                bih.biPlanes = 1;
                bih.biXPelsPerMeter = 1000;
                bih.biYPelsPerMeter = 1000;
                bih.biClrUsed = 0;
                bih.biClrImportant = 0;
                bih.biSize = (uint)headerSize;
            }

            byte[] bdata = new byte[dataSize];

            // The header is marshalled to unmanaged memory and copied into the start of the byte
            // array; pixel rows follow directly after it.
            System.IntPtr structPtr = Marshal.AllocHGlobal(headerSize);
            Marshal.StructureToPtr(bih, structPtr, true);
            Marshal.Copy(structPtr, bdata, 0, headerSize);
            Marshal.FreeHGlobal(structPtr);
            
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    // Row i of the texture is written as row i of the bitmap. Each pixel is stored
                    // as blue, green, red and blended over the background by its alpha; e.g. red 0
                    // at alpha 0.5 over white gives 255·0.5 = 127.5, truncated to 127.
                    var color = texture.GetPixel(j, i);
                    int offset = headerSize + i * rowSize + j * 3;
                    float alpha = color.a;
                    bdata[offset] = (byte)(255 * (color.b * alpha + backgroundColor.b * (1 - alpha)));
                    bdata[offset + 1] = (byte)(255 * (color.g * alpha + backgroundColor.g * (1 - alpha)));
                    bdata[offset + 2] = (byte)(255 * (color.r * alpha + backgroundColor.r * (1 - alpha)));
                }
            }

            return bdata;
        }

        Color backgroundColor = Color.white;
        Camera renderCamera;

        System.Collections.IEnumerator takeSnapshot = null;
    }
}
