#region sealed class FnvHash
#region +FnvHash
/// <summary>
/// Fast non secure hash.
/// Fowler/Noll/Vo hash algorithm (FNV-1a)
/// </summary>
internal sealed class FnvHash
{
	#region +ComputeFnvHash
	/// <summary>
	/// Gets the hash.
	/// </summary>
	internal static uint ComputeFnvHash(string str)
	{uint hash=default(uint);if(str!=null){hash=2166136261;for(int i=0;i<str.Length;i++)hash=(uint)(((str[i])^hash)*16777619);}
	// Null returns 0. Each whole UTF-16 char is mixed in, not single bytes.
	return hash;}
	#endregion
}
#endregion
#endregion
