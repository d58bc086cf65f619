namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	using System;
	using System.IO;

	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


	/// <summary>
	/// Stream wrapper with progress event.
	/// This object is implementing only Read/Write capabilities with progress events.
	/// </summary>
	public class Stream_ProgressWrapper : Stream
	{
		Stream m_oBaseStream = null;
		long m_lBlockSize = 64 * 1024;
		/// <summary>
		/// Starts at -1 so the first read always raises IOBlockBeginning, because a block index
		/// from a non-negative position is never negative.
		/// </summary>
		long m_lCurrentBlock = -1;
		/// <summary>
		/// Position at which Write last raised IOBlockFinished; Write only compares against it and
		/// never resets it.
		/// </summary>
		long m_lLastWritePos_Update = 0;
		/// <summary>
		/// Bytes read and written so far: the position Position gives when the base stream cannot seek.
		/// </summary>
		long m_lPosition = 0;

		/// <summary>
		/// Create new instance of Wrapper with default block size.
		/// </summary>
		/// <param name="oBaseStream"></param>
		public Stream_ProgressWrapper(Stream oBaseStream) : this(oBaseStream, 64 * 1024) { }

		/// <summary>
		/// Create new instance of Wrapper with custom block size.
		/// </summary>
		/// <param name="oBaseStream"></param>
		/// <param name="lBlockSize"></param>
		public Stream_ProgressWrapper(Stream oBaseStream, long lBlockSize)
		{
			m_oBaseStream = oBaseStream;
			// The block size must be positive, because Read, ReadByte and Write divide positions
			// by it.
			m_lBlockSize = lBlockSize;
		}

		/// <summary>
		/// Get the base stream from this wrapper.
		/// This is used to access the base function (for example Seek) that were not overriden.
		/// </summary>
		public Stream BaseStream
		{
			get { return m_oBaseStream; }
		}

		/// <summary>
		/// Get the current used block size.
		/// </summary>
		public long BlockSize
		{
			get { return m_lBlockSize; }
		}

		private object tag=null;
		/// <summary>
		/// Free object for attaching something.
		/// </summary>
		public object Tag
		{
			get{ return tag;}
			set{tag=value;}
		}

		#region Event IOBlockBeginning
		/// <summary>
		/// Event that is rised just before that the I/O operations for the block start.
		/// </summary>
		public event ProgressIOEventHandler IOBlockBeginning;

		/// <summary>
		/// Protected method for calling event event IOBlockBeginning.
		/// </summary>
		protected void OnIOBlockBeginning(ProgressIOEventArgs e)
		{
			if(IOBlockBeginning!=null)IOBlockBeginning(this,e);
		}
		#endregion Event IOBlockBeginning

		#region Event IOBlockFinished
		/// <summary>
		/// Event that is rised just after that the I/O operations for the block is finished.
		/// </summary>
		public event ProgressIOEventHandler IOBlockFinished;

		/// <summary>
		/// Protected method for calling event event IOBlockFinished.
		/// </summary>
		protected void OnIOBlockFinished(ProgressIOEventArgs e)
		{
			if(IOBlockFinished!=null)IOBlockFinished(this,e);
		}
		#endregion Event IOBlockFinished

		#region Event IOBeginning
		/// <summary>
		/// Event that is rised just before that the I/O operation is called.
		/// </summary>
		public event ProgressIOEventHandler IOBeginning;

		/// <summary>
		/// Protected method for calling event event IOBeginning.
		/// </summary>
		protected void OnIOBeginning(ProgressIOEventArgs e)
		{
			if(IOBeginning!=null)IOBeginning(this,e);
		}
		#endregion Event IOBeginning

		#region Event IOFinished
		/// <summary>
		/// Event that is rised just after that the I/O operation is finished.
		/// </summary>
		public event ProgressIOEventHandler IOFinished;

		/// <summary>
		/// Protected method for calling event event IOFinished.
		/// </summary>
		protected void OnIOFinished(ProgressIOEventArgs e)
		{
			if(IOFinished!=null)IOFinished(this,e);
		}
		#endregion Event IOFinished


		/// <summary>
		/// Read a block of bytes from the stream and write the data in a given buffer.
		/// </summary>
		/// <param name="buffer">When this method returns, contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream.</param>
		/// <param name="count">The maximum number of bytes to be read from the current stream.</param>
		/// <returns>The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero if the end of the stream is reached.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			long lrem = count;
			long readsum = 0;
			// The request is split into chunks of at most one block, and each chunk raises
			// IOBeginning and IOFinished. With a block size of 65536 and a count of 150000, the
			// chunks are 65536, 65536 and 18928. A count of 0 raises no events and returns 0.
			for (long cpos = 0; cpos < count; )
			{
				long currsize = Math.Min(m_lBlockSize, lrem);

				// The position is taken before each chunk (from the bytes passed through when the base
				// stream cannot seek), so event offsets give where that chunk starts.
				long refpos = this.Position;
				long blockId = refpos / m_lBlockSize;
				if (blockId != m_lCurrentBlock)
				{
					this.OnIOBlockBeginning(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, currsize));
					m_lCurrentBlock = blockId;
				}

				this.OnIOBeginning(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, currsize));
				// readsum adds the bytes actually returned, which can be fewer than currsize.
				long lread = m_oBaseStream.Read(buffer, unchecked((int)(offset + cpos)), unchecked((int)currsize));
				readsum += lread;
				m_lPosition += lread;
				this.OnIOFinished(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, currsize));

				// The +1 also ends a block when a chunk stops one byte short of the boundary. With
				// refpos 0 and a block of 65536, a size of 65535 gives 65536/65536 = 1 and raises
				// the event; a size of 65534 gives 0 and does not.
				long newblockId = (refpos + currsize + 1) / m_lBlockSize;
				if (newblockId != m_lCurrentBlock)
					this.OnIOBlockFinished(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, currsize));

				// A short read ends the loop, so the data read stays contiguous in buffer.
				if (lread < currsize)
					break;

				// Both counters move by a whole block rather than by currsize. The last chunk
				// leaves cpos at or beyond count, which ends the loop.
				lrem -= m_lBlockSize;
				cpos += m_lBlockSize;
			}
			// readsum never exceeds count, so the cast cannot overflow.
			return unchecked((int)readsum);
		}

		/// <summary>
		/// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if at the end of the stream.
		/// </summary>
		/// <returns>The unsigned byte cast to an Int32, or -1 if at the end of the stream.</returns>
		public override int ReadByte()
		{
			long readbyte;

			long refpos = this.Position;
			long blockId = refpos / m_lBlockSize;
			if (blockId != m_lCurrentBlock)
			{
				this.OnIOBlockBeginning(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, 1));
				m_lCurrentBlock = blockId;
			}

			this.OnIOBeginning(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, 1));
			readbyte = m_oBaseStream.ReadByte();
			if (readbyte >= 0) m_lPosition++;
			this.OnIOFinished(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, 1));

			// Same rule as Read with a size of 1. With a block of 65536, reading at position 65534
			// gives 65536/65536 = 1 and raises IOBlockFinished.
			long newblockId = (refpos + 1 + 1) / m_lBlockSize;
			if (newblockId != m_lCurrentBlock)
				this.OnIOBlockFinished(new ProgressIOEventArgs(eProgressIOOperationType.READ, refpos, 1));

			// The -1 for end of stream passes through unchanged, and all events are still raised
			// for that call.
			return unchecked((int)readbyte);
		}

		/// <summary>
		/// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
		/// </summary>
		/// <param name="buffer">The byte to write to the stream.</param>
		public override void WriteByte(byte buffer)
		{
			// No progress events are raised for single-byte writes.
			m_oBaseStream.WriteByte(buffer);
			m_lPosition++;
		}

		/// <summary>
		/// Writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
		/// </summary>
		/// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
		/// <param name="count">The number of bytes to be written to the current stream.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			m_oBaseStream.Write(buffer, offset, count);
			m_lPosition += count;
			long refpos = this.Position;
			// Writes raise only IOBlockFinished, after the data is written, once the position has
			// moved more than one block past the last report. With a block of 65536 and writes of
			// 32768, the event fires at position 98304 and not at 65536. After seeking backwards
			// no event fires until the old position is passed again. m_lCurrentBlock is shared
			// with Read, so a later read in the same block raises no IOBlockBeginning.
			if ((refpos - m_lLastWritePos_Update) > m_lBlockSize)
			{
				m_lCurrentBlock = refpos / m_lBlockSize;
				this.OnIOBlockFinished(new ProgressIOEventArgs(eProgressIOOperationType.WRITE, refpos, count));
				m_lLastWritePos_Update = refpos;
			}
		}

		/// <summary>
		/// Returns a value indicating whether this stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			get { return m_oBaseStream.CanRead; }
		}

		/// <summary>
		/// Returns a value indicating whether this stream supports writing.
		/// </summary>
		public override bool CanWrite
		{
			get { return m_oBaseStream.CanWrite; }
		}

		/// <summary>
		/// Returns a value indicating whether this stream supports seeking.
		/// </summary>
		public override bool CanSeek
		{
			get { return m_oBaseStream.CanSeek; }
		}

		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
		/// </summary>
		public override void Flush()
		{
			m_oBaseStream.Flush();
		}

		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		public override long Length
		{
			get { return m_oBaseStream.Length; }
		}

		/// <summary>
		/// Gets or sets the byte position within the current stream.
		/// </summary>
		public override long Position
		{
			get { return m_oBaseStream.CanSeek ? m_oBaseStream.Position : m_lPosition; }
			set { m_oBaseStream.Position = value; }
		}

		/// <summary>
		/// Sets the current position within the current stream.
		/// </summary>
		/// <param name="offset"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return m_oBaseStream.Seek(offset, origin);
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value"></param>
		public override void SetLength(long value)
		{
			m_oBaseStream.SetLength(value);
		}
	}
}
