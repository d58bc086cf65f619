/*
 * Wraps a stream to report progress: reads are cut into chunks of at most BlockSize bytes and
 * surrounded by IOBlockBeginning, IOBeginning, IOFinished and IOBlockFinished events, while Write
 * raises IOBlockFinished only after more than BlockSize bytes have gone out since its last report.
 * Position comes from the base stream when it can seek, else from the running count of bytes
 * moved. Reads and writes share m_lCurrentBlock, the block last announced.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	using System;
	using System.IO;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

	public class Stream_ProgressWrapper : Stream
	{
		#region Maintenance
		private Stream m_oBaseStream;
		/// <summary>
		/// Used as a divisor by Read, ReadByte and Write, so it must be positive.
		/// </summary>
		private long m_lBlockSize;
		// Bytes read and written so far: the position Position gives when the base stream cannot seek.
		private long m_lPosition;

		/// <summary>
		/// Default block size is 65536 bytes.
		/// </summary>
		public Stream_ProgressWrapper(Stream oBaseStream) : this(oBaseStream, 64*1024) { }

		public Stream_ProgressWrapper(Stream oBaseStream, long lBlockSize)
		{
			this.m_oBaseStream = oBaseStream;
			this.m_lBlockSize = lBlockSize;
		}
		#endregion

		#region Properties
		public Stream BaseStream { get { return this.m_oBaseStream; } }

		public long BlockSize { get { return this.m_lBlockSize; } }

		private object tag;
		public object Tag { get { return tag; } set { tag = value; } }
		#endregion

		#region Interface ProgressIO
		/// <summary>
		/// Starts at -1 so the first read always raises IOBlockBeginning, as block numbers from a
		/// non-negative position are at least 0.
		/// </summary>
		long m_lCurrentBlock = -1;

		public event ProgressIOEventHandler IOBlockBeginning;
		protected void OnIOBlockBeginning(ProgressIOEventArgs e)
		{
			if (this.IOBlockBeginning != null)
				this.IOBlockBeginning(this, e);
		}

		public event ProgressIOEventHandler IOBlockFinished;
		protected void OnIOBlockFinished(ProgressIOEventArgs e)
		{
			if (this.IOBlockFinished != null)
				this.IOBlockFinished(this, e);
		}


		public event ProgressIOEventHandler IOBeginning;
		protected void OnIOBeginning(ProgressIOEventArgs e)
		{
			if (this.IOBeginning != null)
				this.IOBeginning(this, e);
		}

		public event ProgressIOEventHandler IOFinished;
		protected void OnIOFinished(ProgressIOEventArgs e)
		{
			if (this.IOFinished != null)
				this.IOFinished(this, e);
		}
		#endregion

		#region Interface Stream - Deviations
		public override int Read(byte[] buffer, int offset, int count)
		{
			long l_lToGo = count;
			long l_lRead = 0;
			long nBuffOffset = 0;

			while (nBuffOffset < count)
			{
				// With a 65536 block and count 100000, the first pass asks for 65536 and, if all
				// arrive, the second for 34464.
				long nBytesRequested = Math.Min(this.m_lBlockSize, l_lToGo);
				// Taken on every pass, from the base stream, or from the bytes passed through when it
				// cannot seek.
				long nFilePos = this.Position;
				long nNextBlockNr = nFilePos / this.m_lBlockSize;

				if (nNextBlockNr != m_lCurrentBlock)
				{
					this.OnIOBlockBeginning(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, nBytesRequested));
                    m_lCurrentBlock = nNextBlockNr;
				}
				
				this.OnIOBeginning(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, nBytesRequested));
				int nReadNow;
				{
				nReadNow = m_oBaseStream.Read(buffer, (int) (offset + nBuffOffset), (int) nBytesRequested);
				l_lRead += nReadNow;
				m_lPosition += nReadNow;
				}
				this.OnIOFinished(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, nBytesRequested));

				// Uses the requested size, not nReadNow: at position 0 a request of 65536 gives
				// 65537, block 1, so IOBlockFinished fires; a request of 65534 gives 65535, block
				// 0, and it does not.
				long nNextPosition = nFilePos + nBytesRequested + 1;
				long nNextNextBlockNr = nNextPosition / this.m_lBlockSize;
				if (nNextNextBlockNr != m_lCurrentBlock)
				{
					this.OnIOBlockFinished(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, nBytesRequested));
				}

				l_lToGo -= nReadNow;
				nBuffOffset += nReadNow;
				// Zero bytes means end of stream, so the loop stops and fewer than count bytes are
				// returned.
				if (nReadNow == 0)
					break;
			}

			return (int) l_lRead;
		}

		public override int ReadByte()
		{
			int l_nRead;

			long nFilePos = this.Position;
			long nNextBlockNr = nFilePos / this.m_lBlockSize;

			if (nNextBlockNr != m_lCurrentBlock)
			{
				this.OnIOBlockBeginning(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, 1));
				m_lCurrentBlock = nNextBlockNr;
			}
			this.OnIOBeginning(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, 1));
			{
			l_nRead = m_oBaseStream.ReadByte();
			// ReadByte returns -1 at end of stream; the position is then not advanced.
			if (l_nRead >= 0) m_lPosition++;
			}
			this.OnIOFinished(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, 1));

			// Looks two bytes ahead: with a 65536 block, reading position 65534 gives 65536, block
			// 1, and IOBlockFinished fires.
			long nNextPosition = nFilePos + 1 + 1;
			long nNextNextBlockNr = nNextPosition / this.m_lBlockSize;
			if (nNextNextBlockNr != m_lCurrentBlock)
			{
				this.OnIOBlockFinished(new ProgressIOEventArgs(eProgressIOOperationType.Read, nFilePos, 1));
			}

			return l_nRead;
		}

		public override void WriteByte(byte buffer)
		{
            // Raises no events and leaves m_lLastWritePos_Update alone, so single-byte writes
            // count toward the next Write report only through Position.
            m_oBaseStream.WriteByte(buffer);
            m_lPosition++;
		}

		/// <summary>
		/// Position at the last write progress report.
		/// </summary>
		long m_lLastWritePos_Update = 0;

		public override void Write(byte[] buffer, int offset, int count)
		{
			m_oBaseStream.Write(buffer, offset, count);
			m_lPosition += count;

			long l_lCurrentPos = this.Position;

			// With a 65536 block and writes of 40000 bytes, Position 40000 reports nothing, 80000
			// reports, records block 1 and becomes the new reference.
			if ((l_lCurrentPos - this.m_lLastWritePos_Update) > this.m_lBlockSize)
			{
				this.m_lCurrentBlock = (l_lCurrentPos / this.m_lBlockSize);
				this.OnIOBlockFinished(new ProgressIOEventArgs(eProgressIOOperationType.Write, l_lCurrentPos, count));
				this.m_lLastWritePos_Update = l_lCurrentPos;
			}
		}

		public override bool CanRead { get { return m_oBaseStream.CanRead; } }

		public override bool CanWrite { get { return m_oBaseStream.CanWrite; } }

		public override bool CanSeek { get { return m_oBaseStream.CanSeek; } }

		public override void Flush()
		{
			m_oBaseStream.Flush();
		}

		public override long Length { get { return m_oBaseStream.Length; } }

		/// <summary>
		/// The setter and Seek move only the base stream; m_lPosition, which this getter uses only
		/// for non-seekable streams, keeps its count.
		/// </summary>
		public override long Position { get { return m_oBaseStream.CanSeek ? m_oBaseStream.Position : m_lPosition; } set { m_oBaseStream.Position = value; } }

		public override long Seek(long offset, SeekOrigin origin)
		{
			return m_oBaseStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			m_oBaseStream.SetLength(value);
		}
		#endregion
	}
}
