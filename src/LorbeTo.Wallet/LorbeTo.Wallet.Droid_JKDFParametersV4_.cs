using System;
using LorbeTo;

[Serializable]
[PreserveAttribute(AllMembers = true, Conditional = true)]
[SerializableObject]
public class ScryptParams : KdfParams
{
	/// <summary>
	/// Denoted as N. The CPU/memory cost, or how "expensive" the derivation is.
	/// </summary>
	[SerializedName("n", PropertyRequirement.Always)]
	public int CpuCost;

	/// <summary>
	/// Denoted as r. The block size used to tune memory usage.
	/// </summary>
	[SerializedName("r", PropertyRequirement.Always)]
	public int BlockSize;

	/// <summary>
	/// Denoted as p. This value runs the original scrypt block-mix function this many times in
	/// order to increase the amount of work required.
	/// </summary>
	[SerializedName("p", PropertyRequirement.Always)]
	public int Parallelization;
}
