using System;
using LorbeTo;

[Serializable]
[PreserveAttribute(AllMembers = true, Conditional = true)]
[SerializableObject]
public class Pbkdf2Params : KdfParams
{
	/// <summary>
	/// Iterations are required under "c", while "prf" may be absent.
	/// </summary>
	[SerializedName("c", PropertyRequirement.Always)]
	public int Iterations;

	/// <summary>
	/// The PRF to use when the KDF is PBKDF2.
	/// </summary>
	[SerializedName("prf")]
	public string Prf;
}
