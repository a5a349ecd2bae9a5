/*
 * Base record for table rows. It owns the integer index that every subclass reads first, and
 * offers static helpers that split delimited text into int, string, float or min/max Vector2
 * arrays. DelimiterHelper supplies the comma, pipe and semicolon separators those helpers take.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

public class TRFoundation
{
	protected int _index = 0;

	public int Index
	{
		get { return _index; }
	}

	public virtual string ToString()
	{
		return string.Format("Index:{0}", Index);
	}

	public virtual bool Read(TextReader reader)
	{
		if (!IOHelper.Read(reader, "TRFoundation::_index", ref _index)) return false;

		return true;
	}

	public virtual bool ReadBinary(BinaryReader reader)
	{
		_index = reader.ReadInt32();
		return true;
	}

	public virtual bool Read(TRFoundation tbl)
	{
		// Copies only the index from another record; subclass fields stay as they are unless an
		// override copies more.
		_index = tbl.Index;
		return true;
	}

	public void SetIndex(int index)
	{
		_index = index;
	}

	protected string ParseString(string raw)
	{
		// Unescapes backslash sequences first, then turns each '~' into a comma, so "a~b" becomes
		// "a,b".
		return System.Text.RegularExpressions.Regex.Unescape(raw).Replace('~', ',');
	}

	public static int[] ParseIntArray(string packed, char[] separator, string name)
	{
		string[] numStrs = packed.Split(separator);

		if (numStrs.Length == 0)
		{
			return null;
		}

		int[] result = new int[numStrs.Length];

		if (result == null)
		{
			return null;
		}

		for (int i = 0; i < result.Length; ++i)
		{
			// One unparsable piece makes the whole result null. An empty input splits into one
			// empty piece, so it also returns null.
			if (!int.TryParse(numStrs[i], out result[i]))
			{
				return null;
			}
		}

		return result;
	}

	public static string[] ParseStringArray(string packed, char[] separator, string name)
	{
		string[] result = packed.Split(separator);

		if (result.Length == 0)
		{
			return null;
		}

		return result;
	}

	public static float[] ParseFloatArray(string packed, char[] separator, string name)
	{
		string[] numStrs = packed.Split(separator);

		if (numStrs.Length == 0)
		{
			return null;
		}

		float[] result = new float[numStrs.Length];

		if (result == null)
		{
			return null;
		}

		// Uses '.' as the decimal point whatever the device locale, so "1.5|2" split on Pipe gives
		// 1.5 and 2.
		for (int i = 0; i < result.Length; ++i)
		{
			// Uses the invariant culture's number format.
			if (!float.TryParse(numStrs[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result[i]))
			{
				return null;
			}
		}

		return result;
	}

	public static Vector2[] ParseVector2MinMax(string packed, char[] separator, string name)
	{
		string[] numStrs = packed.Split(separator);

		if (numStrs.Length == 0)
		{
			return null;
		}

		Vector2[] result = new Vector2[2];
		
		// Only the first four pieces are used: "1,2,3,4" gives MIN (1,2) and MAX (3,4). Fewer
		// pieces throw IndexOutOfRangeException, and a non-numeric piece throws FormatException.
		result[(int)TRValue.TR_MINMAX.MIN] = new Vector2(float.Parse(numStrs[0], CultureInfo.InvariantCulture), float.Parse(numStrs[1], CultureInfo.InvariantCulture));
		result[(int)TRValue.TR_MINMAX.MAX] = new Vector2(float.Parse(numStrs[2], CultureInfo.InvariantCulture), float.Parse(numStrs[3], CultureInfo.InvariantCulture));
		
		return result;
	}
}

// 구분자
public class DelimiterHelper
{
	public static readonly char[] Comma = new char[]{ ',' };
	public static readonly char[] Pipe = new char[]{ '|' };
	public static readonly char[] Semicolon = new char[]{ ';' };
}
