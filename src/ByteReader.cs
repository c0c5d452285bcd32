using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour-less helper class that makes it easy to read values from byte buffers.
/// </summary>

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	/// <summary>
	/// Helper constructor.
	/// </summary>

	public ByteReader (byte[] bytes) { mBuffer = bytes; }

	/// <summary>
	/// Use this constructor to read lines from a TextAsset.
	/// </summary>
	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }

	/// <summary>
	/// Whether there is more data left to read.
	/// </summary>

	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	/// <summary>
	/// Read a single line from the buffer.
	/// </summary>

	static string ReadLine (byte[] buffer, int start, int count)
	{
		return System.Text.Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Read a single line from the buffer.
	/// </summary>

	public string ReadLine()
	{
		// Bytes below 32 are skipped first, so blank lines, CR/LF pairs and leading tabs never
		// start a returned line.
		int max = mBuffer.Length;

		// Skip empty characters
		for (; mOffset < max; ++mOffset)
		{
			byte ch = mBuffer[mOffset];
			if (ch >= 32) break;
		}

		int end = mOffset;

		if (end < max)
		{
			// At the buffer end, end is bumped as if a terminator followed. For "ab", end becomes
			// 3 and count is 3-0-1 = 2.
			for (;;)
			{
				if (end < max)
				{
					int ch = mBuffer[end++];
					if (ch != '\n' && ch != '\r') continue;
				}
				else ++end;

				string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
				mOffset = end;
				return line;
			}
		}

		mOffset = max;
		return null;
	}

	/// <summary>
	/// Read the contents of the entire file.
	/// </summary>

	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };

		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;
			if (line.StartsWith("//")) continue;

			// The limit of 2 lets values contain '='. An empty key or value leaves one entry and
			// the line is skipped. Later duplicate keys overwrite earlier ones.
			string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);

			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim().Replace("\\n", "\n");
				dict[key] = val;
			}
		}
		return dict;
	}
}
