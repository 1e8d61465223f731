/*
 * Holds the KDF settings shared by the scrypt and PBKDF2 parameter types: the derived key length
 * and the hex-encoded salt.
 */
using System;
using LorbeTo;

[Serializable]
[PreserveAttribute(AllMembers = true, Conditional = true)]
[SerializableObject]
public class KdfParams
{
	[SerializedName("dklen", PropertyRequirement.Always)]
	public int DerivedKeyLength;

	[SerializedName("salt", PropertyRequirement.Always)]
	public string Salt;
}
