// Replaces the third-party pure C# script JPGEncoder; the encoding itself is done by the NuGet package JpegLibrary.

using System.Buffers;
using System.Runtime.CompilerServices;
using System.Threading;
using JpegLibrary;
using UnityEngine;

/// <summary>
/// Encodes Unity pixels (Texture2D.GetPixels order: bottom row first) to a baseline JPEG, 4:4:4
/// YCbCr, on a worker thread. quality is 1..100.
/// </summary>
public class JPGEncoder
{
	private Color[] mPixels;
	private int mWidth;
	private int mHeight;
	private int mQuality;
	private byte[] mBytes;
	private volatile bool mIsDone;

	public JPGEncoder(Color[] pixels, int width, int height, float quality)
	{
		mPixels = pixels;
		mWidth = width;
		mHeight = height;
		mQuality = System.Math.Clamp((int)quality, 1, 100);
	}

	public bool isDone
	{
		get { return mIsDone; }
	}

	// Starts the encoding; isDone turns true when GetBytes has the result.
	public void doEncoding()
	{
		Thread thread = new Thread(Encode);
		thread.IsBackground = true;
		thread.Start();
	}

	public byte[] GetBytes()
	{
		return mBytes;
	}

	private void Encode()
	{
		JpegEncoder encoder = new JpegEncoder();
		encoder.SetQuantizationTable(JpegStandardQuantizationTable.ScaleByQuality(
			JpegStandardQuantizationTable.GetLuminanceTable(JpegElementPrecision.Precision8Bit, 0), mQuality));
		encoder.SetQuantizationTable(JpegStandardQuantizationTable.ScaleByQuality(
			JpegStandardQuantizationTable.GetChrominanceTable(JpegElementPrecision.Precision8Bit, 1), mQuality));
		encoder.SetHuffmanTable(true, 0, JpegStandardHuffmanEncodingTable.GetLuminanceDCTable());
		encoder.SetHuffmanTable(false, 0, JpegStandardHuffmanEncodingTable.GetLuminanceACTable());
		encoder.SetHuffmanTable(true, 1, JpegStandardHuffmanEncodingTable.GetChrominanceDCTable());
		encoder.SetHuffmanTable(false, 1, JpegStandardHuffmanEncodingTable.GetChrominanceACTable());
		encoder.AddComponent(0, 0, 0, 0, 1, 1); // Y
		encoder.AddComponent(1, 1, 1, 1, 1, 1); // Cb
		encoder.AddComponent(2, 1, 1, 1, 1, 1); // Cr
		encoder.SetInputReader(new PixelReader(mPixels, mWidth, mHeight));
		ArrayBufferWriter<byte> output = new ArrayBufferWriter<byte>();
		encoder.SetOutput(output);
		encoder.Encode();
		mBytes = output.WrittenSpan.ToArray();
		mIsDone = true;
	}

	// Hands 8x8 blocks of Y, Cb or Cr samples (0..255) to the encoder, edges repeated.
	private class PixelReader : JpegBlockInputReader
	{
		private Color[] mPixels;
		private int mWidth;
		private int mHeight;

		public PixelReader(Color[] pixels, int width, int height)
		{
			mPixels = pixels;
			mWidth = width;
			mHeight = height;
		}

		public override int Width
		{
			get { return mWidth; }
		}

		public override int Height
		{
			get { return mHeight; }
		}

		public override void ReadBlock(ref short blockRef, int componentIndex, int x, int y)
		{
			for (int row = 0; row < 8; row++)
			{
				int py = System.Math.Min(y + row, mHeight - 1);
				for (int col = 0; col < 8; col++)
				{
					int px = System.Math.Min(x + col, mWidth - 1);
					Color c = mPixels[(mHeight - 1 - py) * mWidth + px];
					float r = c.r * 255f, g = c.g * 255f, b = c.b * 255f;
					float value;
					if (componentIndex == 0)
						value = 0.299f * r + 0.587f * g + 0.114f * b;
					else if (componentIndex == 1)
						value = 128f - 0.168736f * r - 0.331264f * g + 0.5f * b;
					else
						value = 128f + 0.5f * r - 0.418688f * g - 0.081312f * b;
					Unsafe.Add(ref blockRef, row * 8 + col) = (short)System.Math.Clamp((int)(value + 0.5f), 0, 255);
				}
			}
		}
	}
}
