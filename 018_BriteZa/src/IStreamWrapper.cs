/*
 * Adapts a COM IStream to a .NET Stream by passing each call to the matching IStream method, with
 * the out counts and positions marshalled through unmanaged memory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace BriteZa
{
	/// <summary>
	/// A <see cref="Stream"/> over a COM <see cref="IStream"/>, as handed out by the profile server.
	/// </summary>
	public class IStreamWrapper : Stream
	{
		private readonly IStream stream;

		public IStreamWrapper(IStream stream)
		{
			this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
		}

		public override bool CanRead => true;
		public override bool CanSeek => true;
		public override bool CanWrite => true;

		public override long Length
		{
			get
			{
				stream.Stat(out var stat, 1 /* STATFLAG_NONAME */);
				return stat.cbSize;
			}
		}

		public override long Position
		{
			get => Seek(0, SeekOrigin.Current);
			set => Seek(value, SeekOrigin.Begin);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// IStream.Read fills from index 0, so with an offset it reads into a temporary array
			// and copies the n bytes read into place; offset 10 with count 4 fills buffer[10..13].
			byte[] data = offset == 0 ? buffer : new byte[count];
			// The count of bytes read comes back through native memory, which the finally block
			// frees.
			IntPtr read = Marshal.AllocHGlobal(sizeof(int));
			try
			{
				stream.Read(data, count, read);
				int n = Marshal.ReadInt32(read);
				if (data != buffer) { Array.Copy(data, 0, buffer, offset, n); }
				return n;
			}
			finally
			{
				Marshal.FreeHGlobal(read);
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			IntPtr position = Marshal.AllocHGlobal(sizeof(long));
			try
			{
				// SeekOrigin Begin, Current and End equal the IStream seek codes 0, 1 and 2, so
				// the cast passes straight through.
				stream.Seek(offset, (int)origin, position);
				return Marshal.ReadInt64(position);
			}
			finally
			{
				Marshal.FreeHGlobal(position);
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			byte[] data = buffer;
			// IStream.Write reads from index 0, so a slice that starts at an offset is copied to a
			// fresh array first.
			if (offset != 0)
			{
				data = new byte[count];
				Array.Copy(buffer, offset, data, 0, count);
			}
			stream.Write(data, count, IntPtr.Zero);
		}

		public override void SetLength(long value) => stream.SetSize(value);

		public override void Flush() => stream.Commit(0);
	}
}
