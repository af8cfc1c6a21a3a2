/// <summary>
/// Holds four integer insets (top, left, bottom, right) and compares them by value. Two instances
/// are equal when all four fields match, and both == and != defer to Equals.
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	public override int GetHashCode()
	{
		// Equal insets have equal sums, so the hash agrees with Equals. Different insets can still
		// collide: (1,2,3,4) and (4,3,2,1) both hash from 10.
		return (top + left + bottom + right).GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (obj == null || GetType() != obj.GetType())
		{
			return false;
		}
		UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;
		return top == other.top && left == other.left && bottom == other.bottom && right == other.right;
	}

	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return inset1.Equals(inset2);
	}

	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !inset1.Equals(inset2);
	}
}
