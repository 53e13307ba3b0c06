using System;

namespace Network
{
	/// <summary>
	/// A byte buffer with one cursor (Position) and an end of data (Length). Ints and longs are
	/// big-endian (network order) both ways. Writing moves the cursor like reading does, so
	/// appending received bytes is Write(bytes, count, BytesAvailable) followed by restoring Position.
	/// </summary>
	public class ByteBuffer
	{
		private byte[] mData;
		private int mPosition;
		private int mLength;

		public ByteBuffer(int capacity)
		{
			mData = new byte[capacity];
		}

		// The underlying array; the data is Data[0 .. Length).
		public byte[] Data
		{
			get { return mData; }
		}

		public int Length
		{
			get { return mLength; }
		}

		public int Position
		{
			get { return mPosition; }
			set { mPosition = value; }
		}

		// Bytes left to read after Position.
		public int BytesAvailable
		{
			get { return mLength - mPosition; }
		}

		// Free room after the end of the data.
		public int BytesRemaining
		{
			get { return mData.Length - mLength; }
		}

		public void Clear()
		{
			mPosition = 0;
			mLength = 0;
		}

		// Moves the unread bytes to the front, dropping what has been read.
		public void Compact()
		{
			int available = BytesAvailable;
			Buffer.BlockCopy(mData, mPosition, mData, 0, available);
			mPosition = 0;
			mLength = available;
		}

		public void Write(int value)
		{
			Reserve(4);
			for (int i = 3; i >= 0; i--)
			{
				mData[mPosition++] = (byte)(value >> (i * 8));
			}
			UpdateLength();
		}

		public void Write(long value)
		{
			Reserve(8);
			for (int i = 7; i >= 0; i--)
			{
				mData[mPosition++] = (byte)(value >> (i * 8));
			}
			UpdateLength();
		}

		public void Write(byte[] bytes)
		{
			Write(bytes, bytes.Length, 0);
		}

		// Writes the first count bytes of bytes at Position + offset; the cursor ends after them.
		public void Write(byte[] bytes, int count, int offset)
		{
			mPosition += offset;
			Reserve(count);
			Buffer.BlockCopy(bytes, 0, mData, mPosition, count);
			mPosition += count;
			UpdateLength();
		}

		public void Read(out int value)
		{
			value = 0;
			for (int i = 0; i < 4; i++)
			{
				value = (value << 8) | mData[mPosition++];
			}
		}

		public void Read(out long value)
		{
			value = 0;
			for (int i = 0; i < 8; i++)
			{
				value = (value << 8) | mData[mPosition++];
			}
		}

		public void Read(out byte[] bytes, int count)
		{
			bytes = new byte[count];
			Buffer.BlockCopy(mData, mPosition, bytes, 0, count);
			mPosition += count;
		}

		// A message larger than the initial capacity grows the array.
		private void Reserve(int count)
		{
			if (mPosition + count > mData.Length)
			{
				Array.Resize(ref mData, Math.Max(mPosition + count, mData.Length * 2));
			}
		}

		private void UpdateLength()
		{
			if (mPosition > mLength)
			{
				mLength = mPosition;
			}
		}
	}
}
