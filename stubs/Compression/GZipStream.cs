// Stand-in for Unity.IO.Compression (a port of System.IO.Compression): GZipStream wrapping the framework's.
using System.IO;

namespace Unity.IO.Compression
{
	public enum CompressionMode { Decompress, Compress }

	public class GZipStream : Stream
	{
		readonly System.IO.Compression.GZipStream inner;
		public GZipStream(Stream stream, CompressionMode mode) { inner = new System.IO.Compression.GZipStream(stream, (System.IO.Compression.CompressionMode)mode); }
		public override bool CanRead => inner.CanRead;
		public override bool CanSeek => false;
		public override bool CanWrite => inner.CanWrite;
		public override long Length => throw new System.NotSupportedException();
		public override long Position { get => throw new System.NotSupportedException(); set => throw new System.NotSupportedException(); }
		public override void Flush() => inner.Flush();
		public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
		public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
		public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
		public override void SetLength(long value) => throw new System.NotSupportedException();
		protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
	}
}
