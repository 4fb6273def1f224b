/// <summary>
/// Small helpers shared by the game.
/// </summary>
public static class UtilsEldabex
{

	/// <summary>
	/// 32 bit FNV-1a hash of the bytes. Unlike string.GetHashCode it gives the same value in every
	/// run and on every machine, so it can protect values saved on disk (the coin total).
	/// </summary>
	public static int SafeHashCode(byte[] bytes)
	{
		unchecked
		{
			uint hash = 2166136261;
			for (int i = 0; i < bytes.Length; i++)
			{
				hash ^= bytes[i];
				hash *= 16777619;
			}
			return (int)hash;
		}
	}
}
